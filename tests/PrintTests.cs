namespace FireForms.Tests
{
    using System;
    using System.Collections.Generic;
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
        public void PrintToPdfCarriesBothForms(Type layout)
        {
            var print = (IPrint)Activator.CreateInstance(layout);
            var pages = TestSupport.PdfPages(print.PrintToPDF(TwoForms(), new PrintParameters()));
            var text = string.Join("\n", pages);
            Assert.Contains("Jane Doe", text);
            Assert.Contains("Jane Roe", text);
            Assert.Contains("Acme Funds Inc", text);
            Assert.Contains("1000.00", text);
        }
    }
}
