/*
 * Checks the logic of _1099_DIV itself, with no database: Validate, the setters that the form
 * interfaces route through, and ToFieldData. Validate returns an Id, an IsValid flag and a Message
 * shaped like a JSON object. The Message has one "field":"text" entry per failing field, with
 * several texts joined by '|'. It adds an isPayerValid or isRecipientValid flag when that party
 * fails, and a "form" entry joining every text. A valid form gives "{  }". Each test starts from
 * TestSupport.CompleteForm, which passes, and changes only the fields a rule reads.
 */
namespace FireForms.Tests
{
    using System.Linq;
    using System.Text.RegularExpressions;
    using FireFormData.Forms2026;
    using FireFormInterfaces;
    using Xunit;

    public class FormTests
    {
        /// <summary>
        /// The messages that the payload gives the field, or none.
        /// </summary>
        private static string[] Messages(_1099_DIV form, string field)
        {
            // Finds the first "field":"..." entry, whose text runs to the next double quote, and
            // splits it on '|'. The leading quote keeps the name from matching the tail of a
            // longer key, and a missing entry gives an empty array, so Assert.Empty means the
            // field passed.
            var entry = Regex.Match(form.Validate().Message, "\"" + field + "\":\"([^\"]*)\"");
            return entry.Success ? entry.Groups[1].Value.Split('|') : new string[0];
        }

        [Fact]
        public void CompleteFormPassesWithEmptyPayload()
        {
            var result = TestSupport.CompleteForm(7).Validate();

            // The result carries the Id of the form it was called on, here 7.
            Assert.Equal(7, result.Id);
            Assert.True(result.IsValid);
            Assert.Equal("{  }", result.Message);
        }

        [Fact]
        public void FailingFormNamesEachFieldWithItsMessages()
        {
            var form = TestSupport.CompleteForm(8);
            form.RECIPIENTS_TIN_ = "";
            // Eleven integer digits, one more than an amount may have.
            form.Total_ordinary_dividends_ = 12345678901m;
            // The payer's TIN 12-3456789 with its hyphen taken out.
            form.Account_number_ = "123456789";

            var result = form.Validate();

            Assert.False(result.IsValid);
            // The field entries come first, then the recipient flag, then the form entry with
            // every text joined by '|'. No payer flag appears because the payer fields still pass.
            Assert.Equal("{ \"RECIPIENTS_TIN_\":\"This field is required.\", "
                + "\"Total_ordinary_dividends_\":\"You can only enter up to 12 numeric characters in Box 1a.\", "
                + "\"Account_number_\":\"Account number cannot be the payer's TIN.\", "
                + "\"isRecipientValid\":\"false\", "
                + "\"form\":\"This field is required.|You can only enter up to 12 numeric characters in Box 1a.|Account number cannot be the payer's TIN.\" }", result.Message);

            // A second call reports only the current values.
            form.RECIPIENTS_TIN_ = "987-65-4321";
            form.Total_ordinary_dividends_ = 1000m;
            form.Account_number_ = "A-1";
            Assert.Equal("{  }", form.Validate().Message);
        }

        [Fact]
        public void ValuesSetThroughTheInterfacesGoThroughTheProperties()
        {
            var form = TestSupport.CompleteForm(1);
            ((IFireFormRecipient)form).MiddleName = "Ann";
            ((IFireFormPayer)form).State = "tx";
            ((IFireFormPayer)form).TinNumber = "";

            // The interface setters apply the properties' own rules: the middle name keeps only
            // its first letter and the state is upper-cased.
            Assert.Equal("A", form.RECIPIENTS_middle_);
            Assert.Equal("TX", form.PAYERS_state_);
            // An empty TIN set through the payer interface fails the required rule and also marks
            // the payer invalid.
            Assert.Equal(new[] { "This field is required." }, Messages(form, "PAYERS_TIN_"));
            Assert.Contains("\"isPayerValid\":\"false\"", form.Validate().Message);
        }

