namespace FireFormValidations
{
    /// <summary>
    /// The outcome of one rule for one field.
    /// </summary>
    public class ValidatorResult
    {
        public ValidatorResult(bool isValid, string message, string field)
        {
            IsValid = isValid;
            Message = message;
            Field = field;
        }

        public bool IsValid { get; }
        public string Message { get; }
        public string Field { get; }
    }

    /// <summary>
    /// The outcome of validating one form. Message carries the payload that names each failing
    /// field with its messages.
    /// </summary>
    public class ValidationResult
    {
        public ValidationResult(long id, bool isValid, string message)
        {
            Id = id;
            IsValid = isValid;
            Message = message;
        }

        public long Id { get; }
        public bool IsValid { get; }
        public string Message { get; }
    }
}
