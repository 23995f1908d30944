/*
 * Renders 1099-DIV forms two to a page on an embedded PDF template and delivers them either as an
 * in-memory stream or to a printer. Input objects are filtered to I_1099_DIV and converted with
 * ToFieldData. FillFormsData then places them into page slots, giving each '#' field its slot
 * number. A Generate made from the manifest resource takes the pages in order. PrintToPDF saves to
 * a temporary file and returns its bytes, while Print saves through SaveToFiles and calls
 * Render.PrintPdf on the path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Concurrent;
using System.Data.Common;
using FireFormData;
using FireFormData.Forms2026;

namespace LanviLor.Forms2026
{
    /// <summary>
    /// The attributes mark the class for form type 1099-DIV, year 2026 and an output PDF name;
    /// FORMS_PER_PAGE of 2 means two form slots per page.
    /// </summary>
    [FormType("1099-DIV")]
    [FormYear(2026)]
    [Print("5132-1099DIV-2026-Copy2-1-Output.pdf")]
    public class Print_5132_1099DIV_2026_Copy2_1_Output : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Resource name of the embedded PDF template
        /// </summary>
        public const string RESOURCE_NAME = "56b5b00c-14b9-45e2-8d0f-bd578ea348d7";

        /// <summary>
        /// Number of forms per page for printing
        /// </summary>
        public const int FORMS_PER_PAGE = 2;

        /// <summary>
        /// Extract printable items from the passed objects
        /// </summary>
        public List<I_1099_DIV> ExtractOperableItems(List<object> objects)
        {
            // Each element's runtime type is checked against I_1099_DIV, so implementers of any
            // class are kept in input order; a null entry throws on GetType.
            Type targetType = typeof(I_1099_DIV);
            var items = objects
                    .Where(q => targetType.IsAssignableFrom(q.GetType()))
                    .Select(q => (I_1099_DIV)q).ToList();
            return items;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var formsToPrint = ExtractOperableItems(forms);
            // Input without any I_1099_DIV ends with a plain Exception, and no template is loaded.
            if (formsToPrint.Count == 0)
                throw new Exception("No printable forms found");

            List<List<FieldData>> data = new List<List<FieldData>>();
            foreach (I_1099_DIV form in formsToPrint)
            {
                // For an I_1099_DIV that is not a _1099_DIV, the as-cast gives null and the
                // ToFieldData call throws.
                data.Add((form as _1099_DIV).ToFieldData());
            }

            // Recipient form kind puts one form in both slots of a page; any other kind fills
            // slots with consecutive forms, two per page.
            var allData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            var assembly = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null for an unknown name, and Generate receives
            // that null directly.
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Enrichment);

            foreach (var pageData in allData)
                generate.ApplyDataToPage(pageData);

            // Save writes into the empty temporary file that GetTempFileName creates. The bytes
            // are copied into a MemoryStream at position 0 and the file is deleted; the caller
            // disposes the stream.
            string tempFile = Path.GetTempFileName();
            generate.Save(tempFile);
            var memoryStream = new MemoryStream(File.ReadAllBytes(tempFile));
            memoryStream.Position = 0;
            File.Delete(tempFile);
            return memoryStream;
        }

        /// <summary>
        /// Same page building as PrintToPDF, but output goes through SaveToFiles to Render,
        /// together with the pre-printed offsets from parameters, and is printed; the method
        /// returns nothing.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters)
        {
            var formsToPrint = ExtractOperableItems(forms);
            if (formsToPrint.Count == 0)
                throw new Exception("No printable forms found");

            List<List<FieldData>> data = new List<List<FieldData>>();
            foreach (I_1099_DIV form in formsToPrint)
            {
                data.Add((form as _1099_DIV).ToFieldData());
            }

            var allData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Enrichment);

            foreach (var pageData in allData)
                generate.ApplyDataToPage(pageData);

            var tempPath = generate.SaveToFiles();
            Render render = new Render(tempPath,
                parameters.PrePrintedOffset,
                parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Produces one field list per page. A name containing '#' gets the slot number appended,
        /// for example 'Div#' becomes 'Div#1' in slot 1 and 'Div#2' in slot 2.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> completeData = new List<List<FieldData>>();

            // Recipient branch, example: one form gives a page with both 'Div#1' and 'Div#2', and
            // the full defaultData list follows each of the two copies.
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    var dataPerPage = new List<FieldData>();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; ++formNo)
                    {
                        foreach (var field in formFields)
                        {
                            // Cloning keeps the original name intact for the second pass; renaming
                            // the field in place would turn 'Div#1' into 'Div#12'.
                            var clonedField = field.Clone();
                            if (clonedField.Name.Contains("#"))
                                clonedField.Name = $"{clonedField.Name}{formNo}";
                            dataPerPage.Add(clonedField);
                        }
                        if (defaultData.Count > 0)
                            dataPerPage.AddRange(defaultData);
                    }
                    completeData.Add(dataPerPage);
                }
            }
            else
            {
                // Packing branch, example with four forms. Forms 1 and 2 take slots 1 and 2, and 2
                // >= 2 flushes page one, with formNo reset to 0 and incremented to 1. Forms 3 and
                // 4 repeat this for page two.
                int formNo = 1;
                var dataPerPage = new List<FieldData>();
                foreach (var formFields in data)
                {
                    foreach (var field in formFields)
                    {
                        var clonedField = field.Clone();
                        if (clonedField.Name.Contains("#"))
                            clonedField.Name = $"{clonedField.Name}{formNo}";
                        dataPerPage.Add(clonedField);
                    }
                    if (defaultData.Count > 0)
                    {
                        // Slot 1 picks default fields whose names end in '1', and slot 2 picks
                        // those ending in '2'.
                        var thisFormDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        dataPerPage.AddRange(thisFormDefaultData);
                    }
                    if (formNo >= numberOfFormsPerPage)
                    {
                        completeData.Add(dataPerPage);
                        formNo = 0;
                        dataPerPage = new List<FieldData>();
                    }
                    formNo++;
                }
                // With an odd number of forms, the last one sits alone in slot 1 and is added here
                // as a half-filled page. With an even number the list is empty.
                if (dataPerPage.Count > 0)
                    completeData.Add(dataPerPage);
            }

            return completeData;
        }
    }
}
