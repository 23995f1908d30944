/*
 * Holds one 2026 Form 1099-DIV record and checks it before it is stored or printed. Each string
 * property caps its length in both the getter and the setter, and some also upper-case the value.
 * Money boxes are nullable decimals and check boxes are nullable bools. Validate clears the shared
 * error list, then runs the payer, recipient and box-level rules; each rule adds failing
 * ValidatorResult entries through ValidateTrue. Validate then folds those entries into one
 * JSON-shaped message keyed by property name. ToFieldData separately flattens the current values,
 * including the computed name and address lines, into FieldData items whose names end in '#'.
 */
namespace FireFormData.Forms2026
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using FireFormInterfaces;
    using FireFormInterfaces.Forms2026;
    using LanviLor;
    using FireFormValidations;

    /// <summary>
    /// These attributes tag the class with the year 2026 and the form type '1099-DIV', and name
    /// _1099_DIV_DatabaseOperations as its data operation class. The interface list fixes which
    /// branches the validators take: the class implements IFireFormPayer, IFireFormPayerNames,
    /// IFireFormRecipient and IFireFormRecipientBusinessName.
    /// </summary>
    [FormYear(2026)]
    [FormType("1099-DIV")]
    [DataObject]
    [DataOperationClass(typeof(_1099_DIV_DatabaseOperations))]
    public class _1099_DIV : I_1099_DIV, IId, IFormValidation, IFireFormPayer, IFireFormPayerContact, IFireFormPayerNames, IFireFormRecipient, IFireFormRecipientBusinessName
    {
        // property private declarations go here
        private string _PAYERS_TIN_;
        /// <summary>
        /// These are backing fields for the string properties below. They hold the value after the
        /// setter has truncated it and, where applicable, upper-cased it. They start as null, and
        /// every getter passes null through unchanged because each chain begins with a
        /// null-conditional call.
        /// </summary>
        private string _PAYERS_firstname_;
        private string _PAYERS_lastname_;
        private string _PAYERS_name_1_;
        private string _PAYERS_street_address_1_;
        private string _PAYERS_street_address_2_;
        private string _PAYERS_city_;
        private string _PAYERS_state_;
        private string _PAYERS_postal_code_;
        private string _PAYERS_country_;
        private string _PAYERS_telephone_no_;
        private string _Payer_email_;
        private string _PAYERS_contact_name_;
        private string _RECIPIENTS_TIN_;
        private string _RECIPIENTS_name_1_;
        private string _RECIPIENTS_middle_;
        private string _RECIPIENTS_name_2_;
        private string _RECIPIENTS_suffix_;
        private string _RECIPIENTS_businessname_;
        private string _RECIPIENTS_street_address_1_;
        private string _RECIPIENTS_street_address_2_;
        private string _RECIPIENTS_city_;
        private string _RECIPIENTS_state_;
        private string _RECIPIENTS_country_;
        private string _RECIPIENTS_postal_code_;
        private string _Recipient_phone_;
        private string _Recipient_email_;
        private string _Foreign_country_USPossession_;
        private string _StatePayers_state_a1_;
        private string _StatePayers_state_no_A_;
        private string _StatePayers_state_b1_;
        private string _StatePayers_state_no_B_;
        private string _Account_number_;
        private string _Calendar_year_;

        /// <summary>
        /// Returns a new list on each call, so a caller can change its copy without touching the
        /// static array. The array has no entries, so the result is an empty list.
        /// </summary>
        public List<string> StateFilingList() => new List<string>(StateFiling);

        /// <summary>
        /// This static list of state codes is shared by all instances. It is only read through
        /// StateFilingList.
        /// </summary>
        private static readonly string[] StateFiling =
        {
        };

        /// <summary>
        /// This error list is instance state shared by Validate, the three rule methods and
        /// ValidateTrue/ValidateFalse. Validate clears it first, so each call reflects only the
        /// current values. Two Validate calls running at once on the same instance would interleave
        /// their writes here.
        /// </summary>
        private List<ValidatorResult> _formErrors = new List<ValidatorResult>();
        /// <summary>
        /// These sets hold the property names that count as payer or recipient fields. Validate
        /// uses them to decide whether to add the isPayerValid or isRecipientValid flags. They are
        /// filled inside Validate rather than here, and because they are HashSets, the repeated Add
        /// calls on later Validate runs leave them unchanged.
        /// </summary>
        private HashSet<string> _payerFields = new HashSet<string>();
        private HashSet<string> _recipientFields = new HashSet<string>();

        /// <summary>
        /// Sets the defaults through the properties, so the same truncation and upper-casing apply.
        /// A new form therefore already satisfies the payer-country rule, which accepts only US.
        /// </summary>
        public _1099_DIV()
        {
            PAYERS_country_ = "US";
            RECIPIENTS_country_ = "US";
            // The year is stored as a four-character string. Calendar_year_ keeps at most four
            // characters, which holds "2026" exactly.
            Calendar_year_ = "2026";
        }

        // property code goes here
        public long Id { get; set; }

        /// <summary>
        /// The 11-character cap fits both hyphenated TIN layouts that the validators test for:
        /// 12-3456789 (10 characters) and 123-45-6789 (11 characters). The getter applies the same
        /// cap again, so a read never returns more than the limit.
        /// </summary>
        public string PAYERS_TIN_ { get { return _PAYERS_TIN_?.Truncate(11); } set { _PAYERS_TIN_ = value?.Truncate(11); } }
        public string PAYERS_firstname_ { get { return _PAYERS_firstname_?.Truncate(20); } set { _PAYERS_firstname_ = value?.Truncate(20); } }
        public string PAYERS_lastname_ { get { return _PAYERS_lastname_?.Truncate(20); } set { _PAYERS_lastname_ = value?.Truncate(20); } }
        public string PAYERS_name_1_ { get { return _PAYERS_name_1_?.Truncate(40); } set { _PAYERS_name_1_ = value?.Truncate(40); } }
        public string PAYERS_street_address_1_ { get { return _PAYERS_street_address_1_?.Truncate(40); } set { _PAYERS_street_address_1_ = value?.Truncate(40); } }
        public string PAYERS_street_address_2_ { get { return _PAYERS_street_address_2_?.Truncate(40); } set { _PAYERS_street_address_2_ = value?.Truncate(40); } }
        public string PAYERS_city_ { get { return _PAYERS_city_?.Truncate(60); } set { _PAYERS_city_ = value?.Truncate(60); } }
        /// <summary>
        /// The value is upper-cased on the way in and out. Input such as "tx" is stored as "TX"
        /// before PayerValidation compares it with its list of upper-case state codes.
        /// </summary>
        public string PAYERS_state_ { get { return _PAYERS_state_?.Truncate(25).ToUpper(); } set { _PAYERS_state_ = value?.Truncate(25).ToUpper(); } }
        public string PAYERS_postal_code_ { get { return _PAYERS_postal_code_?.Truncate(15); } set { _PAYERS_postal_code_ = value?.Truncate(15); } }
        /// <summary>
        /// Upper-casing lets "us" pass the payer rule that accepts only the exact text US. It also
        /// lets the recipient rules compare against "US" and "CA".
        /// </summary>
        public string PAYERS_country_ { get { return _PAYERS_country_?.Truncate(100).ToUpper(); } set { _PAYERS_country_ = value?.Truncate(100).ToUpper(); } }
        public string PAYERS_telephone_no_ { get { return _PAYERS_telephone_no_?.Truncate(25); } set { _PAYERS_telephone_no_ = value?.Truncate(25); } }
        public string Payer_email_ { get { return _Payer_email_?.Truncate(100); } set { _Payer_email_ = value?.Truncate(100); } }
        public string PAYERS_contact_name_ { get { return _PAYERS_contact_name_?.Truncate(35); } set { _PAYERS_contact_name_ = value?.Truncate(35); } }

        public string RECIPIENTS_TIN_ { get { return _RECIPIENTS_TIN_?.Truncate(11); } set { _RECIPIENTS_TIN_ = value?.Truncate(11); } }
        public string RECIPIENTS_name_1_ { get { return _RECIPIENTS_name_1_?.Truncate(40); } set { _RECIPIENTS_name_1_ = value?.Truncate(40); } }
        /// <summary>
        /// With a one-character cap, "Ann" is stored as "A". The middle-initial rule in
        /// RecipientValidation therefore only ever sees a single character.
        /// </summary>
        public string RECIPIENTS_middle_ { get { return _RECIPIENTS_middle_?.Truncate(1); } set { _RECIPIENTS_middle_ = value?.Truncate(1); } }
        public string RECIPIENTS_name_2_ { get { return _RECIPIENTS_name_2_?.Truncate(40); } set { _RECIPIENTS_name_2_ = value?.Truncate(40); } }
        public string RECIPIENTS_suffix_ { get { return _RECIPIENTS_suffix_?.Truncate(20); } set { _RECIPIENTS_suffix_ = value?.Truncate(20); } }
        /// <summary>
        /// RecipientValidation requires this business name when the recipient TIN has the
        /// 12-3456789 layout. It is also required when neither a full first-and-last name nor a
        /// recognised TIN layout is present.
        /// </summary>
        public string RECIPIENTS_businessname_ { get { return _RECIPIENTS_businessname_?.Truncate(40); } set { _RECIPIENTS_businessname_ = value?.Truncate(40); } }

        public string RECIPIENTS_street_address_1_ { get { return _RECIPIENTS_street_address_1_?.Truncate(40); } set { _RECIPIENTS_street_address_1_ = value?.Truncate(40); } }
        public string RECIPIENTS_street_address_2_ { get { return _RECIPIENTS_street_address_2_?.Truncate(40); } set { _RECIPIENTS_street_address_2_ = value?.Truncate(40); } }
        public string RECIPIENTS_city_ { get { return _RECIPIENTS_city_?.Truncate(60); } set { _RECIPIENTS_city_ = value?.Truncate(60); } }

        /// <summary>
        /// The recipient state is upper-cased so it can be compared against the US state list when
        /// the country is US. It is compared against the province list when the country matches CA.
        /// </summary>
        public string RECIPIENTS_state_ { get { return _RECIPIENTS_state_?.Truncate(25).ToUpper(); } set { _RECIPIENTS_state_ = value?.Truncate(25).ToUpper(); } }
        public string RECIPIENTS_country_ { get { return _RECIPIENTS_country_?.Truncate(100).ToUpper(); } set { _RECIPIENTS_country_ = value?.Truncate(100).ToUpper(); } }
        public string RECIPIENTS_postal_code_ { get { return _RECIPIENTS_postal_code_?.Truncate(15); } set { _RECIPIENTS_postal_code_ = value?.Truncate(15); } }
        public string Recipient_phone_ { get { return _Recipient_phone_?.Truncate(25); } set { _Recipient_phone_ = value?.Truncate(25); } }
        public string Recipient_email_ { get { return _Recipient_email_?.Truncate(100); } set { _Recipient_email_ = value?.Truncate(100); } }

        /// <summary>
        /// The money boxes have no length cap of their own. Their digit limits and two-decimal rule
        /// are enforced only by the patterns in FormValidation.
        /// </summary>
        public decimal? Total_ordinary_dividends_ { get; set; }
        public decimal? Qualified_dividends_ { get; set; }
        public decimal? capital_gain_distr_ { get; set; }
        public decimal? Urecap_Sec_1250_ { get; set; }
        public decimal? Section_1202_gain_ { get; set; }
        public decimal? Collectibles_gain_ { get; set; }
        public decimal? Section_897_ordinary_dividends_ { get; set; }
        public decimal? Section_897_capital_gain_ { get; set; }
        public decimal? Nondividend_distributions_ { get; set; }
        public decimal? Federal_tax_withheld_ { get; set; }
        public decimal? Section_199A_dividends_ { get; set; }
        public decimal? Investment_expenses_ { get; set; }
        public decimal? Foreign_tax_paid_ { get; set; }
        /// <summary>
        /// Box 8 is upper-cased and capped at 40 characters. FormValidation then requires a
        /// non-empty value to match its list of two-character codes exactly.
        /// </summary>
        public string Foreign_country_USPossession_ { get { return _Foreign_country_USPossession_?.Truncate(40).ToUpper(); } set { _Foreign_country_USPossession_ = value?.Truncate(40).ToUpper(); } }
        public decimal? Cash_liquidation_distributions_ { get; set; }
        public decimal? Noncash_liquidation_distributions_ { get; set; }
        /// <summary>
        /// No rule in this class reads this flag. It is only emitted by ToFieldData.
        /// </summary>
        public bool? FATCA_filiing_requirement_ { get; set; }
        public decimal? Exempt_Interest_dividends_ { get; set; }
        public decimal? bond_Interest_dividends_ { get; set; }
        /// <summary>
        /// The state codes in Boxes 14A and 14B are cut to two upper-case characters before
        /// IsValidState checks them in FormValidation.
        /// </summary>
        public string StatePayers_state_a1_ { get { return _StatePayers_state_a1_?.Truncate(2).ToUpper(); } set { _StatePayers_state_a1_ = value?.Truncate(2).ToUpper(); } }
        public string StatePayers_state_no_A_ { get { return _StatePayers_state_no_A_?.Truncate(20); } set { _StatePayers_state_no_A_ = value?.Truncate(20); } }
        public decimal? State_tax_withheld_A_ { get; set; }
        public string StatePayers_state_b1_ { get { return _StatePayers_state_b1_?.Truncate(2).ToUpper(); } set { _StatePayers_state_b1_ = value?.Truncate(2).ToUpper(); } }
        public string StatePayers_state_no_B_ { get { return _StatePayers_state_no_B_?.Truncate(20); } set { _StatePayers_state_no_B_ = value?.Truncate(20); } }
        public decimal? State_tax_withheld_B_ { get; set; }
        public string Account_number_ { get { return _Account_number_?.Truncate(20); } set { _Account_number_ = value?.Truncate(20); } }
        /// <summary>
        /// A C# identifier cannot begin with a digit, so the property carries a leading underscore.
        /// ToFieldData emits it under the name "2nd_TIN_not_#" without that underscore.
        /// </summary>
        public bool? _2nd_TIN_not_ { get; set; }
        /// <summary>
        /// When this flag is true, several rules in FormValidation switch to variants that accept
        /// zero amounts. Those rules cover the six required boxes and the Box 7/Box 8 pairing.
        /// </summary>
        public bool? CORRECTED_ { get; set; }
        public bool? VOID_ { get; set; }
        public string Calendar_year_ { get { return _Calendar_year_?.Truncate(4); } set { _Calendar_year_ = value?.Truncate(4); } }

        /// <summary>
        /// This read-only value is rebuilt by the formatter on every read from the
        /// already-truncated name properties. It has no backing field, so it appears only in
        /// ToFieldData output.
        /// </summary>
        public string PAYERS_combined_name_ { get { return new PayerFullNameFormatter { First = PAYERS_firstname_, Last = PAYERS_lastname_ }.Format(); } }
        public string RECIPIENTS_combined_name_ { get { return new FullNameFormatter { First = RECIPIENTS_name_1_, Middle = RECIPIENTS_middle_, Last = RECIPIENTS_name_2_, Suffix = RECIPIENTS_suffix_ }.Format(); } }
        /// <summary>
        /// This builds the recipient's city/state/ZIP/country line from the capped and upper-cased
        /// parts each time it is read.
        /// </summary>
        public string RECIPIENTS_city_state_country_zip_ { get { return new CityStateZipCountryFormatter { City = RECIPIENTS_city_, State = RECIPIENTS_state_, Zip = RECIPIENTS_postal_code_, Country = RECIPIENTS_country_ }.Format(); } }
        /// <summary>
        /// This builds the same kind of line for the payer. The initializer assigns the parts in a
        /// different order, but each part still goes to its named formatter property.
        /// </summary>
        public string PAYERS_city_state_country_zip_ { get { return new CityStateZipCountryFormatter { Country = PAYERS_country_, Zip = PAYERS_postal_code_, State = PAYERS_state_, City = PAYERS_city_ }.Format(); } }

        /// <summary>
        /// The explicit interface members route generic payer access to the form-specific
        /// properties. Values set this way still pass through the truncation and upper-casing. For
        /// example, setting IFireFormPayer.State to "tx" stores "TX".
        /// </summary>
        string IFireFormPayer.TinNumber { get { return PAYERS_TIN_; } set { PAYERS_TIN_ = value; } }
        string IFireFormPayer.Name { get { return PAYERS_name_1_; } set { PAYERS_name_1_ = value; } }
        string IFireFormPayer.StreetAddress { get { return PAYERS_street_address_1_; } set { PAYERS_street_address_1_ = value; } }
        string IFireFormPayer.StreetAddress2 { get { return PAYERS_street_address_2_; } set { PAYERS_street_address_2_ = value; } }
        string IFireFormPayer.City { get { return PAYERS_city_; } set { PAYERS_city_ = value; } }
        string IFireFormPayer.State { get { return PAYERS_state_; } set { PAYERS_state_ = value; } }
        string IFireFormPayer.PostalCode { get { return PAYERS_postal_code_; } set { PAYERS_postal_code_ = value; } }
        string IFireFormPayer.Country { get { return PAYERS_country_; } set { PAYERS_country_ = value; } }
        string IFireFormPayer.PhoneNumber { get { return PAYERS_telephone_no_; } set { PAYERS_telephone_no_ = value; } }
        string IFireFormPayer.Email { get { return Payer_email_; } set { Payer_email_ = value; } }

        /// <summary>
        /// These map the contact and name interfaces onto the payer properties. PayerValidation
        /// reads the first and last names through IFireFormPayerNames.
        /// </summary>
        string IFireFormPayerContact.Contact { get { return PAYERS_contact_name_; } set { PAYERS_contact_name_ = value; } }
        string IFireFormPayerNames.FirstName { get { return PAYERS_firstname_; } set { PAYERS_firstname_ = value; } }
        string IFireFormPayerNames.LastName { get { return PAYERS_lastname_; } set { PAYERS_lastname_ = value; } }

        /// <summary>
        /// These map the generic recipient members onto the RECIPIENTS_ and Recipient_ properties.
        /// RecipientValidation reads every value through this interface.
        /// </summary>
        string IFireFormRecipient.TinNumber { get { return RECIPIENTS_TIN_; } set { RECIPIENTS_TIN_ = value; } }
        string IFireFormRecipient.FirstName { get { return RECIPIENTS_name_1_; } set { RECIPIENTS_name_1_ = value; } }
        string IFireFormRecipient.MiddleName { get { return RECIPIENTS_middle_; } set { RECIPIENTS_middle_ = value; } }
        string IFireFormRecipient.LastName { get { return RECIPIENTS_name_2_; } set { RECIPIENTS_name_2_ = value; } }
        string IFireFormRecipient.Suffix { get { return RECIPIENTS_suffix_; } set { RECIPIENTS_suffix_ = value; } }
        string IFireFormRecipient.StreetAddress1 { get { return RECIPIENTS_street_address_1_; } set { RECIPIENTS_street_address_1_ = value; } }
        string IFireFormRecipient.StreetAddress2 { get { return RECIPIENTS_street_address_2_; } set { RECIPIENTS_street_address_2_ = value; } }
        string IFireFormRecipient.City { get { return RECIPIENTS_city_; } set { RECIPIENTS_city_ = value; } }
        string IFireFormRecipient.State { get { return RECIPIENTS_state_; } set { RECIPIENTS_state_ = value; } }
        string IFireFormRecipient.Country { get { return RECIPIENTS_country_; } set { RECIPIENTS_country_ = value; } }
        string IFireFormRecipient.PostalCode { get { return RECIPIENTS_postal_code_; } set { RECIPIENTS_postal_code_ = value; } }
        string IFireFormRecipient.PhoneNumber { get { return Recipient_phone_; } set { Recipient_phone_ = value; } }
        string IFireFormRecipient.Email { get { return Recipient_email_; } set { Recipient_email_ = value; } }

        /// <summary>
        /// This maps the business name for the recipient business-name rules in
        /// RecipientValidation.
        /// </summary>
        string IFireFormRecipientBusinessName.BusinessName { get { return RECIPIENTS_businessname_; } set { RECIPIENTS_businessname_ = value; } }

        /// <summary>
        /// Turns an interface member name back into the property name that error entries are keyed
        /// by. For example, "Name" becomes "PAYERS_name_1_". This lets errors raised through
        /// IFireFormPayer line up with the names in _payerFields and ToFieldData. The method also
        /// covers FirstName, LastName and Contact from the other payer interfaces.
        /// </summary>
        private string PayerToField(string payerFieldName)
        {
            switch (payerFieldName)
            {
                case "TinNumber": return "PAYERS_TIN_";
                case "FirstName": return "PAYERS_firstname_";
                case "LastName": return "PAYERS_lastname_";
                case "Name": return "PAYERS_name_1_";
                case "StreetAddress": return "PAYERS_street_address_1_";
                case "StreetAddress2": return "PAYERS_street_address_2_";
                case "City": return "PAYERS_city_";
                case "State": return "PAYERS_state_";
                case "PostalCode": return "PAYERS_postal_code_";
                case "Country": return "PAYERS_country_";
                case "PhoneNumber": return "PAYERS_telephone_no_";
                case "Email": return "Payer_email_";
                case "Contact": return "PAYERS_contact_name_";
            }
            // An unknown member name yields an empty string, so an error reported with it would be
            // grouped under an empty field key.
            return "";
        }

        /// <summary>
        /// This is the recipient counterpart of PayerToField. It maps, for example,
        /// "StreetAddress1" to "RECIPIENTS_street_address_1_" and "PhoneNumber" to
        /// "Recipient_phone_". An unrecognised name returns an empty string.
        /// </summary>
        private string RecipientToField(string recipientFieldName)
        {
            switch (recipientFieldName)
            {
                case "TinNumber": return "RECIPIENTS_TIN_";
                case "FirstName": return "RECIPIENTS_name_1_";
                case "MiddleName": return "RECIPIENTS_middle_";
                case "LastName": return "RECIPIENTS_name_2_";
                case "Suffix": return "RECIPIENTS_suffix_";
                case "BusinessName": return "RECIPIENTS_businessname_";
                case "StreetAddress1": return "RECIPIENTS_street_address_1_";
                case "StreetAddress2": return "RECIPIENTS_street_address_2_";
                case "City": return "RECIPIENTS_city_";
                case "State": return "RECIPIENTS_state_";
                case "Country": return "RECIPIENTS_country_";
                case "PostalCode": return "RECIPIENTS_postal_code_";
                case "PhoneNumber": return "Recipient_phone_";
                case "Email": return "Recipient_email_";
            }
            return "";
        }

        /// <summary>
        /// Validates each field in model. Pass or Fail condition is
        /// returned along with a JSON payload in the Message property
        /// that contains all error messages linked to the failed fields.
        /// </summary>
        public ValidationResult Validate()
        {
            // Clearing first keeps errors from an earlier Validate call out of this result. The
            // rule methods below only ever append.
            _formErrors.Clear();

            // These are the payer property names. Any failing entry keyed by one of them makes the
            // result carry "isPayerValid":"false".
            _payerFields.Add("PAYERS_TIN_");
            _payerFields.Add("PAYERS_firstname_");
            _payerFields.Add("PAYERS_lastname_");
            _payerFields.Add("PAYERS_name_1_");
            _payerFields.Add("PAYERS_street_address_1_");
            _payerFields.Add("PAYERS_street_address_2_");
            _payerFields.Add("PAYERS_city_");
            _payerFields.Add("PAYERS_state_");
            _payerFields.Add("PAYERS_postal_code_");
            _payerFields.Add("PAYERS_country_");
            _payerFields.Add("PAYERS_telephone_no_");
            _payerFields.Add("Payer_email_");
            _payerFields.Add("PAYERS_contact_name_");

            // These are the recipient property names used in the same way for "isRecipientValid".
            // They include the business name, which comes from a separate interface.
            _recipientFields.Add("RECIPIENTS_TIN_");
            _recipientFields.Add("RECIPIENTS_name_1_");
            _recipientFields.Add("RECIPIENTS_middle_");
            _recipientFields.Add("RECIPIENTS_name_2_");
            _recipientFields.Add("RECIPIENTS_suffix_");
            _recipientFields.Add("RECIPIENTS_businessname_");
            _recipientFields.Add("RECIPIENTS_street_address_1_");
            _recipientFields.Add("RECIPIENTS_street_address_2_");
            _recipientFields.Add("RECIPIENTS_city_");
            _recipientFields.Add("RECIPIENTS_state_");
            _recipientFields.Add("RECIPIENTS_country_");
            _recipientFields.Add("RECIPIENTS_postal_code_");
            _recipientFields.Add("Recipient_phone_");
            _recipientFields.Add("Recipient_email_");

            // The class implements both interfaces, so both casts succeed here and the payer and
            // recipient rules both run before the box-level rules.
            IFireFormPayer payer = this as IFireFormPayer;
            if (payer != null) PayerValidation(payer);
            IFireFormRecipient recipient = this as IFireFormRecipient;
            if (recipient != null) RecipientValidation(recipient);
            // The rules run in the order payer, recipient, then boxes. GroupBy keeps the order in
            // which each field first appears, so the fields in the message follow this rule order.
            FormValidation();

            // valid stays true only if no failing entry exists. The two flags track whether any
            // failing field belongs to the payer or recipient name sets.
            var valid = true;            
            var payerIsValid = true;
            var recipientIsValid = true;
            var fields = new List<string>();
            var fieldMessages = new HashSet<string>();
            
            // Failing entries are grouped by field name, so a field hit by several rules becomes
            // one key. A rule naming several fields adds the same message under each of those
            // fields.
            foreach (var g in _formErrors.Where(q => !q.IsValid).GroupBy(q => q.Field, (key, g) => new { field = key, validators = g.ToList() }))
            {
                valid = false;
                var errorMessages = new List<string>();

                // The Contains check keeps each message text once per field, whatever Distinct
                // decides about equality of the ValidatorResult objects.
                foreach (var details in g.validators.Distinct())
                {
                    if (!errorMessages.Contains(details.Message))
                    {
                        errorMessages.Add(details.Message);
                    }

                    // The HashSet gathers each distinct message across all fields. A message that
                    // a multi-field rule reported under six fields appears only once in the "form"
                    // entry.
                    fieldMessages.Add(details.Message);
                }

                // Messages for one field are joined with '|'. A field that failed both amount
                // patterns gets "You can only enter up to 12 numeric characters in Box 1a.|Please
                // enter a valid amount.".
                var message = string.Join("|", errorMessages);

                // A field counts against a side only if its name is in that side's set. Box fields
                // such as Account_number_ affect neither flag.
                if (_payerFields.Contains(g.field)) payerIsValid = false;
                if (_recipientFields.Contains(g.field)) recipientIsValid = false;

                // Each field becomes a "name":"messages" pair. The message text is inserted as is,
                // with no escaping.
                fields.Add(string.Format("\"{0}\":\"{1}\"", g.field, message));
            }

            // The flags are added only when false, so a fully valid payer or recipient adds no key
            // at all.
            if (!payerIsValid) fields.Add(string.Format("\"{0}\":\"{1}\"", "isPayerValid", "false"));
            if (!recipientIsValid) fields.Add(string.Format("\"{0}\":\"{1}\"", "isRecipientValid", "false"));
            var formError = string.Join("|", fieldMessages);
            // The "form" key appears only when at least one message exists, so a valid form yields
            // "{  }".
            if (formError.Length > 0) fields.Add(string.Format("\"{0}\":\"{1}\"", "form", formError));

            // Example: if only PAYERS_TIN_ is empty, the message is { "PAYERS_TIN_":"This field is
            // required.", "isPayerValid":"false", "form":"This field is required." } and valid is
            // false.
            return new ValidationResult(Id, valid, "{ " + string.Join(", ", fields) + " }");
        }

        /// <summary>
        /// Checks the box amounts, the dependencies between boxes, the code lists and the account
        /// number. Every rule is written as a condition that is true when the data is wrong, and
        /// ValidateTrue records an error for each listed field.
        /// </summary>
        private void FormValidation()
        {
            // A non-empty amount must fit an optional minus sign, then 1 to 10 digits with an
            // optional point and 1 or 2 decimals. For example, 1234567890.12 passes, while
            // 12345678901 (11 digits) or 1.234 fails. How the decimal is turned into text is up to
            // IsMatch.
            ValidateTrue(!this.Total_ordinary_dividends_.IsEmpty() && !Total_ordinary_dividends_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 1a.", "Total_ordinary_dividends_");
            ValidateTrue(!this.Qualified_dividends_.IsEmpty() && !Qualified_dividends_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 1b.", "Qualified_dividends_");
            ValidateTrue(!this.capital_gain_distr_.IsEmpty() && !capital_gain_distr_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 2a.", "capital_gain_distr_");
            ValidateTrue(!this.Urecap_Sec_1250_.IsEmpty() && !Urecap_Sec_1250_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 2b.", "Urecap_Sec_1250_");
            ValidateTrue(!this.Section_1202_gain_.IsEmpty() && !Section_1202_gain_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 2c.", "Section_1202_gain_");
            ValidateTrue(!this.Collectibles_gain_.IsEmpty() && !Collectibles_gain_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 2d.", "Collectibles_gain_");
            ValidateTrue(!this.Section_897_ordinary_dividends_.IsEmpty() && !Section_897_ordinary_dividends_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 2e.", "Section_897_ordinary_dividends_");
            ValidateTrue(!this.Section_897_capital_gain_.IsEmpty() && !Section_897_capital_gain_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 2f.", "Section_897_capital_gain_");
            ValidateTrue(!this.Nondividend_distributions_.IsEmpty() && !Nondividend_distributions_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 3.", "Nondividend_distributions_");
            ValidateTrue(!this.Federal_tax_withheld_.IsEmpty() && !Federal_tax_withheld_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 4.", "Federal_tax_withheld_");
            ValidateTrue(!this.Section_199A_dividends_.IsEmpty() && !Section_199A_dividends_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 5.", "Section_199A_dividends_");
            ValidateTrue(!this.Investment_expenses_.IsEmpty() && !Investment_expenses_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 6.", "Investment_expenses_");
            ValidateTrue(!this.Foreign_tax_paid_.IsEmpty() && !Foreign_tax_paid_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 7.", "Foreign_tax_paid_");
            ValidateTrue(!this.Cash_liquidation_distributions_.IsEmpty() && !Cash_liquidation_distributions_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 9.", "Cash_liquidation_distributions_");
            ValidateTrue(!this.Noncash_liquidation_distributions_.IsEmpty() && !Noncash_liquidation_distributions_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 10.", "Noncash_liquidation_distributions_");
            ValidateTrue(!this.Exempt_Interest_dividends_.IsEmpty() && !Exempt_Interest_dividends_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 12.", "Exempt_Interest_dividends_");
            ValidateTrue(!this.bond_Interest_dividends_.IsEmpty() && !bond_Interest_dividends_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 13.", "bond_Interest_dividends_");
            // Both Box 16 amounts use the same message text, so the field key is what tells the A
            // and B states apart.
            ValidateTrue(!this.State_tax_withheld_A_.IsEmpty() && !State_tax_withheld_A_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 16.", "State_tax_withheld_A_");
            ValidateTrue(!this.State_tax_withheld_B_.IsEmpty() && !State_tax_withheld_B_.IsMatch(@"^-?([0-9]{1,10}[.][0-9]{1,2}|[0-9]{1,10}|^$)$"), "You can only enter up to 12 numeric characters in Box 16.", "State_tax_withheld_B_");

            // This second pattern allows no minus sign. An amount of -5 passes the length rule
            // above but fails here. For example, 12.5 passes and 12.345 fails.
            ValidateTrue(!this.Total_ordinary_dividends_.IsEmpty() && !Total_ordinary_dividends_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Total_ordinary_dividends_");
            ValidateTrue(!this.Qualified_dividends_.IsEmpty() && !Qualified_dividends_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Qualified_dividends_");
            ValidateTrue(!this.capital_gain_distr_.IsEmpty() && !capital_gain_distr_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "capital_gain_distr_");
            ValidateTrue(!this.Urecap_Sec_1250_.IsEmpty() && !Urecap_Sec_1250_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Urecap_Sec_1250_");
            ValidateTrue(!this.Section_1202_gain_.IsEmpty() && !Section_1202_gain_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Section_1202_gain_");
            ValidateTrue(!this.Collectibles_gain_.IsEmpty() && !Collectibles_gain_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Collectibles_gain_");
            ValidateTrue(!this.Section_897_ordinary_dividends_.IsEmpty() && !Section_897_ordinary_dividends_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Section_897_ordinary_dividends_");
            ValidateTrue(!this.Section_897_capital_gain_.IsEmpty() && !Section_897_capital_gain_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Section_897_capital_gain_");
            ValidateTrue(!this.Nondividend_distributions_.IsEmpty() && !Nondividend_distributions_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Nondividend_distributions_");
            ValidateTrue(!this.Federal_tax_withheld_.IsEmpty() && !Federal_tax_withheld_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Federal_tax_withheld_");
            ValidateTrue(!this.Section_199A_dividends_.IsEmpty() && !Section_199A_dividends_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Section_199A_dividends_");
            ValidateTrue(!this.Investment_expenses_.IsEmpty() && !Investment_expenses_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Investment_expenses_");
            ValidateTrue(!this.Foreign_tax_paid_.IsEmpty() && !Foreign_tax_paid_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Foreign_tax_paid_");
            ValidateTrue(!this.Cash_liquidation_distributions_.IsEmpty() && !Cash_liquidation_distributions_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Cash_liquidation_distributions_");
            ValidateTrue(!this.Noncash_liquidation_distributions_.IsEmpty() && !Noncash_liquidation_distributions_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Noncash_liquidation_distributions_");
            ValidateTrue(!this.Exempt_Interest_dividends_.IsEmpty() && !Exempt_Interest_dividends_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "Exempt_Interest_dividends_");
            ValidateTrue(!this.bond_Interest_dividends_.IsEmpty() && !bond_Interest_dividends_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "bond_Interest_dividends_");
            ValidateTrue(!this.State_tax_withheld_A_.IsEmpty() && !State_tax_withheld_A_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "State_tax_withheld_A_");
            ValidateTrue(!this.State_tax_withheld_B_.IsEmpty() && !State_tax_withheld_B_.IsMatch(@"^\d+(\.?\d{1,2})?$"), "Please enter a valid amount.", "State_tax_withheld_B_");

            // This applies only when the form is not marked CORRECTED. It fires when none of Boxes
            // 1a, 2a, 3, 9, 10 or 12 holds a value, or when all six are zero. So an uncorrected
            // form with all six at 0 fails, and any one non-zero amount clears it. The message is
            // recorded under all six fields.
            ValidateTrue(CORRECTED_.IsTrue() == false && (!(!Total_ordinary_dividends_.IsEmpty() || !capital_gain_distr_.IsEmpty() || !Nondividend_distributions_.IsEmpty() || !Cash_liquidation_distributions_.IsEmpty() || !Noncash_liquidation_distributions_.IsEmpty() || !Exempt_Interest_dividends_.IsEmpty()) || (Total_ordinary_dividends_.IsZero() && capital_gain_distr_.IsZero() && Nondividend_distributions_.IsZero() && Cash_liquidation_distributions_.IsZero() && Noncash_liquidation_distributions_.IsZero() && Exempt_Interest_dividends_.IsZero())),
                "An amount needs to be entered in at least one of the following Boxes: 1a, 2a, 3, 9, 10, or 12.", "Total_ordinary_dividends_", "capital_gain_distr_", "Nondividend_distributions_", "Cash_liquidation_distributions_", "Noncash_liquidation_distributions_", "Exempt_Interest_dividends_");

            // On a corrected form, zeros are enough. The rule fires only when all six boxes are
            // empty, so 1a = 0 with the rest empty passes.
            ValidateTrue(CORRECTED_.IsTrue() == true && Total_ordinary_dividends_.IsEmpty() && capital_gain_distr_.IsEmpty() && Nondividend_distributions_.IsEmpty() && Cash_liquidation_distributions_.IsEmpty() && Noncash_liquidation_distributions_.IsEmpty() && Exempt_Interest_dividends_.IsEmpty(),
                "An amount needs to be entered in at least one of the following Boxes: 1a, 2a, 3, 9, 10, or 12. Zero is accepted.", "Total_ordinary_dividends_", "capital_gain_distr_", "Nondividend_distributions_", "Cash_liquidation_distributions_", "Noncash_liquidation_distributions_", "Exempt_Interest_dividends_");


            // This applies only when Box 1a is non-zero. IsLessThan receives Boxes 1b, 2e and 6
            // together, and the message reports it as their sum exceeding 1a. For example, 1a =
            // 100, 1b = 80 and 6 = 30 give a sum of 110, so the rule fires on all four fields.
            ValidateTrue(!Total_ordinary_dividends_.IsZero() && Total_ordinary_dividends_.IsLessThan(Qualified_dividends_, Section_897_ordinary_dividends_, Investment_expenses_),
                "Sum of Boxes 1b, 2e, and 6 cannot be greater than the amount in Box 1a.", "Total_ordinary_dividends_", "Qualified_dividends_", "Section_897_ordinary_dividends_", "Investment_expenses_");

            // This covers Box 1a being empty or zero, where the check above is skipped. Any
            // positive amount in 1b, 2e or 6 then fails with the same message.
            ValidateTrue((Total_ordinary_dividends_.IsZero() || Total_ordinary_dividends_.IsEmpty()) && (Qualified_dividends_.IsGreaterThan(0) || Section_897_ordinary_dividends_.IsGreaterThan(0) || Investment_expenses_.IsGreaterThan(0)),
                "Sum of Boxes 1b, 2e, and 6 cannot be greater than the amount in Box 1a.", "Total_ordinary_dividends_", "Qualified_dividends_", "Section_897_ordinary_dividends_", "Investment_expenses_");

            // The three alternatives cover Box 2a being empty or zero, being positive, and being
            // empty while any of 2b, 2c, 2d or 2f is positive. The first two use IsLessThan
            // against the four sub-boxes, and the message reports it as their sum exceeding 2a.
            // For example, 2a = 50 with 2b = 30 and 2d = 25 fails, because 55 is greater than 50.
            ValidateTrue((capital_gain_distr_.IsEmpty() || capital_gain_distr_.IsZero()) && capital_gain_distr_.IsLessThan(Urecap_Sec_1250_, Section_1202_gain_, Collectibles_gain_, Section_897_capital_gain_)
                || !capital_gain_distr_.IsEmpty() && capital_gain_distr_.IsGreaterThan(0) && capital_gain_distr_.IsLessThan(Urecap_Sec_1250_, Section_1202_gain_, Collectibles_gain_, Section_897_capital_gain_)
                || capital_gain_distr_.IsEmpty() && (Urecap_Sec_1250_.IsGreaterThan(0) || Section_1202_gain_.IsGreaterThan(0) || Collectibles_gain_.IsGreaterThan(0) || Section_897_capital_gain_.IsGreaterThan(0)),
                "Sum of Boxes 2b, 2c, 2d, and 2f cannot be greater than amount in Box 2a.", "capital_gain_distr_", "Urecap_Sec_1250_", "Section_1202_gain_", "Collectibles_gain_", "Section_897_capital_gain_");

            // A Box 7 amount needs a Box 8 country. An amount of zero also counts as present here,
            // because only emptiness is tested.
            ValidateTrue(!Foreign_tax_paid_.IsEmpty() && Foreign_country_USPossession_.IsEmpty(), "Box 8 is required when there is a value in Box 7.", "Foreign_tax_paid_", "Foreign_country_USPossession_");

            // On an uncorrected form, a Box 8 entry needs a Box 7 amount above zero. An empty Box
            // 7 or a Box 7 of 0 fires this rule.
            ValidateTrue((Foreign_tax_paid_.IsEmpty() || Foreign_tax_paid_.IsZero()) && !Foreign_country_USPossession_.IsEmpty() && CORRECTED_.IsTrue() == false, "A value greater than 0 is required in Box 7 when Box 8 is filled out.", "Foreign_tax_paid_", "Foreign_country_USPossession_");

            // On a corrected form, a Box 8 entry needs only a Box 7 value, and 0 is accepted. Only
            // an empty Box 7 fires this rule.
            ValidateTrue(Foreign_tax_paid_.IsEmpty() && !Foreign_country_USPossession_.IsEmpty() && CORRECTED_.IsTrue() == true, "A value is required in Box 7 when Box 8 is filled out. Zero is accepted.", "Foreign_tax_paid_", "Foreign_country_USPossession_");

            // Each state row is checked on its own. A Box 16 amount in row A or B needs both the
            // state code and the state number of that same row.
            ValidateTrue(!State_tax_withheld_A_.IsEmpty() && (StatePayers_state_a1_.IsEmpty() || StatePayers_state_no_A_.IsEmpty()), "You must enter values in Boxes 14 and 15 if Box 16 is filled out.", "State_tax_withheld_A_", "StatePayers_state_a1_", "StatePayers_state_no_A_");
            ValidateTrue(!State_tax_withheld_B_.IsEmpty() && (StatePayers_state_b1_.IsEmpty() || StatePayers_state_no_B_.IsEmpty()), "You must enter values in Boxes 14 and 15 if Box 16 is filled out.", "State_tax_withheld_B_", "StatePayers_state_b1_", "StatePayers_state_no_B_");
            // The Box 8 code must match one entry of this two-character list exactly. Unlike the
            // recipient country list, this list has no US entry and includes two numeric entries.
            ValidateTrue(!Foreign_country_USPossession_.IsEmpty() && !Foreign_country_USPossession_.IsMatch(@"^(AF|AX|AL|AG|AQ|AN|AO|AV|AY|AC|AR|AM|AA|AT|AS|AU|AJ|BF|BA|FQ|BG|BB|BO|BE|BH|BN|BD|BT|BL|BK|BC|BV|BR|IO|VI|BX|BU|UV|BM|BY|CB|CM|CA|CV|CJ|CT|CD|CI|CH|KT|IP|CK|CO|CN|CF|CG|CW|CR|CS|IV|HR|CU|UC|CY|EZ|DA|DX|DJ|DO|DR|TT|EC|EG|ES|EK|ER|EN|ET|FK|FO|FM|FJ|FI|FR|FP|FS|GB|GA|GG|GM|GH|GI|GR|GL|GJ|GQ|GT|GK|GV|PU|GY|HA|HM|VT|HO|HK|HQ|HU|IC|IN|ID|IR|IZ|EI|IS|IT|JM|JN|JA|DQ|JE|JQ|JO|KZ|KE|KQ|KR|KN|KS|KV|KU|KG|LA|LG|LE|LT|LI|LY|LS|LH|LU|MC|MK|MA|MI|MY|MV|ML|MT|IM|RM|MR|MP|MF|MX|MQ|MD|MN|MG|MJ|MH|MO|MZ|WA|NR|BQ|NP|NL|NC|NZ|NU|NG|NI|NE|NF|CQ|NO|MU|OC|PK|PS|LQ|PM|PP|PF|PA|PE|RP|PC|PL|PO|RQ|QA|RO|RS|RW|TB|RN|WS|SM|TP|SA|SG|RI|SE|SL|SN|NN|LO|SI|BP|SO|SF|SX|OD|SP|PG|CE|SH|SC|ST|SB|VC|SU|NS|SV|WZ|SW|SZ|SY|TW|TI|TZ|TH|TO|TL|TN|TD|TS|TU|TX|TK|TV|UG|UP|AE|UK|UY|UZ|NH|VE|VM|VQ|WQ|WF|WI|YM|ZA|ZI|11|22)$"), "Please enter a valid Foreign country or U.S. possession Code.", "Foreign_country_USPossession_");
            // IsValidState decides which two-letter state codes pass. An empty state code is
            // skipped here, and the Box 16 dependency rule above catches it instead.
            ValidateTrue(!StatePayers_state_a1_.IsEmpty() && !StatePayers_state_a1_.IsValidState(), "Please enter a valid State Code.", "StatePayers_state_a1_");
            ValidateTrue(!StatePayers_state_b1_.IsEmpty() && !StatePayers_state_b1_.IsValidState(), "Please enter a valid State Code.", "StatePayers_state_b1_");

            // The account number is always required on this form. The rules below check its
            // content.
            ValidateTrue(Account_number_.IsEmpty(), "Account number is required.", "Account_number_");

            // Non-digits are stripped from both sides before comparing. An account number
            // "12-3456789" therefore equals a recipient TIN "123456789" and is rejected.
            ValidateTrue(!Account_number_.IsEmpty() && !RECIPIENTS_TIN_.IsEmpty() && Regex.Replace(Account_number_, @"[^0-9]+", "", RegexOptions.Compiled).IsEqual(Regex.Replace(RECIPIENTS_TIN_, @"[^0-9]+", "", RegexOptions.Compiled)),
                "Account number cannot be the recipient's TIN.", "Account_number_");

            // This is the same digits-only comparison against the payer TIN, and the error is
            // reported only under Account_number_.
            ValidateTrue(!Account_number_.IsEmpty() && !PAYERS_TIN_.IsEmpty() && Regex.Replace(Account_number_, @"[^0-9]+", "", RegexOptions.Compiled).IsEqual(Regex.Replace(PAYERS_TIN_, @"[^0-9]+", "", RegexOptions.Compiled)),
                "Account number cannot be the payer's TIN.", "Account_number_");

            // Two checks share one message. The first rejects any character outside letters,
            // digits and - ' . , &. The second rejects a first character that is not a letter or
            // digit. For example, "AB#1" fails the first check and "-AB1" fails the second.
            ValidateTrue(!Account_number_.IsEmpty() && (Regex.IsMatch(Account_number_, @"[^A-Za-z0-9-'.,&]", RegexOptions.Compiled) || Regex.IsMatch(Account_number_[0].ToString(), @"[^A-Za-z0-9]", RegexOptions.Compiled)), "Only characters including A-Z, 0-9, hyphens ( - ), apostrophes ('), period (.), comma (,) and ampersand (&) can be used in Account Number. Must start with letter or number.", "Account_number_");

            // This applies when the recipient country matches "CA" and a state is present. The
            // state must then be one of the listed province and territory codes.
            ValidateTrue(RECIPIENTS_country_.IsMatch("CA") && !RECIPIENTS_state_.IsEmpty() && !RECIPIENTS_state_.IsMatch(@"^(AB|BC|MB|NB|NL|NS|NT|NU|ON|PE|QC|SK|YT)$"),
                "Please enter a valid Canadian Province or Territory code in Recipient Box 'State or province'.", "RECIPIENTS_state_");
            // Withholding is compared with 0.3 times the sum of Boxes 1a, 2a and 9, with empty
            // boxes counted as 0. For example, 1a = 1000 and 2a = 200 give a cap of 360, so a
            // withholding of 400 fires the rule and 360 does not.
            ValidateTrue(Federal_tax_withheld_.IsGreaterThan(.3M * ((Total_ordinary_dividends_.IsEmpty() ? 0 : Total_ordinary_dividends_.Value) + (capital_gain_distr_.IsEmpty() ? 0 : capital_gain_distr_.Value) + (Cash_liquidation_distributions_.IsEmpty() ? 0 : Cash_liquidation_distributions_.Value))), "Federal Income Tax Withheld Amount appears excessive in relation to income amount reported.", "Federal_tax_withheld_", "Total_ordinary_dividends_", "capital_gain_distr_", "Cash_liquidation_distributions_");
        }

        /// <summary>
        /// Checks the payer block through the generic interface and reports errors under the payer
        /// property names via PayerToField. The rules that follow the TIN depend on the two
        /// hyphenated TIN layouts.
        /// </summary>
        private void PayerValidation(IFireFormPayer payer)
        {
            // The TIN is required. Its layout also decides which of the name rules below apply.
            ValidateTrue(payer.TinNumber.IsEmpty(), "This field is required.", PayerToField("TinNumber"));

            // This class implements IFireFormPayerNames, so the TIN-dependent name rules run and
            // the single name-required rule is not reached.
            IFireFormPayerNames payerNames = this as IFireFormPayerNames;
            if (payerNames != null)
            {
                // A TIN such as 12-3456789 (two digits, hyphen, seven digits) makes the business
                // name required.
                ValidateTrue(payer.Name.IsEmpty() && (payer.TinNumber.IsMatch(@"^\d{2}-\d{7}$")), "Payer's business or entity name is required when TIN type is EIN.", PayerToField("Name"));
                // When the TIN matches neither layout, for example "123456789" with no hyphens, an
                // empty business name fails with the general message.
                ValidateTrue(payer.Name.IsEmpty() && !(payer.TinNumber.IsMatch(@"^\d{2}-\d{7}$") || payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")), "Payer's business or entity name is required.", PayerToField("Name"));
                // The 123-45-6789 layout makes the payer's first and last names required, each
                // under its own field.
                ValidateTrue(payerNames.FirstName.IsEmpty() && (payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")), "Payer's first name is required if TIN type is SSN.", PayerToField("FirstName"));
                ValidateTrue(payerNames.LastName.IsEmpty() && (payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")), "Payer’s last name is required if TIN type is SSN.", PayerToField("LastName"));
            }
            else
            {
                ValidateTrue(payer.Name.IsEmpty(), "Payer's name is required.", PayerToField("Name"));
            }

            // The allowed characters are letters, digits, comma, period, ampersand, apostrophe,
            // hyphen and space. For example, "O'Neil & Co." passes and "Smith/Jones" fails.
            ValidateTrue(!payer.Name.IsEmpty() && !payer.Name.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Payer name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", PayerToField("Name"));
            ValidateTrue(payer.StreetAddress.IsEmpty(), "This field is required.", PayerToField("StreetAddress"));
            // An address made only of zeros after trimming, such as "000", is rejected.
            ValidateTrue(!payer.StreetAddress.IsEmpty() && payer.StreetAddress.Trim().IsMatch(@"^[0]+$"), "Please enter a valid Address.", PayerToField("StreetAddress"));
            ValidateTrue(payer.Country.IsEmpty(), "This field is required.", PayerToField("Country"));
            // The payer country must be exactly US. The setter's upper-casing lets "us" through.
            ValidateTrue(!payer.Country.IsEmpty() && !payer.Country.IsMatch(@"^(US)$"), "Only US is accepted for Payer country.", PayerToField("Country"));
            ValidateTrue(payer.State.IsEmpty(), "This field is required.", PayerToField("State"));
            // A non-empty payer state must be one of these upper-case US state, territory and
            // military codes.
            ValidateTrue(!payer.State.IsEmpty() && !payer.State.IsMatch(@"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$"), "Please enter a valid state code.", PayerToField("State"));
            ValidateTrue(payer.City.IsEmpty(), "This field is required.", PayerToField("City"));
            // The city is trimmed before matching. Surrounding spaces never cause a failure, but
            // inner characters such as '/' do.
            ValidateTrue(!payer.City.IsEmpty() && !payer.City.Trim().IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Please enter a valid City.", PayerToField("City"));
            ValidateTrue(payer.PostalCode.IsEmpty(), "This field is required.", PayerToField("PostalCode"));
            // 1042-S does not validate payer zip code
            if (!(this is I_1042_S))
            {
                // Accepted ZIP formats are "12345", "123456789" and "12345-6789". For example,
                // "1234" or "12345 6789" fails.
                ValidateTrue(!payer.PostalCode.IsEmpty() && !payer.PostalCode.IsMatch(@"^(\d{5})$|^(\d{9})$|^(\d{5})-(\d{4})$"), "Please enter a valid ZIP code.", PayerToField("PostalCode"));
            }
            // The strict pattern applies only when the payer country is empty, US or CA. It
            // accepts forms such as "(212) 555-0100" and "212-555-0100". It rejects repeated-digit
            // numbers such as 555-555-5555, the sequences 123-456-7890 and 987-654-3210, and an
            // area code or exchange of 000.
            ValidateTrue(!payer.PhoneNumber.IsEmpty() && (payer.Country.IsEmpty() || payer.Country.IsEqual("US") || payer.Country.IsEqual("CA")) && !payer.PhoneNumber.IsMatch(@"^(?!\(?111\)?-? *(111)-? *-?(1111))(?!\(?222\)?-? *(222)-? *-?(2222))(?!\(?333\)?-? *(333)-? *-?(3333))(?!\(?444\)?-? *(444)-? *-?(4444))(?!\(?555\)?-? *(555)-? *-?(5555))(?!\(?666\)?-? *(666)-? *-?(6666))(?!\(?777\)?-? *(777)-? *-?(7777))(?!\(?888\)?-? *(888)-? *-?(8888))(?!\(?999\)?-? *(999)-? *-?(9999))(?!\(?987\)?-? *(654)-? *-?(3210))(?!\(?123\)?-? *(456)-? *-?(7890))(?!\(?000\)?)\(?\d{3}\)?-? *(?!000)\d{3}-? *-?\d{4}$"), "Please enter a valid phone number.", PayerToField("PhoneNumber"));

            ValidateTrue(!payer.Email.IsEmpty() && !payer.Email.IsMatch(@"^(([A-Za-z0-9~!#$%^&*_+{}|?’=/`](\.|-|\+){0,1})+[A-Za-z0-9~!#$%^&*_+{}|?’=/`]|[A-Za-z0-9])\@([A-Za-z0-9])+((-){0,1}[A-Za-z0-9]+)+((\.){1}[A-Za-z0-9]+)+$"), "Please enter a valid email.", PayerToField("Email"));

            // This class implements I_1099_DIV, so this branch applies and an empty payer phone
            // fails with the "Payer Telephone no." message. The branches below apply only where
            // the form also implements the interfaces they test, and each adds the same check with
            // a different role name.
            if (this is I_1099_MISC || this is I_1099_NEC || this is I_1099_B || this is I_1099_DIV || this is I_1099_INT || this is I_1099_R || this is I_1099_G)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Payer Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is IW_2 || this is IW_2C || this is I_1094_C || this is I_1095_C)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Employer Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is I_1098_T || this is I_1099_S || this is I_1099_K)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Filer Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is I_1095_B || this is I_5498_QA)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Issuer Telephone no.", PayerToField("PhoneNumber"));
            }

            // This is the same required-phone rule, worded for the trustee or issuer role.
            if (this is I_5498)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Trustee or Issuer Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is I_5498_SA || this is I_941)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Trustee Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is I_1098)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Lender Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is I_1099_C)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Creditor Telephone no.", PayerToField("PhoneNumber"));
            }

            if (this is I_1042_S)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Witholding Agent Telephone no.", PayerToField("PhoneNumber"));
            }


            // This is the same required-phone rule, worded for the employer role.
            if (this is I_940)
            {
                ValidateTrue(payer.PhoneNumber.IsEmpty(), "Please enter a valid Employer Telephone no.", PayerToField("PhoneNumber"));
            }
        }

        /// <summary>
        /// Checks the recipient block through the generic interface and reports errors under the
        /// recipient property names via RecipientToField. The business-name branch runs for this
        /// class because it implements IFireFormRecipientBusinessName.
        /// </summary>
        private void RecipientValidation(IFireFormRecipient recipient)
        {
            // 1095-B forms do not capture TIN
            if (!(this is I_1095_B))
            {
                // The recipient TIN is required whenever the form is not a 1095-B.
                ValidateTrue(recipient.TinNumber.IsEmpty(), "This field is required.", RecipientToField("TinNumber"));
            }

            // The first name is checked for allowed characters before the required-field rules. An
            // invalid name and a missing name are therefore reported separately.
            ValidateTrue(!recipient.FirstName.IsEmpty() && !recipient.FirstName.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Recipient first name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField("FirstName"));

            // The pattern match binds recipientBusinessName only when the interface is present.
            // Inside this branch, which fields are required depends on the TIN layout.
            if (this is IFireFormRecipientBusinessName recipientBusinessName)
            {
                ValidateTrue(recipientBusinessName.BusinessName.IsEmpty() && (recipient.TinNumber.IsMatch(@"^\d{2}-\d{7}$")), "Recipient's business or entity name is required when TIN type is EIN.", RecipientToField("BusinessName"));
                ValidateTrue(recipient.FirstName.IsEmpty() && (recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")), "Recipient's first name is required if TIN type is SSN.", RecipientToField("FirstName"));
                ValidateTrue(recipient.LastName.IsEmpty() && (recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")), "Recipient's last name is required if TIN type is SSN.", RecipientToField("LastName"));
                // When the TIN matches neither layout, the recipient needs either both names or a
                // business name. For example, a first name alone with no business name fails, and
                // the message is recorded under all three fields.
                ValidateTrue(recipientBusinessName.BusinessName.IsEmpty() && (recipient.FirstName.IsEmpty() || recipient.LastName.IsEmpty()) && !recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$") && !recipient.TinNumber.IsMatch(@"^\d{2}-\d{7}$"),
                    "You must enter either both first and last name or business or entity name.", RecipientToField("FirstName"), RecipientToField("LastName"), RecipientToField("BusinessName"));

            }
            else
            {
                // Without business-name support, only the last name is required.
                ValidateTrue(recipient.LastName.IsEmpty(), "Recipient's last name is required.", RecipientToField("LastName"));
            }

            ValidateTrue(!recipient.LastName.IsEmpty() && !recipient.LastName.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Recipient last name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField("LastName"));
            // Letters only. With the one-character cap, "J" passes and "." fails.
            ValidateTrue(!recipient.MiddleName.IsEmpty() && !recipient.MiddleName.IsMatch(@"^[a-zA-Z]*$|^$"), "Recipient's Middle Initial may only contain 1 alpha character.", RecipientToField("MiddleName"));
            ValidateTrue(!recipient.Suffix.IsEmpty() && !recipient.Suffix.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Recipient suffix may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField("Suffix"));
            ValidateTrue(recipient.StreetAddress1.IsEmpty(), "This field is required.", RecipientToField("StreetAddress1"));
            ValidateTrue(!recipient.StreetAddress1.IsEmpty() && recipient.StreetAddress1.Trim().IsMatch(@"^[0]+$"), "Please enter a valid Address.", RecipientToField("StreetAddress1"));
            ValidateTrue(recipient.Country.IsEmpty(), "This field is required.", RecipientToField("Country"));
            // The recipient country must exactly match one entry in this two-character list. This
            // list includes US.
            ValidateTrue(!recipient.Country.IsEmpty() && !recipient.Country.IsMatch(@"^(AF|AX|AL|AG|AQ|AN|AO|AV|AY|AC|AR|AM|AA|AT|AS|AU|AJ|BF|BA|FQ|BG|BB|BO|BE|BH|BN|BD|BT|BL|BK|BC|BV|BR|IO|VI|BX|BU|UV|BM|BY|CB|CM|CA|CV|CJ|CT|CD|CI|CH|KT|IP|CK|CO|CN|CF|CG|CW|CR|CS|IV|HR|CU|UC|CY|EZ|DA|DX|DJ|DO|DR|TT|EC|EG|ES|EK|ER|EN|ET|FK|FO|FM|FJ|FI|FR|FP|FS|GB|GA|GG|GM|GH|GI|GR|GL|GJ|GQ|GT|GK|GV|PU|GY|HA|HM|VT|HO|HK|HQ|HU|IC|IN|ID|IR|IZ|EI|IS|IT|JM|JN|JA|DQ|JE|JQ|JO|KZ|KE|KQ|KR|KN|KS|KV|KU|KG|LA|LG|LE|LT|LI|LY|LS|LH|LU|MC|MK|MA|MI|MY|MV|ML|MT|IM|RM|MR|MP|MF|MX|MQ|MD|MN|MG|MJ|MH|MO|MZ|WA|NR|BQ|NP|NL|NC|NZ|NU|NG|NI|NE|NF|CQ|NO|MU|OC|PK|PS|LQ|PM|PP|PF|PA|PE|RP|PC|PL|PO|RQ|QA|RO|RS|RW|TB|RN|WS|SM|TP|SA|SG|RI|SE|SL|SN|NN|LO|SI|BP|SO|SF|SX|SP|PG|CE|SH|SC|ST|SB|VC|SU|NS|SV|WZ|SW|SZ|SY|TW|TI|TZ|TH|TO|TL|TN|TD|TS|TU|TX|TK|TV|UG|UP|AE|UK|US|UY|UZ|NH|VE|VM|VQ|WQ|WF|WI|YM|ZA|ZI|OD)$"), "Please enter a valid country code.", RecipientToField("Country"));
            ValidateTrue(recipient.State.IsEmpty(), "This field is required.", RecipientToField("State"));
            // The state is compared against the US list only when the country is US. For other
            // countries, any non-empty state passes here, apart from the Canadian province rule in
            // FormValidation.
            ValidateTrue(!recipient.Country.IsEmpty() && recipient.Country.IsEqual("US") && !recipient.State.IsEmpty() && !recipient.State.IsMatch(@"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$"), "Please enter a valid state code.", RecipientToField("State"));
            ValidateTrue(recipient.City.IsEmpty(), "This field is required.", RecipientToField("City"));
            ValidateTrue(!recipient.City.IsEmpty() && !recipient.City.Trim().IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"), "Please enter a valid City.", RecipientToField("City"));
            ValidateTrue(recipient.PostalCode.IsEmpty(), "This field is required.", RecipientToField("PostalCode"));

            // 1042-S does not validate recipient zip code
            if (!(this is I_1042_S))
            {
                // ZIP format is enforced only for US recipients. Other countries accept any
                // non-empty postal code.
                ValidateTrue(!recipient.Country.IsEmpty() && recipient.Country.IsEqual("US") && !recipient.PostalCode.IsEmpty() && !recipient.PostalCode.IsMatch(@"^(\d{5})$|^(\d{9})$|^(\d{5})-(\d{4})$"), "Please enter a valid ZIP code.", RecipientToField("PostalCode"));
            }

            // For an empty, US or CA country, the recipient phone uses the same strict pattern as
            // the payer phone.
            ValidateTrue(!recipient.PhoneNumber.IsEmpty() && (recipient.Country.IsEmpty() || recipient.Country.IsEqual("US") || recipient.Country.IsEqual("CA")) && !recipient.PhoneNumber.IsMatch(@"^(?!\(?111\)?-? *(111)-? *-?(1111))(?!\(?222\)?-? *(222)-? *-?(2222))(?!\(?333\)?-? *(333)-? *-?(3333))(?!\(?444\)?-? *(444)-? *-?(4444))(?!\(?555\)?-? *(555)-? *-?(5555))(?!\(?666\)?-? *(666)-? *-?(6666))(?!\(?777\)?-? *(777)-? *-?(7777))(?!\(?888\)?-? *(888)-? *-?(8888))(?!\(?999\)?-? *(999)-? *-?(9999))(?!\(?987\)?-? *(654)-? *-?(3210))(?!\(?123\)?-? *(456)-? *-?(7890))(?!\(?000\)?)\(?\d{3}\)?-? *(?!000)\d{3}-? *-?\d{4}$"), "Please enter a valid phone number.", RecipientToField("PhoneNumber"));
            // For any other country, the phone may be an optional '+' followed by up to 19 digits,
            // spaces, parentheses or hyphens, or up to 20 of those characters without a '+'. For
            // example, "+44 20 7946 0000" passes.
            ValidateTrue(!recipient.PhoneNumber.IsEmpty() && ((recipient.Country.IsEmpty() || (!recipient.Country.IsEqual("US") && !recipient.Country.IsEqual("CA"))) && !recipient.PhoneNumber.IsMatch(@"^([+][\d\s\(\)-]{1,19}|[\d\s\(\)-]{1,20})$")), "Please enter a valid phone number.", RecipientToField("PhoneNumber"));
            // This uses the same email pattern as the payer check. An empty email is never an
            // error.
            ValidateTrue(!recipient.Email.IsEmpty() && !recipient.Email.IsMatch(@"^(([A-Za-z0-9~!#$%^&*_+{}|?’=/`](\.|-|\+){0,1})+[A-Za-z0-9~!#$%^&*_+{}|?’=/`]|[A-Za-z0-9])\@([A-Za-z0-9])+((-){0,1}[A-Za-z0-9]+)+((\.){1}[A-Za-z0-9]+)+$"), "Please enter a valid email.", RecipientToField("Email"));
        }

        /// <summary>
        /// When the condition is true, adds one failing ValidatorResult per listed field, all
        /// sharing the message. With no field names, nothing is recorded even when the condition
        /// holds.
        /// </summary>
        private void ValidateTrue(bool trueExpression, string message, params string[] fields)
        {
            if (trueExpression)
            {
                foreach (var item in fields)
                    _formErrors.Add(new ValidatorResult(false, message, item));
            }
        }

        /// <summary>
        /// Works like ValidateTrue with the condition reversed: errors are recorded when the
        /// expression is false.
        /// </summary>
        private void ValidateFalse(bool falseExpression, string message, params string[] fields)
        {
            if (!falseExpression)
            {
                foreach (var item in fields)
                    _formErrors.Add(new ValidatorResult(false, message, item));
            }
        }

        /// <summary>
        /// Emits every stored and computed value as a typed FieldData item named after its property
        /// plus '#'. The values come through the getters, so they are already truncated and
        /// upper-cased, and nulls are passed on as is.
        /// </summary>
        public List<FieldData> ToFieldData()
        {
            List<FieldData> value = new List<FieldData>();

            /*
             * Add each field type to matching new object list
             * 
             * Field Types:
             * 
             * FieldDataString
             * FieldDataBool
             * FieldDataDateTime
             * FieldDataDecimal
             * FieldDataInt
             */

            value.Add(new FieldDataString { Name = "PAYERS_TIN_#", Value = PAYERS_TIN_ });
            value.Add(new FieldDataString { Name = "PAYERS_firstname_#", Value = PAYERS_firstname_ });
            value.Add(new FieldDataString { Name = "PAYERS_lastname_#", Value = PAYERS_lastname_ });
            value.Add(new FieldDataString { Name = "PAYERS_name_1_#", Value = PAYERS_name_1_ });
            value.Add(new FieldDataString { Name = "PAYERS_street_address_1_#", Value = PAYERS_street_address_1_ });
            value.Add(new FieldDataString { Name = "PAYERS_street_address_2_#", Value = PAYERS_street_address_2_ });
            value.Add(new FieldDataString { Name = "PAYERS_city_#", Value = PAYERS_city_ });
            value.Add(new FieldDataString { Name = "PAYERS_state_#", Value = PAYERS_state_ });
            value.Add(new FieldDataString { Name = "PAYERS_postal_code_#", Value = PAYERS_postal_code_ });
            value.Add(new FieldDataString { Name = "PAYERS_country_#", Value = PAYERS_country_ });
            value.Add(new FieldDataString { Name = "PAYERS_telephone_no_#", Value = PAYERS_telephone_no_ });
            value.Add(new FieldDataString { Name = "Payer_email_#", Value = Payer_email_ });
            value.Add(new FieldDataString { Name = "PAYERS_contact_name_#", Value = PAYERS_contact_name_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_TIN_#", Value = RECIPIENTS_TIN_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_name_1_#", Value = RECIPIENTS_name_1_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_middle_#", Value = RECIPIENTS_middle_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_name_2_#", Value = RECIPIENTS_name_2_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_suffix_#", Value = RECIPIENTS_suffix_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_businessname_#", Value = RECIPIENTS_businessname_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_street_address_1_#", Value = RECIPIENTS_street_address_1_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_street_address_2_#", Value = RECIPIENTS_street_address_2_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_city_#", Value = RECIPIENTS_city_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_state_#", Value = RECIPIENTS_state_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_country_#", Value = RECIPIENTS_country_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_postal_code_#", Value = RECIPIENTS_postal_code_ });
            value.Add(new FieldDataString { Name = "Recipient_phone_#", Value = Recipient_phone_ });
            value.Add(new FieldDataString { Name = "Recipient_email_#", Value = Recipient_email_ });
            value.Add(new FieldDataDecimal { Name = "Total_ordinary_dividends_#", Value = Total_ordinary_dividends_ });
            value.Add(new FieldDataDecimal { Name = "Qualified_dividends_#", Value = Qualified_dividends_ });
            value.Add(new FieldDataDecimal { Name = "capital_gain_distr_#", Value = capital_gain_distr_ });
            value.Add(new FieldDataDecimal { Name = "Urecap_Sec_1250_#", Value = Urecap_Sec_1250_ });
            value.Add(new FieldDataDecimal { Name = "Section_1202_gain_#", Value = Section_1202_gain_ });
            value.Add(new FieldDataDecimal { Name = "Collectibles_gain_#", Value = Collectibles_gain_ });
            value.Add(new FieldDataDecimal { Name = "Section_897_ordinary_dividends_#", Value = Section_897_ordinary_dividends_ });
            value.Add(new FieldDataDecimal { Name = "Section_897_capital_gain_#", Value = Section_897_capital_gain_ });
            value.Add(new FieldDataDecimal { Name = "Nondividend_distributions_#", Value = Nondividend_distributions_ });
            value.Add(new FieldDataDecimal { Name = "Federal_tax_withheld_#", Value = Federal_tax_withheld_ });
            value.Add(new FieldDataDecimal { Name = "Section_199A_dividends_#", Value = Section_199A_dividends_ });
            value.Add(new FieldDataDecimal { Name = "Investment_expenses_#", Value = Investment_expenses_ });
            value.Add(new FieldDataDecimal { Name = "Foreign_tax_paid_#", Value = Foreign_tax_paid_ });
            value.Add(new FieldDataString { Name = "Foreign_country_USPossession_#", Value = Foreign_country_USPossession_ });
            value.Add(new FieldDataDecimal { Name = "Cash_liquidation_distributions_#", Value = Cash_liquidation_distributions_ });
            value.Add(new FieldDataDecimal { Name = "Noncash_liquidation_distributions_#", Value = Noncash_liquidation_distributions_ });
            value.Add(new FieldDataBool { Name = "FATCA_filiing_requirement_#", Value = FATCA_filiing_requirement_ });
            value.Add(new FieldDataDecimal { Name = "Exempt_Interest_dividends_#", Value = Exempt_Interest_dividends_ });
            value.Add(new FieldDataDecimal { Name = "bond_Interest_dividends_#", Value = bond_Interest_dividends_ });
            value.Add(new FieldDataString { Name = "StatePayers_state_a1_#", Value = StatePayers_state_a1_ });
            value.Add(new FieldDataString { Name = "StatePayers_state_no_A_#", Value = StatePayers_state_no_A_ });
            value.Add(new FieldDataDecimal { Name = "State_tax_withheld_A_#", Value = State_tax_withheld_A_ });
            value.Add(new FieldDataString { Name = "StatePayers_state_b1_#", Value = StatePayers_state_b1_ });
            value.Add(new FieldDataString { Name = "StatePayers_state_no_B_#", Value = StatePayers_state_no_B_ });
            value.Add(new FieldDataDecimal { Name = "State_tax_withheld_B_#", Value = State_tax_withheld_B_ });
            value.Add(new FieldDataString { Name = "Account_number_#", Value = Account_number_ });
            // The name drops the property's leading underscore to give "2nd_TIN_not_#", the same
            // result StripLeadingUnderscore produces for "_2nd_TIN_not_".
            value.Add(new FieldDataBool { Name = "2nd_TIN_not_#", Value = _2nd_TIN_not_ });
            value.Add(new FieldDataBool { Name = "CORRECTED_#", Value = CORRECTED_ });
            value.Add(new FieldDataBool { Name = "VOID_#", Value = VOID_ });
            value.Add(new FieldDataString { Name = "Calendar_year_#", Value = Calendar_year_ });
            // The four computed lines are added last. They are built at this moment from the
            // current name and address values.
            value.Add(new FieldDataString { Name = "PAYERS_combined_name_#", Value = PAYERS_combined_name_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_combined_name_#", Value = RECIPIENTS_combined_name_ });
            value.Add(new FieldDataString { Name = "RECIPIENTS_city_state_country_zip_#", Value = RECIPIENTS_city_state_country_zip_ });
            value.Add(new FieldDataString { Name = "PAYERS_city_state_country_zip_#", Value = PAYERS_city_state_country_zip_ });

            // The list is new on each call, so a caller can change it without affecting the form.
            return value;
        }

        /// <summary>
        /// Strips a leading underscore that is followed by a digit.
        /// </summary>
        private string StripLeadingUnderscore(string value)
        {
            // Strings shorter than two characters are returned unchanged. A null argument throws
            // on the Length read.
            if (value.Length < 2)
                return value;

            // Only an underscore followed by a digit is removed, so "_2nd_TIN_not_" becomes
            // "2nd_TIN_not_" while "_abc" stays as it is.
            if (value[0] == '_' && char.IsDigit(value[1]))
            {
                return value.Substring(1);
            }

            return value;
        }
    }
}