        [Fact]
        public void AmountsAllowTenDigitsTwoDecimalsAndNoSign()
        {
            var form = TestSupport.CompleteForm(1);
            const string length = "You can only enter up to 12 numeric characters in Box 5.";
            const string amount = "Please enter a valid amount.";

            // Ten integer digits and two decimals, twelve digits in all, pass.
            form.Section_199A_dividends_ = 1234567890.12m;
            Assert.Empty(Messages(form, "Section_199A_dividends_"));
            form.Section_199A_dividends_ = 12345678901m;
            Assert.Equal(new[] { length }, Messages(form, "Section_199A_dividends_"));
            // Three decimal places trip both the length rule and the amount rule, in that order.
            form.Section_199A_dividends_ = 1.234m;
            Assert.Equal(new[] { length, amount }, Messages(form, "Section_199A_dividends_"));
            // A negative value fails only the amount rule.
            form.Section_199A_dividends_ = -5m;
            Assert.Equal(new[] { amount }, Messages(form, "Section_199A_dividends_"));
        }

        [Fact]
        public void FederalTaxWithheldIsLimitedToThirtyPercentOfBoxes1a2aAnd9()
        {
            var form = TestSupport.CompleteForm(1);
            // With Box 2a at 500, a boundary at 450.00 puts the base at 1500, so Boxes 1a and 9 of
            // the complete form add 1000; 30 percent of 1500 is 450.
            form.capital_gain_distr_ = 500m;

            form.Federal_tax_withheld_ = 450.00m;
            Assert.Empty(Messages(form, "Federal_tax_withheld_"));
            form.Federal_tax_withheld_ = 450.01m;
            Assert.Equal(new[] { "Federal Income Tax Withheld Amount appears excessive in relation to income amount reported." }, Messages(form, "Federal_tax_withheld_"));
        }

        [Fact]
        public void AnOriginalFormNeedsANonzeroAmountAndACorrectedOneAnyAmount()
        {
            var form = TestSupport.CompleteForm(1);
            // Box 1b is cleared so that a zero Box 1a does not also break the Box 1b rule; the
            // missing-amount message is filed under the Exempt_Interest_dividends_ key.
            form.Qualified_dividends_ = null;
            form.Total_ordinary_dividends_ = 0m;
            Assert.Equal(new[] { "An amount needs to be entered in at least one of the following Boxes: 1a, 2a, 3, 9, 10, or 12." }, Messages(form, "Exempt_Interest_dividends_"));

            // A corrected form counts a zero in Box 1a as an entered amount.
            form.CORRECTED_ = true;
            Assert.Empty(Messages(form, "Exempt_Interest_dividends_"));

            form.Total_ordinary_dividends_ = null;
            // An empty box still fails on a corrected form, and the message then adds that zero is
            // accepted.
            Assert.Equal(new[] { "An amount needs to be entered in at least one of the following Boxes: 1a, 2a, 3, 9, 10, or 12. Zero is accepted." }, Messages(form, "Exempt_Interest_dividends_"));
        }

