/*
 * Produces 1099-DIV output from a template PDF stored as a manifest resource, with one form per
 * page, either as an in-memory PDF or as a physical print job. Both public methods first filter
 * the input to I_1099_DIV objects and convert each to field data. FillFormsData then arranges the
 * field data page by page, and Generate writes each page's fields into the template. PrintToPDF
 * finishes by returning the saved PDF as a MemoryStream. Print finishes by saving page files and
 * passing them to Render.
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
    [Print("5131-1099DIV-2026-Backer.pdf")]
    public class Print_5131_1099DIV_2026_Backer : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// This is the resource name looked up in the executing assembly. GetManifestResourceStream
        /// returns null when no resource has this exact name.
        /// </summary>
        public const string RESOURCE_NAME = "58624309-2f33-4910-9218-786888be63ae";
        /// <summary>
        /// This value is passed to FillFormsData as the slot count per page.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;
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
            // Forms of any other type were filtered out above, so an input with no 1099-DIV
            // objects ends here before the template is loaded.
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
            // The constructor receives the template stream, the draft flag, and whether
            // double-sided printing was requested.
            Generate gen = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Double_siding);

            foreach (var pageData in filledForms)
            {
                gen.ApplyDataToPage(pageData);
            }

            // The PDF is written to a temporary path, and its bytes are copied into a
            // MemoryStream. The file is then deleted. The stream starts at position 0, so the
            // caller can read it from the beginning.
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

            // This path writes the pages to files and hands their paths, with the pre-printed
            // offsets, to Render for printing.
            var paths = gen.SaveToFiles();
            var render = new Render(paths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Returns one field list per page. Field names containing "#" get a slot number appended
        /// so that fields for different slots stay distinct.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> results = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    var formPage = new List<FieldData>();
                    // The same form's fields are repeated for slots 1 through
                    // numberOfFormsPerPage, and each form gets a separate page. With one slot,
                    // "A#" becomes "A#1".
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
                // formNo is the slot that the current form takes on the page being built, counting
                // from 1.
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
                        // Only default fields ending in the slot number are added; slot 1 takes
                        // those ending in "1".
                        var subSetOfDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        setOfForms.AddRange(subSetOfDefaultData);
                    }

                    // A full page is stored and a new one started. formNo is reset to 0 so that
                    // the increment below makes the next form slot 1. With one slot per page,
                    // every form closes a page, so the remainder check below finds nothing left.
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
