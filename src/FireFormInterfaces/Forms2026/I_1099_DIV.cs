/*
 * Declares the fields that a 2026 1099-DIV carries, each one a read-write property. They are a
 * numeric key, payer and recipient text, amounts as nullable decimals, check boxes as nullable
 * bools, and two rows of state data. The nullable types let a field be absent rather than zero or
 * false. The validation helpers give each kind of absent value its own meaning.
 */
namespace FireFormInterfaces.Forms2026
{
    /// <summary>
    /// The stored fields of a 1099-DIV for tax year 2026.
    /// </summary>
    public interface I_1099_DIV
    {
        /// <summary>
        /// Id is the key that a form is stored and selected by: the example loads forms back by
        /// building objects that carry only their Id.
        /// </summary>
        long Id { get; set; }
        /// <summary>
        /// TINs, names, addresses and the account number are plain strings; the validation helpers
        /// count null, empty and all-white-space text as empty, and match a null one against a
        /// pattern as an empty string.
        /// </summary>
        string PAYERS_TIN_ { get; set; }
        string PAYERS_firstname_ { get; set; }
        string PAYERS_lastname_ { get; set; }
        string PAYERS_name_1_ { get; set; }
        string PAYERS_street_address_1_ { get; set; }
        string PAYERS_street_address_2_ { get; set; }
        string PAYERS_city_ { get; set; }
        string PAYERS_state_ { get; set; }
        string PAYERS_postal_code_ { get; set; }
        string PAYERS_country_ { get; set; }
        string PAYERS_telephone_no_ { get; set; }
        string Payer_email_ { get; set; }
        string PAYERS_contact_name_ { get; set; }
        string RECIPIENTS_TIN_ { get; set; }
        string RECIPIENTS_name_1_ { get; set; }
        string RECIPIENTS_middle_ { get; set; }
        string RECIPIENTS_name_2_ { get; set; }
        string RECIPIENTS_suffix_ { get; set; }
        string RECIPIENTS_businessname_ { get; set; }
        string RECIPIENTS_street_address_1_ { get; set; }
        string RECIPIENTS_street_address_2_ { get; set; }
        string RECIPIENTS_city_ { get; set; }
        string RECIPIENTS_state_ { get; set; }
        string RECIPIENTS_country_ { get; set; }
        string RECIPIENTS_postal_code_ { get; set; }
        string Recipient_phone_ { get; set; }
        string Recipient_email_ { get; set; }
        /// <summary>
        /// Amounts are decimal? so an empty box stays null; the validation helpers count null as
        /// zero in IsZero and IsLessThan, while IsGreaterThan and IsMatch are false for it.
        /// </summary>
        decimal? Total_ordinary_dividends_ { get; set; }
        decimal? Qualified_dividends_ { get; set; }
        decimal? capital_gain_distr_ { get; set; }
        decimal? Urecap_Sec_1250_ { get; set; }
        decimal? Section_1202_gain_ { get; set; }
        decimal? Collectibles_gain_ { get; set; }
        decimal? Section_897_ordinary_dividends_ { get; set; }
        decimal? Section_897_capital_gain_ { get; set; }
        decimal? Nondividend_distributions_ { get; set; }
        decimal? Federal_tax_withheld_ { get; set; }
        decimal? Section_199A_dividends_ { get; set; }
        decimal? Investment_expenses_ { get; set; }
        decimal? Foreign_tax_paid_ { get; set; }
        string Foreign_country_USPossession_ { get; set; }
        decimal? Cash_liquidation_distributions_ { get; set; }
        decimal? Noncash_liquidation_distributions_ { get; set; }
        /// <summary>
        /// The flags are bool?, so an unset one is null; IsTrue holds only for true, so null and
        /// false test alike.
        /// </summary>
        bool? FATCA_filiing_requirement_ { get; set; }
        decimal? Exempt_Interest_dividends_ { get; set; }
        decimal? bond_Interest_dividends_ { get; set; }
        /// <summary>
        /// There are two state rows, suffixed A and B (a1 and b1 on the state itself), and each has
        /// a state, a state number and a withheld amount.
        /// </summary>
        string StatePayers_state_a1_ { get; set; }
        string StatePayers_state_no_A_ { get; set; }
        decimal? State_tax_withheld_A_ { get; set; }
        string StatePayers_state_b1_ { get; set; }
        string StatePayers_state_no_B_ { get; set; }
        decimal? State_tax_withheld_B_ { get; set; }
        string Account_number_ { get; set; }
        bool? _2nd_TIN_not_ { get; set; }
        bool? CORRECTED_ { get; set; }
        bool? VOID_ { get; set; }
        /// <summary>
        /// Calendar_year_ is held as text rather than a number; under IsMatch, a null one matches a
        /// pattern as an empty string.
        /// </summary>
        string Calendar_year_ { get; set; }
    }
}