        [Fact]
        public void Boxes1aAnd2aMustCoverTheirParts()
        {
            const string box1a = "Sum of Boxes 1b, 2e, and 6 cannot be greater than the amount in Box 1a.";
            const string box2a = "Sum of Boxes 2b, 2c, 2d, and 2f cannot be greater than amount in Box 2a.";
            var form = TestSupport.CompleteForm(1);

            form.Section_897_ordinary_dividends_ = 300m;
            // With Box 2e at 300, Box 6 fails at 300.01 and passes at 300.00, so the complete form
            // leaves exactly 600 of room between Box 1a and Box 1b.
            form.Investment_expenses_ = 300.01m;
            Assert.Equal(new[] { box1a }, Messages(form, "Investment_expenses_"));
            form.Investment_expenses_ = 300m;
            Assert.Empty(Messages(form, "Investment_expenses_"));

            // An empty Box 1a counts as zero, so the Box 1a message also shows under
            // Qualified_dividends_; Box 2a gets 100 to serve as the limit for the next check.
            form.Total_ordinary_dividends_ = null;
            form.capital_gain_distr_ = 100m;
            Assert.Equal(new[] { box1a }, Messages(form, "Qualified_dividends_"));

            // 50 + 60 = 110, which exceeds the 100 in Box 2a, so the Box 2a message appears under
            // the part fields.
            form.Urecap_Sec_1250_ = 50m;
            form.Collectibles_gain_ = 60m;
            Assert.Equal(new[] { box2a }, Messages(form, "Collectibles_gain_"));
            // With Box 2a empty, the 50 already exceeds the limit, so the message now also shows
            // under Urecap_Sec_1250_.
            form.capital_gain_distr_ = null;
            form.Nondividend_distributions_ = 1m;
            Assert.Equal(new[] { box2a }, Messages(form, "Urecap_Sec_1250_"));
        }

        [Fact]
        public void ForeignTaxAndStateBoxesGoTogether()
        {
            var form = TestSupport.CompleteForm(1);

            form.Foreign_tax_paid_ = 5m;
            // Box 7 has a value but Box 8 is empty, and the message goes on the Box 8 field.
            Assert.Equal(new[] { "Box 8 is required when there is a value in Box 7." }, Messages(form, "Foreign_country_USPossession_"));
            form.Foreign_tax_paid_ = 0m;
            // A zero in Box 7 with Box 8 filled fails the pairing rule, and zz is not a known
            // code, so two messages appear.
            form.Foreign_country_USPossession_ = "zz";
            Assert.Equal(new[] { "A value greater than 0 is required in Box 7 when Box 8 is filled out.", "Please enter a valid Foreign country or U.S. possession Code." }, Messages(form, "Foreign_country_USPossession_"));

            form.State_tax_withheld_A_ = 10m;
            // The state setter keeps two upper-case letters, so Texas becomes TE, which is not a
            // state code. Box 16 holding a value adds the Boxes 14 and 15 message first.
            form.StatePayers_state_a1_ = "Texas";
            Assert.Equal("TE", form.StatePayers_state_a1_);
            Assert.Equal(new[] { "You must enter values in Boxes 14 and 15 if Box 16 is filled out.", "Please enter a valid State Code." }, Messages(form, "StatePayers_state_a1_"));
        }

        [Fact]
        public void AccountNumberIsRequiredAndNeitherTinNorOddCharacters()
        {
            var form = TestSupport.CompleteForm(1);

            form.Account_number_ = "";
            Assert.Equal(new[] { "Account number is required." }, Messages(form, "Account_number_"));
            // The recipient's TIN 987-65-4321 with its hyphens taken out.
            form.Account_number_ = "987654321";
            Assert.Equal(new[] { "Account number cannot be the recipient's TIN." }, Messages(form, "Account_number_"));
            // A leading period fails even though every other character is allowed.
            form.Account_number_ = ".A1";
            Assert.Equal(new[] { "Only characters including A-Z, 0-9, hyphens ( - ), apostrophes ('), period (.), comma (,) and ampersand (&) can be used in Account Number. Must start with letter or number." }, Messages(form, "Account_number_"));
        }

        [Fact]
        public void TheTinTypeDecidesWhichNamesAreRequired()
        {
            var form = TestSupport.CompleteForm(1);
            // A payer TIN in SSN shape (3-2-4 digits) requires the first name, and PAYERS_name_1_
            // is then not required.
            form.PAYERS_TIN_ = "123-45-6789";
            form.PAYERS_name_1_ = null;
            Assert.Equal(new[] { "Payer's first name is required if TIN type is SSN." }, Messages(form, "PAYERS_firstname_"));
            Assert.Empty(Messages(form, "PAYERS_name_1_"));

            // A TIN in EIN shape (2-7 digits) requires the business name. A TIN of neither shape
            // with no first name needs either a full personal name or a business name.
            form.RECIPIENTS_TIN_ = "12-3456789";
            Assert.Equal(new[] { "Recipient's business or entity name is required when TIN type is EIN." }, Messages(form, "RECIPIENTS_businessname_"));
            form.RECIPIENTS_TIN_ = "123";
            form.RECIPIENTS_name_1_ = null;
            Assert.Equal(new[] { "You must enter either both first and last name or business or entity name." }, Messages(form, "RECIPIENTS_name_2_"));
        }

