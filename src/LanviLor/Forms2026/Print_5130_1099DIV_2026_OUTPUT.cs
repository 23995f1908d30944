/*
 * Fills an embedded 1099-DIV PDF template that holds two form slots per page, and either returns
 * the result as a stream or prints it. Both public methods share the same steps.
 * ExtractOperableItems picks out I_1099_DIV items, and ToFieldData turns each into a field list.
 * FillFormsData arranges the lists into pages and gives each slot's '#' fields a slot number, and
 * Generate receives the pages in order. PrintToPDF reads the saved document back from a temporary
 * file; Print saves through SaveToFiles and hands the path to Render.PrintPdf.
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
    /// The attributes tag the class with form type 1099-DIV, year 2026 and an output PDF name;
    /// FORMS_PER_PAGE is 2, so a page carries two forms.
    /// </summary>
    [FormType("1099-DIV")]
    [FormYear(2026)]
    [Print("5130-1099DIV-2026-OUTPUT.pdf")]
    public class Print_5130_1099DIV_2026_OUTPUT : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Resource name of the embedded PDF template
        /// </summary>
        public const string RESOURCE_NAME = "2e6301c8-af18-4e67-b66b-f740e978b33e";

        /// <summary>
        /// Number of forms per page for printing
        /// </summary>
        public const int FORMS_PER_PAGE = 2;

        /// <summary>
        /// Extract printable items from the passed objects
        /// </summary>
        public List<I_1099_DIV> ExtractOperableItems(List<object> objects)
        {
            // Runtime types are tested with IsAssignableFrom, so every I_1099_DIV implementer is
            // kept in input order; a null element throws on GetType.
            Type targetType = typeof(I_1099_DIV);
            var items = objects
                    .Where(q => targetType.IsAssignableFrom(q.GetType()))
                    .Select(q => (I_1099_DIV)q).ToList();
            return items;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var formsToPrint = ExtractOperableItems(forms);
            // If no object qualifies, a plain Exception is thrown before the template is read.
            if (formsToPrint.Count == 0)
                throw new Exception("No printable forms found");

            List<List<FieldData>> data = new List<List<FieldData>>();
            foreach (I_1099_DIV form in formsToPrint)
            {
                // The as-cast yields null for an I_1099_DIV that is not a _1099_DIV, and calling
                // ToFieldData on it then throws.
                data.Add((form as _1099_DIV).ToFieldData());
            }

            // A Recipient form kind repeats each form in both slots of its own page; any other
            // kind packs consecutive forms two to a page.
            var allData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            var assembly = Assembly.GetExecutingAssembly();
            // A missing resource name makes GetManifestResourceStream return null, which is passed
            // to Generate as is.
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            var generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Enrichment);

            foreach (var pageData in allData)
                generate.ApplyDataToPage(pageData);

            // GetTempFileName creates an empty file. Save writes into it, the bytes are copied
            // into memory, and the file is deleted, leaving the caller a stream at position 0 to
            // dispose.
            string tempFile = Path.GetTempFileName();
            generate.Save(tempFile);
            var memoryStream = new MemoryStream(File.ReadAllBytes(tempFile));
            memoryStream.Position = 0;
            File.Delete(tempFile);
            return memoryStream;
        }

        /// <summary>
        /// Builds pages as PrintToPDF does, then saves through SaveToFiles and passes the path and
        /// the pre-printed offsets from parameters to Render for printing. Nothing is returned.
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
        /// Returns one field list per page. Fields whose names contain '#' get the slot number
        /// appended, so 'Amt#' becomes 'Amt#1' in the first slot and 'Amt#2' in the second.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> completeData = new List<List<FieldData>>();

            // Recipient branch, example: a form with field 'Amt#' yields one page holding 'Amt#1'
            // and 'Amt#2'. All of defaultData is added after each copy, so it appears twice on
            // that page.
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    var dataPerPage = new List<FieldData>();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; ++formNo)
                    {
                        foreach (var field in formFields)
                        {
                            // The field is cloned before renaming so the list from ToFieldData
                            // keeps its names for the second copy, which would otherwise get
                            // 'Amt#12'.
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
                // Packing branch, example with forms A, B and C. A takes slot 1 with no flush,
                // then formNo becomes 2. B takes slot 2, 2 >= 2 flushes page [A, B], and formNo
                // goes 0 then 1. C takes slot 1 and formNo becomes 2.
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
                        // Default fields are tied to a slot by name suffix: slot 1 adds names
                        // ending in '1', and slot 2 adds names ending in '2'.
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
                // Continuing the example, C is still pending here and becomes a half-filled second
                // page. After an even number of forms the list is empty and nothing is added.
                if (dataPerPage.Count > 0)
                    completeData.Add(dataPerPage);
            }

            return completeData;
        }
    }
}
