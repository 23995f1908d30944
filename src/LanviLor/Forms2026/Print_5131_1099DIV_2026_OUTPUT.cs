/*
 * Fills a 1099-DIV template PDF embedded in this assembly with two form slots per page, and
 * returns it as a stream or prints it. PrintToPDF and Print share the same sequence.
 * ExtractOperableItems keeps the I_1099_DIV objects, and each one is converted to field data.
 * FillFormsData builds per-page field sets, and Generate applies them to the template page by
 * page. At the end, PrintToPDF returns the saved bytes, while Print passes saved page files to
 * Render.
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
    [Print("5131-1099DIV-2026-OUTPUT.pdf")]
    public class Print_5131_1099DIV_2026_OUTPUT : IPrint, IPhysicalPrint
    {
        public const string RESOURCE_NAME = "3484051d-0cf3-4819-b005-dd6944ce42eb";
        /// <summary>
        /// This value sets how many forms, or copies of one form, FillFormsData places on each
        /// page.
        /// </summary>
        public const int FORMS_PER_PAGE = 2;
        /// <summary>
        /// Filters by runtime type and keeps the input order. Non-matching objects are skipped
        /// silently.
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
                // ToFieldData is reached through the concrete _1099_DIV class rather than through
                // the interface, so the item is cast to that class.
                data.Add((item as _1099_DIV).ToFieldData());
            }

            // The recipient flag picks the FillFormsData branch that puts one form, repeated, on
            // each page.
            var filledForms = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.Recipient, parameters.DefaultData);

            var assembly = Assembly.GetExecutingAssembly();
            var resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            Generate gen = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.Double_siding);

            foreach (var pageData in filledForms)
            {
                gen.ApplyDataToPage(pageData);
            }

            // The generator only saves to a path. The bytes are therefore read back into memory,
            // and the temporary file is removed before returning.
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

            // The pages are saved as files, which Render prints using the pre-printed position and
            // size offsets.
            var paths = gen.SaveToFiles();
            var render = new Render(paths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> results = new List<List<FieldData>>();
            if (sameRecipientPerPage)
            {
                foreach (var formFields in data)
                {
                    var formPage = new List<FieldData>();
                    // Both slots receive a clone of the same form's fields. With two slots, "A#"
                    // becomes "A#1" and "A#2", so one form fills the whole page.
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
                        // The defaults are added unfiltered for each slot, so every default field
                        // appears twice on the page.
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
                        // Defaults are matched to the slot by the ending of their name. Slot 2,
                        // for example, takes those ending in "2".
                        var subSetOfDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        setOfForms.AddRange(subSetOfDefaultData);
                    }

                    // With two slots, five forms give pages holding forms 1–2 and 3–4. Form 5 is
                    // still pending after the loop and is added by the remainder check below.
                    // Resetting formNo to 0 lets the increment below restart at slot 1.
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
