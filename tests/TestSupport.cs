/*
 * Supplies test helpers that build a fully populated 1099-DIV record, read rendered PDFs back as
 * page text and first-page word positions by running the external pdftotext program on a temporary
 * copy, and give each test a throwaway database created from the schema file. Tests can query that
 * database directly to check stored rows.
 */
namespace FireForms.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Text.RegularExpressions;
    using FireFormData.Forms2026;
    using FireFormInterfaces;

    public static class TestSupport
    {
        /// <summary>
        /// A form that passes every rule: EIN payer, SSN recipient, Box 1a 1000, Box 1b 400.
        /// </summary>
        public static _1099_DIV CompleteForm(long id, string recipientLastName = "Doe")
        {
            return new _1099_DIV
            {
                Id = id,
                PAYERS_TIN_ = "12-3456789",
                PAYERS_name_1_ = "Acme Funds Inc",
                PAYERS_street_address_1_ = "1 Main St",
                PAYERS_city_ = "Springfield",
                PAYERS_state_ = "IL",
                PAYERS_postal_code_ = "62704",
                PAYERS_telephone_no_ = "(217) 555-0100",
                RECIPIENTS_TIN_ = "987-65-4321",
                RECIPIENTS_name_1_ = "Jane",
                RECIPIENTS_name_2_ = recipientLastName,
                RECIPIENTS_street_address_1_ = "2 Oak Ave",
                RECIPIENTS_city_ = "Austin",
                RECIPIENTS_state_ = "TX",
                RECIPIENTS_postal_code_ = "73301",
                Total_ordinary_dividends_ = 1000m,
                Qualified_dividends_ = 400m,
                Account_number_ = "ACCT-" + id,
            };
        }

        /// <summary>
        /// The text of each page, as pdftotext reads it.
        /// </summary>
        public static string[] PdfPages(Stream pdf)
        {
            // pdftotext ends every page with a form feed, so trailing ones are trimmed before
            // splitting; for example "A\fB\f" yields ["A","B"] rather than a third empty entry.
            var text = PdfToText(pdf, "-layout").TrimEnd('\f');
            return text.Split('\f');
        }

        /// <summary>
        /// The left edge of each word on the first page, from pdftotext's word boxes.
        /// </summary>
        public static Dictionary<string, double> WordLeftEdges(Stream pdf)
        {
            var edges = new Dictionary<string, double>();
            // "-bbox" writes each word as a markup element carrying its coordinates, and "-l 1"
            // stops after the first page.
            var page = PdfToText(pdf, "-bbox -l 1");
            foreach (Match word in Regex.Matches(page, @"<word xMin=""([\d.]+)""[^>]*>([^<]+)</word>"))
            {
                // A repeated word keeps the position it has where it first appears in pdftotext's
                // output, and later copies are ignored. Invariant culture makes "72.5" parse the
                // same under any locale.
                edges.TryAdd(word.Groups[2].Value, double.Parse(word.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture));
            }
            return edges;
        }

        private static string PdfToText(Stream pdf, string options)
        {
            // The tool reads a file path, so the stream is copied to a temporary file from its
            // current position. The "-" argument sends the extracted text to standard output.
            var file = Path.GetTempFileName();
            using (var output = File.Create(file))
            {
                pdf.CopyTo(output);
            }
            var start = new ProcessStartInfo("pdftotext", $"{options} {file} -") { RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                // Standard output is read to the end before waiting, so a large output cannot fill
                // the pipe and leave both processes blocked.
                var text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                File.Delete(file);
                return text;
            }
        }
    }

    /// <summary>
    /// The caller's part: a fresh SQLite file through the SQL Server stand-in, made from the
    /// schema file, handed to the data operations.
    /// </summary>
    public sealed class TestDatabase : IDatabaseConnection, IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives every test its own database file, so tests never see each
        /// other's rows.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public TestDatabase()
        {
            Connection = new SqlConnection("Data Source=" + _path);
            Connection.Open();
            var schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FireFormData", "Forms2026", "_1099_DIV_Schema.sql"));
            // GO on a line of its own separates batches and is not SQL itself. The script is split
            // there, and blank pieces are skipped.
            foreach (var batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline))
            {
                if (batch.Trim().Length > 0)
                {
                    Execute(batch);
                }
            }
        }

        public SqlConnection Connection { get; }
        /// <summary>
        /// Both Execute and StoredRows attach this transaction, so setting it makes their commands
        /// run inside the caller's transaction.
        /// </summary>
        public SqlTransaction Transaction { get; set; }

        public void Execute(string sql)
        {
            new SqlCommand { Connection = Connection, Transaction = Transaction, CommandText = sql }.ExecuteNonQuery();
        }

        /// <summary>
        /// The stored rows, ordered by Id.
        /// </summary>
        public DataTable StoredRows()
        {
            var command = new SqlCommand { Connection = Connection, Transaction = Transaction, CommandText = "SELECT * FROM [Forms2026].[1099-DIV] ORDER BY [Id]" };
            var data = new DataSet();
            new SqlDataAdapter(command).Fill(data);
            return data.Tables[0];
        }

        public void Dispose()
        {
            // The connection is closed before the file is deleted so the file is no longer held
            // open.
            Connection.Dispose();
            File.Delete(_path);
        }
    }
}
