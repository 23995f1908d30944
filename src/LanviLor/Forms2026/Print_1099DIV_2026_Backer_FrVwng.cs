/*
 * Fills a PDF template embedded in this assembly with 1099-DIV field data, one form per page, and
 * either returns the result as a stream or sends it to physical printing. PrintToPDF and Print run
 * the same steps in the same order. ExtractOperableItems keeps the I_1099_DIV objects, and each
 * one becomes a field list. FillFormsData groups those lists into per-page sets, and a Generate
 * instance applies each set to a page. Only the final step differs: PrintToPDF reads back a
 * temporary file, while Print hands saved file paths to Render.
 */
using FireFormData;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace LanviLor.Forms2026
{
    [FormType("1099-DIV")]
    [FormYear(2026)]
    [Print("1099DIV-2026-Backer-FrVwng.pdf")]
    public class Print_1099DIV_2026_Backer_FrVwng : IPrint, IPhysicalPrint
    {
        public const string RESOURCE_NAME = "473d594e-c773-453b-9bf5-4ca098c5d8f9";
        public const int FORMS_PER_PAGE = 1;
        /// <summary>
        /// Keeps every object whose runtime type implements or derives from I_1099_DIV, in input
        /// order. Other objects are dropped without error, so the result can be empty.
        /// </summary>
        public List<I_1099_DIV> ExtractOperableItems(List<object> objects)
        {
            var targetType = typeof(I_1099_DIV);
            var printableForms = objects
                .Where(q => targetType.IsAssignableFrom(q.GetType()))
                .Select(q => (I_1099_DIV)q)
                .ToList();
            return printableForms;
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            var data = new List<List<FieldData>>();
            foreach (var item in printableItems)
            {
                // The item is cast to the concrete _1099_DIV class because ToFieldData is called
                // on that class, not on the interface.
                data.Add((item as _1099_DIV).ToFieldData());
            }

            // Recipient output takes the FillFormsData branch that repeats each form across the
            // page's slots. Any other form kind packs consecutive forms into shared pages.
            var filledForms = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate gen = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Double_siding);

            foreach (var pageData in filledForms)
            {
                gen.ApplyDataToPage(pageData);
            }

            // The generator saves to a path, so the PDF goes through a temporary file. Its bytes
            // are copied into memory and the file is deleted, leaving the caller a stream that
            // depends on no file.
            var tempFile = Path.GetTempFileName();
            gen.Save(tempFile);
            var output = new MemoryStream(File.ReadAllBytes(tempFile));
            output.Position = 0;
            File.Delete(tempFile);

            return output;
        }

        public void Print(List<object> forms, PrintParameters parameters)
        {
            var printableItems = ExtractOperableItems(forms);
            if (printableItems.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            var data = new List<List<FieldData>>();
            foreach (var item in printableItems)
            {
                data.Add((item as _1099_DIV).ToFieldData());
            }

            var filledForms = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate gen = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Double_siding);

            foreach (var pageData in filledForms)
            {
                gen.ApplyDataToPage(pageData);
            }

            // Instead of one saved PDF, the pages are saved to files, and Render receives their
            // paths plus the pre-printed position and size offsets.
            var paths = gen.SaveToFiles();
            var render = new Render(paths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> results = new List<List<FieldData>>();
            // Each form gets a page of its own, and its fields are cloned once per slot. Any name
            // containing "#" gets the slot number appended, so with one slot "A#" becomes "A#1".
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    var formPage = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (var field in formFields)
                        {
                            var clonedField = field.Clone();
                            if (clonedField.Name.Contains("#"))
                            {
                                clonedField.Name = clonedField.Name + i.ToString();
                            }
                            formPage.Add(clonedField);
                        }
                        // The defaults are added unfiltered once per slot, so each default field
                        // appears once per slot on the page.
                        if (defaultData.Count > 0)
                        {
                            formPage.AddRange(defaultData);
                        }
                    }
                    results.Add(formPage);
                }
            }
            else
            {
                var formNo = 1;
                var setOfForms = new List<FieldData>();
                foreach (var formFields in data)
                {
                    foreach (var field in formFields)
                    {
                        var clonedField = field.Clone();
                        if (clonedField.Name.Contains("#"))
                        {
                            clonedField.Name = clonedField.Name + formNo.ToString();
                        }
                        setOfForms.Add(clonedField);
                    }

                    if (defaultData.Count > 0)
                    {
                        // Only defaults whose name ends in the current slot number are added; for
                        // slot 1, that means names ending in "1".
                        var subSetOfDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        setOfForms.AddRange(subSetOfDefaultData);
                    }

                    // Once the last slot is filled, the page is closed and formNo is set to 0 so
                    // that the increment below starts the next page at slot 1. With one form per
                    // page this happens after every form.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        results.Add(setOfForms);
                        formNo = 0;
                        setOfForms = new List<FieldData>();
                    }
                    formNo++;
                }

                //Adds any remaining forms
                if (setOfForms.Count > 0)
                {
                    results.Add(setOfForms);
                }
            }

            return results;
        }
    }
}
