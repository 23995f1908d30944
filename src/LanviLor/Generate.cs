namespace LanviLor
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using FireFormInterfaces;
    using iTextSharp.text;
    using iTextSharp.text.pdf;

    /// <summary>
    /// Builds a print document from a PDF template: one output page for each ApplyDataToPage call,
    /// in call order, made from the template's first page with its form fields filled and
    /// flattened into page text.
    /// </summary>
    public class Generate
    {
        private readonly byte[] _template;
        private readonly bool _isDraft;
        private readonly bool _addBackPage;
        private readonly List<byte[]> _pages = new List<byte[]>();

        /// <param name="template">The template; page 1 is the form, page 2 its back page.</param>
        /// <param name="isDraft">Marks every page DRAFT.</param>
        /// <param name="addBackPage">Adds the template's back page after each filled page.</param>
        public Generate(Stream template, bool isDraft, bool addBackPage)
        {
            using (var copy = new MemoryStream())
            {
                template.CopyTo(copy);
                _template = copy.ToArray();
            }
            _isDraft = isDraft;
            _addBackPage = addBackPage;
        }

        /// <summary>
        /// Fills a new page from the field list. A name the template lacks, and an empty value, is
        /// skipped; a string is written as it is, a decimal with two decimals and a true bool as "X".
        /// </summary>
        public void ApplyDataToPage(List<FieldData> data)
        {
            var reader = new PdfReader(_template);
            reader.SelectPages(_addBackPage ? "1-2" : "1");
            var output = new MemoryStream();
            var stamper = new PdfStamper(reader, output);
            var fields = stamper.AcroFields;
            var filled = new HashSet<string>();
            foreach (var item in data)
            {
                // The first value for a name wins, so the DefaultData that follows a form's own
                // fields fills only the fields that the form leaves empty.
                var text = ToText(item);
                if (!string.IsNullOrEmpty(text) && fields.Fields.ContainsKey(item.Name) && filled.Add(item.Name))
                {
                    fields.SetField(item.Name, text);
                }
            }
            stamper.FormFlattening = true;
            if (_isDraft)
            {
                var font = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, BaseFont.NOT_EMBEDDED);
                for (int page = 1; page <= reader.NumberOfPages; page++)
                {
                    var size = reader.GetPageSize(page);
                    var content = stamper.GetOverContent(page);
                    content.BeginText();
                    content.SetFontAndSize(font, 24);
                    content.SetGrayFill(0.5f);
                    content.ShowTextAligned(Element.ALIGN_RIGHT, "DRAFT", size.Width - 36, size.Height - 30, 0);
                    content.EndText();
                }
            }
            stamper.Close();
            reader.Close();
            _pages.Add(output.ToArray());
        }

        /// <summary>
        /// Writes the whole document to the path.
        /// </summary>
        public void Save(string path)
        {
            using (var file = File.Create(path))
            {
                WritePages(_pages, file, PointF.Empty, SizeF.Empty);
            }
        }

        /// <summary>
        /// Writes the whole document to a temporary file and returns its path, for Render.
        /// </summary>
        public List<string> SaveToFiles()
        {
            var path = Path.GetTempFileName();
            Save(path);
            return new List<string> { path };
        }

        /// <summary>
        /// Writes every page of the source PDFs, in order, into one PDF, each page's content moved
        /// by the offset and grown by the size offset, in points.
        /// </summary>
        internal static void WritePages(IEnumerable<byte[]> sources, Stream output, PointF offset, SizeF sizeOffset)
        {
            var document = new Document();
            var writer = PdfWriter.GetInstance(document, output);
            foreach (var source in sources)
            {
                var reader = new PdfReader(source);
                for (int number = 1; number <= reader.NumberOfPages; number++)
                {
                    var size = reader.GetPageSize(number);
                    document.SetPageSize(size);
                    if (document.IsOpen())
                    {
                        document.NewPage();
                    }
                    else
                    {
                        document.Open();
                    }
                    var page = writer.GetImportedPage(reader, number);
                    var scaleX = (size.Width + sizeOffset.Width) / size.Width;
                    var scaleY = (size.Height + sizeOffset.Height) / size.Height;
                    writer.DirectContent.AddTemplate(page, scaleX, 0, 0, scaleY, offset.X, offset.Y);
                }
                writer.FreeReader(reader);
                reader.Close();
            }
            document.Close();
        }

        private static string ToText(FieldData item)
        {
            switch (item)
            {
                case FieldDataString text:
                    return text.Value;
                case FieldDataDecimal amount:
                    return amount.Value?.ToString("0.00", CultureInfo.InvariantCulture);
                case FieldDataBool flag:
                    return flag.Value == true ? "X" : null;
            }
            return null;
        }
    }
}
