/*
 * Drives the IPrint layouts for the 1099-DIV. Each layout takes a List<object>, picks out its
 * forms and renders them with the options in PrintParameters. The tests read the output back as
 * page text with TestSupport.PdfPages or as word positions with TestSupport.WordLeftEdges.
 * FormKind chooses between shared pages and one recipient per page, and DefaultData fills empty
 * fields by slot. IsDraft and PrintType add marks and back pages. Print writes to the spool folder
 * named by PRINT_SPOOL, moved by the pre-printed offsets.
 */
namespace FireForms.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using FireFormData.Forms2026;
    using FireFormInterfaces;
    using LanviLor.Forms2026;
    using Xunit;

    public class PrintTests
    {
        private static List<object> TwoForms()
        {
            // The two forms differ in Id and recipient last name, so each form's text can be told
            // apart on the pages.
            return new List<object> { TestSupport.CompleteForm(1, "Doe"), TestSupport.CompleteForm(2, "Roe") };
        }

        [Theory]
        [InlineData(typeof(Print_1099DIV_2026_Copy1_Output))]
        [InlineData(typeof(Print_1099DIV_2026_Copy2_Output))]
        [InlineData(typeof(Print_1099DIV_2026_Backer_FrVwng))]
        [InlineData(typeof(Print_5130_1099DIV_2026_OUTPUT))]
        [InlineData(typeof(Print_5131_1099DIV_2026_OUTPUT))]
        [InlineData(typeof(Print_5131_1099DIV_2026_Backer))]
        [InlineData(typeof(Print_5132_1099DIV_2026_Copy2_1_Output))]
        public void PrintToPdfCarriesBothFormsInEitherKind(Type layout)
        {
            // Each layout type is built by reflection and used only through IPrint.
            var print = (IPrint)Activator.CreateInstance(layout);
            foreach (var kind in new[] { PrintParameters.FormKindEnum.Shared, PrintParameters.FormKindEnum.Recipient })
            {
                // All pages are joined, because the check is only that each form's text appears
                // somewhere, in either kind.
                var text = string.Join("\n", TestSupport.PdfPages(print.PrintToPDF(TwoForms(), new PrintParameters { FormKind = kind })));

                Assert.Contains("Jane Doe", text);
                Assert.Contains("Jane Roe", text);
                Assert.Contains("Acme Funds Inc", text);
                // An amount is printed with two decimals.
                Assert.Contains("1000.00", text);
                Assert.Contains("ACCT-2", text);
            }
        }

        [Fact]
        public void TwoAPageLayoutsShareAPageOrGiveEachRecipientItsOwn()
        {
            var print = new Print_5130_1099DIV_2026_OUTPUT();

            // Default parameters give the shared kind, and this layout fits both forms on one
            // page.
            var shared = TestSupport.PdfPages(print.PrintToPDF(TwoForms(), new PrintParameters()));
            Assert.Single(shared);
            Assert.Contains("Jane Doe", shared[0]);
            Assert.Contains("Jane Roe", shared[0]);

            // The recipient kind gives each form its own page, and the cross checks confirm that
            // neither page holds the other form.
            var recipient = TestSupport.PdfPages(print.PrintToPDF(TwoForms(), new PrintParameters { FormKind = PrintParameters.FormKindEnum.Recipient }));
            Assert.Equal(2, recipient.Length);
            Assert.DoesNotContain("Roe", recipient[0]);
            Assert.DoesNotContain("Doe", recipient[1]);
        }

        [Fact]
        public void DefaultDataFillsTheEmptyFieldOfItsSlot()
        {
            var forms = TwoForms();
            ((_1099_DIV)forms[1]).Account_number_ = null;
            var parameters = new PrintParameters();
            // The #1 and #2 suffixes name the slot, counted from 1, that a default belongs to. A
            // default shows only where that slot's field is empty, so the first form keeps its own
            // account number.
            parameters.DefaultData.Add(new FieldDataString { Name = "Account_number_#1", Value = "DEFAULT-1" });
            parameters.DefaultData.Add(new FieldDataString { Name = "Account_number_#2", Value = "DEFAULT-2" });

            var page = TestSupport.PdfPages(new Print_5132_1099DIV_2026_Copy2_1_Output().PrintToPDF(forms, parameters)).Single();

            Assert.Contains("ACCT-1", page);
            Assert.Contains("DEFAULT-2", page);
            Assert.DoesNotContain("DEFAULT-1", page);
        }

        [Fact]
        public void DraftMarksEveryPageAndTheLayoutsPrintTypeAddsTheBackPage()
        {
            var draft = new PrintParameters { IsDraft = true, PrintType = PrintParameters.PrintTypeEnum.Enrichment };
            var pages = TestSupport.PdfPages(new Print_1099DIV_2026_Copy1_Output().PrintToPDF(TwoForms(), draft));
            // Enrichment adds a back page after each form: two forms make four pages, each one
            // marked DRAFT.
            Assert.Equal(4, pages.Length);
            Assert.All(pages, q => Assert.Contains("DRAFT", q));
            Assert.Contains("Jane Doe", pages[0]);
            Assert.Contains("back", pages[1]);
            Assert.Contains("Jane Roe", pages[2]);
            Assert.Contains("back", pages[3]);

            var doubleSided = new PrintParameters { PrintType = PrintParameters.PrintTypeEnum.Double_siding };
            // Double_siding adds no back page to this layout, but Backer_FrVwng adds one per form
            // under the same print type; without IsDraft, no DRAFT mark appears.
            Assert.Equal(2, TestSupport.PdfPages(new Print_1099DIV_2026_Copy1_Output().PrintToPDF(TwoForms(), doubleSided)).Length);
            pages = TestSupport.PdfPages(new Print_1099DIV_2026_Backer_FrVwng().PrintToPDF(TwoForms(), doubleSided));
            Assert.Equal(4, pages.Length);
            Assert.DoesNotContain("DRAFT", pages[0]);
        }

        [Fact]
        public void ListsWithoutA1099DivAreRefused()
        {
            // A list with no _1099_DIV throws instead of producing an empty document.
            var error = Assert.Throws<Exception>(() => new Print_5131_1099DIV_2026_OUTPUT().PrintToPDF(new List<object> { "not a form" }, new PrintParameters()));
            Assert.Equal("No printable forms found", error.Message);
        }

        [Fact]
        public void PrintSendsTheMovedPagesToThePrinter()
        {
            var spool = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // Print writes into the folder named by PRINT_SPOOL, and a fresh folder makes the
            // single file written there easy to find.
            Environment.SetEnvironmentVariable("PRINT_SPOOL", spool);
            // The size offset widens the page by 61.2 points, which matches the 1.1 scale below on
            // a 612-point width (612 + 61.2 = 673.2 = 612 × 1.1). The position offset then moves
            // everything 36 points right.
            var parameters = new PrintParameters { PrePrintedOffset = new PointF(36, 0), PrePrintedSizeOffset = new SizeF(61.2f, 0) };

            new Print_1099DIV_2026_Copy2_Output().Print(TwoForms(), parameters);

            var printed = File.ReadAllBytes(Directory.GetFiles(spool).Single());
            var pages = TestSupport.PdfPages(new MemoryStream(printed));
            Assert.Equal(2, pages.Length);
            Assert.Contains("Jane Doe", pages[0]);
            Assert.Contains("Jane Roe", pages[1]);
            var before = TestSupport.WordLeftEdges(new Print_1099DIV_2026_Copy2_Output().PrintToPDF(TwoForms(), new PrintParameters()));
            var after = TestSupport.WordLeftEdges(new MemoryStream(printed));
            foreach (var word in new[] { "Acme", "ACCT-1", "1000.00" })
            {
                // Each word's printed left edge is its PrintToPDF position scaled by 1.1 and
                // shifted by 36, compared to one decimal place; for example, 100 becomes 146.
                Assert.Equal(before[word] * 1.1 + 36, after[word], 1);
            }
            Directory.Delete(spool, true);
        }
    }
}
