// Does a caller's part: reads 1099-DIV forms from a JSON file, validates them, stores them in a new
// database and reads them back, writes each print layout's PDF and prints one layout.
// Usage: Example <forms.json> <output folder>
namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.Json;
    using System.Text.RegularExpressions;
    using FireFormData.Forms2026;
    using FireFormInterfaces;
    using LanviLor.Forms2026;

    public static class Program
    {
        /// <summary>
        /// Expects two arguments, the JSON forms file and the output folder; if either is missing,
        /// an IndexOutOfRangeException is thrown before any work.
        /// </summary>
        public static void Main(string[] args)
        {
            // The JSON property names must match the _1099_DIV members, which System.Text.Json
            // compares case-sensitively by default.
            var forms = JsonSerializer.Deserialize<List<_1099_DIV>>(File.ReadAllText(args[0]));
            // CreateDirectory also succeeds when the folder already exists, and FullName gives the
            // absolute path that every output file is combined with.
            var output = Directory.CreateDirectory(args[1]).FullName;

            Console.WriteLine("== Validation");
            foreach (var form in forms)
            {
                // Each form checks itself; a failure is printed with its message and does not stop
                // the run, so invalid forms are still stored and printed below.
                var result = form.Validate();
                Console.WriteLine($"{result.Id}: {(result.IsValid ? "pass" : "fail")} {result.Message}");
            }

            Console.WriteLine("== Database");
            var databasePath = Path.Combine(output, "forms.db");
            // Deleting first gives the schema script in Database an empty database on each run; a
            // file that does not exist is no error for File.Delete.
            File.Delete(databasePath);
            using (var database = new Database("Data Source=" + databasePath))
            {
                var operations = new _1099_DIV_DatabaseOperations();
                operations.SetConnection(database);
                // Insert takes a List<object>, hence the Cast; the outcome is read from the
                // result's Success and, on failure, its Exception.
                var inserted = operations.Insert(forms.Cast<object>().ToList());
                Console.WriteLine($"insert: {(inserted.Success ? "ok" : inserted.Exception.Message)}");
                // Each object carries only its Id; they are printed after Select, so the output
                // shows what Select put into them.
                var loaded = forms.Select(q => (object)new _1099_DIV { Id = q.Id }).ToList();
                var selected = operations.Select(loaded);
                Console.WriteLine($"select: {(selected.Success ? "ok" : selected.Exception.Message)}");
                foreach (var form in loaded)
                {
                    Console.WriteLine(JsonSerializer.Serialize(form));
                }
            }

            Console.WriteLine("== Print layouts");
            var objects = forms.Cast<object>().ToList();
            // Every type in the model's assembly that carries PrintAttribute is taken as a layout;
            // the cast below throws if one does not implement IPrint, and Activator needs a public
            // parameterless constructor.
            var layouts = typeof(_1099_DIV).Assembly.GetTypes().Where(q => q.GetCustomAttribute<PrintAttribute>() != null);
            foreach (var layout in layouts)
            {
                var path = Path.Combine(output, layout.GetCustomAttribute<PrintAttribute>().FileName);
                using (var pdf = ((IPrint)Activator.CreateInstance(layout)).PrintToPDF(objects, new PrintParameters()))
                using (var file = File.Create(path))
                {
                    pdf.CopyTo(file);
                }
                Console.WriteLine(path);
            }

            Console.WriteLine("== Printer");
            // Copy 1 goes to the printer with default parameters: zero offsets, Shared kind,
            // Standard print type and not a draft.
            new Print_1099DIV_2026_Copy1_Output().Print(objects, new PrintParameters());
            Console.WriteLine("Copy 1 sent to the print queue");
        }

        /// <summary>
        /// The database connection that the library is handed: a new database made from the
        /// schema file.
        /// </summary>
        private sealed class Database : IDatabaseConnection, IDisposable
        {
            /// <summary>
            /// Opens the connection and runs the schema script from the build output folder before
            /// the library sees the connection, so the tables exist when Insert runs.
            /// </summary>
            public Database(string connectionString)
            {
                Connection = new SqlConnection(connectionString);
                Connection.Open();
                var schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "FireFormData", "Forms2026", "_1099_DIV_Schema.sql"));
                // Multiline makes ^ and $ match at line breaks, so only a line holding GO alone
                // ends a batch; "A\nGO\nB" gives two batches, and blank batches are dropped.
                foreach (var batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline).Where(q => q.Trim().Length > 0))
                {
                    new SqlCommand { Connection = Connection, CommandText = batch }.ExecuteNonQuery();
                }
            }

            public SqlConnection Connection { get; }
            /// <summary>
            /// The caller hands in no transaction, so each command the library runs is not part of
            /// a caller transaction.
            /// </summary>
            public SqlTransaction Transaction => null;

            public void Dispose()
            {
                Connection.Dispose();
            }
        }
    }
}
