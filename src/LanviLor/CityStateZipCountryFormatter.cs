namespace LanviLor
{
    using System.Linq;

    /// <summary>
    /// One address line: "City, ST ZIP", with the country added when it is not US. Empty parts are
    /// left out.
    /// </summary>
    public class CityStateZipCountryFormatter
    {
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        public string Format()
        {
            var country = Country == "US" ? null : Country;
            var stateZipCountry = Join(" ", State, Zip, country);
            return Join(", ", City, stateZipCountry);
        }

        /// <summary>
        /// The non-empty parts, trimmed, joined by the separator.
        /// </summary>
        internal static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(q => !string.IsNullOrWhiteSpace(q)).Select(q => q.Trim()));
        }
    }
}
