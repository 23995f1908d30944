namespace FireForms.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FireFormData.Forms2026;
    using Xunit;

    public class DatabaseTests
    {
        private static List<object> Forms(params _1099_DIV[] forms)
        {
            return forms.Cast<object>().ToList();
        }

        private static _1099_DIV FullForm(long id)
        {
            var form = TestSupport.CompleteForm(id);
            form.PAYERS_firstname_ = "Pat";
            form.PAYERS_lastname_ = "Lee";
            form.PAYERS_street_address_2_ = "Suite 5";
            form.Payer_email_ = "pay@acme.com";
            form.PAYERS_contact_name_ = "Pat Lee";
            form.RECIPIENTS_middle_ = "Q";
            form.RECIPIENTS_suffix_ = "Jr";
            form.RECIPIENTS_businessname_ = "Doe LLC";
            form.RECIPIENTS_street_address_2_ = "Apt 3";
            form.Recipient_phone_ = "(512) 555-0101";
            form.Recipient_email_ = "jane@doe.com";
            form.capital_gain_distr_ = 500.25m;
            form.Urecap_Sec_1250_ = 1m;
            form.Section_1202_gain_ = 2m;
            form.Collectibles_gain_ = 3m;
            form.Section_897_ordinary_dividends_ = 4m;
            form.Section_897_capital_gain_ = 5m;
            form.Nondividend_distributions_ = 6m;
            form.Federal_tax_withheld_ = 7m;
            form.Section_199A_dividends_ = 8m;
            form.Investment_expenses_ = 9m;
            form.Foreign_tax_paid_ = 10m;
            form.Foreign_country_USPossession_ = "CA";
            form.Cash_liquidation_distributions_ = 11m;
            form.Noncash_liquidation_distributions_ = 12m;
            form.Exempt_Interest_dividends_ = 13m;
            form.bond_Interest_dividends_ = 14m;
            form.StatePayers_state_a1_ = "TX";
            form.StatePayers_state_no_A_ = "A-1";
            form.State_tax_withheld_A_ = 15m;
            form.StatePayers_state_b1_ = "IL";
            form.StatePayers_state_no_B_ = "B-2";
            form.State_tax_withheld_B_ = 16.5m;
            form.FATCA_filiing_requirement_ = true;
            form._2nd_TIN_not_ = false;
            form.CORRECTED_ = true;
            form.VOID_ = false;
            return form;
        }

        private static _1099_DIV_DatabaseOperations Operations(TestDatabase database)
        {
            var operations = new _1099_DIV_DatabaseOperations();
            operations.SetConnection(database);
            return operations;
        }

        [Fact]
        public void InsertThenSelectBringsBackEveryField()
        {
            using (var database = new TestDatabase())
            {
                var operations = Operations(database);
                var stored = new[] { FullForm(1), FullForm(2) };
                Assert.True(operations.Insert(Forms(stored)).Success);

                var loaded = new[] { new _1099_DIV { Id = 1 }, new _1099_DIV { Id = 2 } };
                var result = operations.Select(Forms(loaded));

                Assert.True(result.Success, result.Exception?.ToString());
                foreach (var property in typeof(FireFormInterfaces.Forms2026.I_1099_DIV).GetProperties())
                {
                    Assert.Equal(property.GetValue(stored[1]), property.GetValue(loaded[1]));
                }
            }
        }
    }
}