        [Fact]
        public void ForeignRecipientAddressFollowsItsCountry()
        {
            var form = TestSupport.CompleteForm(1);
            // A Canadian country makes the state field a province or territory code, and ON then
            // leaves the whole form valid.
            form.RECIPIENTS_country_ = "CA";
            form.RECIPIENTS_postal_code_ = "M5H 1A1";
            Assert.Equal(new[] { "Please enter a valid Canadian Province or Territory code in Recipient Box 'State or province'." }, Messages(form, "RECIPIENTS_state_"));
            form.RECIPIENTS_state_ = "ON";
            Assert.Equal("{  }", form.Validate().Message);

            // Switching back to US with ON and the Canadian postal code still in place fails both
            // the state check and the ZIP check.
            form.RECIPIENTS_country_ = "US";
            Assert.Equal(new[] { "Please enter a valid state code." }, Messages(form, "RECIPIENTS_state_"));
            Assert.Equal(new[] { "Please enter a valid ZIP code." }, Messages(form, "RECIPIENTS_postal_code_"));
        }

        [Fact]
        public void FieldDataListsEveryFieldWithCombinedNamesAndAddressLines()
        {
            var form = TestSupport.CompleteForm(1);
            form.PAYERS_firstname_ = "Pat";
            form.PAYERS_lastname_ = "Lee";
            form.RECIPIENTS_middle_ = "Q";
            form.RECIPIENTS_suffix_ = "Jr";
            form.RECIPIENTS_city_ = "Toronto";
            form.RECIPIENTS_state_ = "ON";
            form.RECIPIENTS_country_ = "CA";
            form.RECIPIENTS_postal_code_ = "M5H 1A1";
            form.FATCA_filiing_requirement_ = true;

            var fields = form.ToFieldData().ToDictionary(q => q.Name);

            // Each property except Id must appear under its name, with leading underscores trimmed
            // and # appended (so _2nd_TIN_not_ becomes 2nd_TIN_not_#), holding the same value.
            // Value is read by reflection because the field classes differ by type.
            foreach (var property in typeof(_1099_DIV).GetProperties().Where(q => q.Name != "Id"))
            {
                var field = fields[property.Name.TrimStart('_') + "#"];
                Assert.Equal(property.GetValue(form), field.GetType().GetProperty("Value").GetValue(field));
            }
            // 61 counts the property fields plus the combined name and address fields.
            Assert.Equal(61, fields.Count);
            Assert.Equal("Pat Lee", ((FieldDataString)fields["PAYERS_combined_name_#"]).Value);
            // Combined names join the name parts that are present with single spaces. The foreign
            // address puts the country after the postal code, while the payer's line has no
            // country part.
            Assert.Equal("Jane Q Doe Jr", ((FieldDataString)fields["RECIPIENTS_combined_name_#"]).Value);
            Assert.Equal("Toronto, ON M5H 1A1 CA", ((FieldDataString)fields["RECIPIENTS_city_state_country_zip_#"]).Value);
            Assert.Equal("Springfield, IL 62704", ((FieldDataString)fields["PAYERS_city_state_country_zip_#"]).Value);
            // The complete form leaves Box 2a empty, and its field keeps null instead of zero.
            Assert.Null(((FieldDataDecimal)fields["capital_gain_distr_#"]).Value);
        }
    }
}
