/*
 * Produces 1099-DIV pages, one form per page, from an embedded PDF template. It can hand them back
 * as an in-memory stream or send them to a printer. Input objects are filtered to I_1099_DIV,
 * turned into field lists with ToFieldData, and arranged into pages by FillFormsData, where '#'
 * fields get a slot number. Each page is then applied in turn to a Generate made from the manifest
 * resource. PrintToPDF and Print differ only in how the finished Generate is saved and where the
 * result goes.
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
    /// The attributes mark the class for the 1099-DIV form type, year 2026 and an output PDF name;
    /// with FORMS_PER_PAGE at 1, every page holds a single form.
    /// </summary>
    [FormType("1099-DIV")]
    [FormYear(2026)]
    [Print("1099DIV-2026-Copy2-Output.pdf")]
    public class Print_1099DIV_2026_Copy2_Output : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Resource name of the embedded PDF template
        /// </summary>
        public const string RESOURCE_NAME = "ce19a32a-1cd8-4ed2-8614-b7af16db5827";

        /// <summary>
        /// Number of forms per page for computer printing
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Extract printable items from the passed objects.
        /// </summary>
        public List<I_1099_DIV> ExtractOperableItems(List<object> objects)
        {
            // Matching uses each element's runtime type, so subclasses and other implementers of
            // I_1099_DIV are kept, in their original order; a null entry throws on GetType.
            Type targetType = typeof(I_1099_DIV);

            var items = objects
                    .Where(q => targetType.IsAssignableFrom(q.GetType()))
                    .Select(q => (I_1099_DIV)q).ToList();

            return items;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var formsToPrint = ExtractOperableItems(forms);
            // Input with no I_1099_DIV objects ends here with a plain Exception, before the
            // template is opened.
            if (formsToPrint.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            foreach (I_1099_DIV form in formsToPrint)
            {
                // The as-cast gives null for an I_1099_DIV that is not a _1099_DIV, and calling
                // ToFieldData on that null throws.
                data.Add((form as _1099_DIV).ToFieldData());
            }

            // FormKind Recipient chooses the per-form page layout; other kinds use slot packing.
            // With one slot per page, both produce one page per form.
            List<List<FieldData>> allData = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            Assembly assembly = Assembly.GetExecutingAssembly();
            // If the assembly has no resource by this name, the null stream goes straight into the
            // Generate constructor.
            Stream resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Enrichment);

            // Pages reach Generate in FillFormsData order, which matches the input form order.
            foreach (var pageData in allData)
            {
                generate.ApplyDataToPage(pageData);
            }

            // The temporary file from GetTempFileName already exists and is empty. Save fills it,
            // and its bytes are loaded into memory before the file is removed.
            string tempFile = Path.GetTempFileName();
            generate.Save(tempFile);

            var memoryStream = new MemoryStream(File.ReadAllBytes(tempFile));
            // The stream is positioned at 0 for reading, and disposing it is left to the caller.
            memoryStream.Position = 0;
            File.Delete(tempFile);

            return memoryStream;
        }

        /// <summary>
        /// Builds pages exactly as PrintToPDF does. It then saves with SaveToFiles and gives that
        /// path and the pre-printed offsets from parameters to Render, whose PrintPdf does the
        /// printing. There is no return value.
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
            // Produces one field list per page. A field name containing '#' gets its slot number
            // appended, so 'Div#' on the only slot becomes 'Div#1'.
            List<List<FieldData>> completeData = new List<List<FieldData>>();

            // Recipient branch: every form gets its own page, written once per slot (one here),
            // and the whole defaultData list follows each copy.
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    List<FieldData> dataPerPage = new List<FieldData>();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; ++formNo)
                    {
                        foreach (var field in formFields)
                        {
                            // Renaming acts on a clone, so the field list from ToFieldData keeps
                            // its original names.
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
                // Packing branch: formNo tracks the slot on the page being built. With one slot, 1
                // >= 1 holds after every form, so each form flushes a page and formNo resets to 0,
                // then is incremented back to 1.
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
                        // Default fields are matched to the slot by name suffix, so only names
                        // ending in '1' are ever picked when there is one slot.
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
                // This check adds a last, partly filled page. With one slot it never fires, since
                // every form has already flushed its page.
                if (dataPerPage.Count > 0)
                {
                    completeData.Add(dataPerPage);
                }
            }

            return completeData;
        }
    }
}
