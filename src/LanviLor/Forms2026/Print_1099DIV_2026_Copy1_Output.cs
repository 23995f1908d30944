/*
 * Fills an embedded 1099-DIV PDF template with one form per page, and either returns the result as
 * a stream or sends it to a physical printer. Both public entry points follow the same path.
 * ExtractOperableItems keeps the I_1099_DIV items, and each item becomes a field list through
 * ToFieldData. FillFormsData groups those lists into pages and numbers the '#' fields. A Generate
 * built from the manifest resource then receives each page in order. The class has no instance
 * fields, so calls share no state.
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
    /// FORMS_PER_PAGE below is 1, so every form gets a page of its own.
    /// </summary>
    [FormType("1099-DIV")]
    [FormYear(2026)]
    [Print("1099DIV-2026-Copy1-Output.pdf")]
    public class Print_1099DIV_2026_Copy1_Output : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Resource name of the embedded PDF template
        /// </summary>
        public const string RESOURCE_NAME = "379b501a-20a1-4bd7-bb37-6d575bd87a48";

        /// <summary>
        /// Number of forms per page for computer printing
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Extract printable items from the passed objects.
        /// </summary>
        public List<I_1099_DIV> ExtractOperableItems(List<object> objects)
        {
            // The filter tests each element's runtime type with IsAssignableFrom, so any class
            // implementing I_1099_DIV passes and input order is kept; a null element makes GetType
            // throw.
            Type targetType = typeof(I_1099_DIV);

            var items = objects
                    .Where(q => targetType.IsAssignableFrom(q.GetType()))
                    .Select(q => (I_1099_DIV)q).ToList();

            return items;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var formsToPrint = ExtractOperableItems(forms);
            // If nothing in the input is an I_1099_DIV, the method stops here with a plain
            // Exception before any template is loaded.
            if (formsToPrint.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            foreach (I_1099_DIV form in formsToPrint)
            {
                // The interface item is cast to _1099_DIV to reach ToFieldData; an item that
                // implements I_1099_DIV without being a _1099_DIV becomes null and this call
                // throws.
                data.Add((form as _1099_DIV).ToFieldData());
            }

            // A Recipient form kind selects the branch that gives each form a page of its own; any
            // other kind packs forms FORMS_PER_PAGE at a time, which here is also one per page.
            List<List<FieldData>> allData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            Assembly assembly = Assembly.GetExecutingAssembly();
            // GetManifestResourceStream returns null when no resource has this name, and that null
            // is passed on to Generate unchanged.
            Stream resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Enrichment);

            // Pages are applied in the order FillFormsData built them, which follows the input
            // order of the forms.
            foreach (var pageData in allData)
            {
                generate.ApplyDataToPage(pageData);
            }

            // GetTempFileName creates an empty file on disk, and Save writes into it. The file is
            // then read back whole and deleted, so only the in-memory copy outlives the call.
            string tempFile = Path.GetTempFileName();
            generate.Save(tempFile);

            var memoryStream = new MemoryStream(File.ReadAllBytes(tempFile));
            // The caller gets the stream at position 0 and is responsible for disposing it.
            memoryStream.Position = 0;
            File.Delete(tempFile);

            return memoryStream;
        }

        /// <summary>
        /// Runs the same extraction, paging and template steps as PrintToPDF. It then writes
        /// through SaveToFiles and passes that path, with the pre-printed offset values from
        /// parameters, to Render for printing. Nothing is returned.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters)
        {
            var formsToPrint = ExtractOperableItems(forms);
            if (formsToPrint.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            foreach (I_1099_DIV form in formsToPrint)
            {
                data.Add((form as _1099_DIV).ToFieldData());
            }

            List<List<FieldData>> allData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            Assembly assembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Enrichment);

            foreach (var pageData in allData)
            {
                generate.ApplyDataToPage(pageData);
            }

            var tempPath = generate.SaveToFiles();
            Render render = new Render(tempPath,
                parameters.PrePrintedOffset,
                parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Prepare form data for printing - handles multi-form pages
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            // Returns one field list per page. A field whose name contains '#' gets its slot
            // number appended, so 'Amt#' becomes 'Amt#1' in slot 1.
            List<List<FieldData>> completeData = new List<List<FieldData>>();

            // Recipient branch: each form fills a page alone. It is copied once per slot (one slot
            // here), and all of defaultData is appended after every copy.
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    List<FieldData> dataPerPage = new List<FieldData>();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; ++formNo)
                    {
                        foreach (var field in formFields)
                        {
                            // Each field is cloned before renaming, so the Name change does not
                            // touch the list returned by ToFieldData.
                            var clonedField = field.Clone();
                            if (clonedField.Name.Contains("#"))
                            {
                                clonedField.Name = $"{clonedField.Name}{formNo}";
                            }
                            dataPerPage.Add(clonedField);
                        }
                        if (defaultData.Count > 0)
                        {
                            dataPerPage.AddRange(defaultData);
                        }
                    }
                    completeData.Add(dataPerPage);
                }
            }
            else
            {
                // Packing branch: formNo is the slot on the current page, counting from 1. With
                // one slot, every form reaches formNo 1 >= 1 and flushes its page, then formNo
                // drops to 0 and the increment brings it back to 1.
                int formNo = 1;
                var dataPerPage = new List<FieldData>();
                foreach (var formFields in data)
                {
                    foreach (var field in formFields)
                    {
                        var clonedField = field.Clone();
                        if (clonedField.Name.Contains("#"))
                        {
                            clonedField.Name = $"{clonedField.Name}{formNo}";
                        }
                        dataPerPage.Add(clonedField);
                    }
                    if (defaultData.Count > 0)
                    {
                        // Only default fields whose names end with the current slot number are
                        // added, so with one slot only names ending in '1' qualify.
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
                // This check adds a last, partly filled page. With one form per page the list is
                // always empty here, because every form has already flushed.
                if (dataPerPage.Count > 0)
                {
                    completeData.Add(dataPerPage);
                }
            }

            return completeData;
        }
    }
}
