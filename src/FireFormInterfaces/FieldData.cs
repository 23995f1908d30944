namespace FireFormInterfaces
{
    /// <summary>
    /// One named value of a form, as the print layouts fill it into a template field.
    /// </summary>
    public abstract class FieldData
    {
        public string Name { get; set; }

        /// <summary>
        /// A copy whose name can be changed without touching this one.
        /// </summary>
        public FieldData Clone()
        {
            return (FieldData)MemberwiseClone();
        }
    }

    public class FieldDataString : FieldData
    {
        public string Value { get; set; }
    }

    public class FieldDataDecimal : FieldData
    {
        public decimal? Value { get; set; }
    }

    public class FieldDataBool : FieldData
    {
        public bool? Value { get; set; }
    }
}
