namespace LanviLor
{
    /// <summary>
    /// Joins a person's name parts with single spaces, leaving empty parts out.
    /// </summary>
    public class FullNameFormatter
    {
        public string First { get; set; }
        public string Middle { get; set; }
        public string Last { get; set; }
        public string Suffix { get; set; }

        public string Format()
        {
            return CityStateZipCountryFormatter.Join(" ", First, Middle, Last, Suffix);
        }
    }

    /// <summary>
    /// The payer's first and last name, joined the same way.
    /// </summary>
    public class PayerFullNameFormatter : FullNameFormatter
    {
    }
}
