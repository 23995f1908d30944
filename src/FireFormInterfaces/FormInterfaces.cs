namespace FireFormInterfaces
{
    using FireFormValidations;

    /// <summary>
    /// An object with a caller-supplied key.
    /// </summary>
    public interface IId
    {
        long Id { get; set; }
    }

    /// <summary>
    /// A form that checks its own values.
    /// </summary>
    public interface IFormValidation
    {
        ValidationResult Validate();
    }

    /// <summary>
    /// The payer block shared by the information returns.
    /// </summary>
    public interface IFireFormPayer
    {
        string TinNumber { get; set; }
        string Name { get; set; }
        string StreetAddress { get; set; }
        string StreetAddress2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string PostalCode { get; set; }
        string Country { get; set; }
        string PhoneNumber { get; set; }
        string Email { get; set; }
    }

    /// <summary>
    /// The payer's contact person.
    /// </summary>
    public interface IFireFormPayerContact
    {
        string Contact { get; set; }
    }

    /// <summary>
    /// The payer's first and last name, used when the payer TIN is an SSN.
    /// </summary>
    public interface IFireFormPayerNames
    {
        string FirstName { get; set; }
        string LastName { get; set; }
    }

    /// <summary>
    /// The recipient block shared by the information returns.
    /// </summary>
    public interface IFireFormRecipient
    {
        string TinNumber { get; set; }
        string FirstName { get; set; }
        string MiddleName { get; set; }
        string LastName { get; set; }
        string Suffix { get; set; }
        string StreetAddress1 { get; set; }
        string StreetAddress2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string Country { get; set; }
        string PostalCode { get; set; }
        string PhoneNumber { get; set; }
        string Email { get; set; }
    }

    /// <summary>
    /// A recipient that can be a business.
    /// </summary>
    public interface IFireFormRecipientBusinessName
    {
        string BusinessName { get; set; }
    }
}
