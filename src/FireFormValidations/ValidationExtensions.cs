namespace FireFormValidations
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The checks that the form rules are written with. An empty amount counts as zero in the
    /// sums and comparisons, and a null text matches a pattern as an empty one.
    /// </summary>
    public static class ValidationExtensions
    {
        private const string StateCodes = @"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$";

        /// <summary>
        /// Null, empty or only white space.
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsEmpty(this decimal? value)
        {
            return !value.HasValue;
        }

        public static bool IsMatch(this string value, string pattern)
        {
            return Regex.IsMatch(value ?? string.Empty, pattern);
        }

        /// <summary>
        /// Matches the amount as written with a period and every digit it holds, so 1.234 keeps
        /// its three decimals.
        /// </summary>
        public static bool IsMatch(this decimal? value, string pattern)
        {
            return value.HasValue && Regex.IsMatch(value.Value.ToString(CultureInfo.InvariantCulture), pattern);
        }

        /// <summary>
        /// True for zero and for an empty amount.
        /// </summary>
        public static bool IsZero(this decimal? value)
        {
            return (value ?? 0) == 0;
        }

        /// <summary>
        /// True when the amount is below the sum of the others.
        /// </summary>
        public static bool IsLessThan(this decimal? value, params decimal?[] others)
        {
            return (value ?? 0) < others.Sum(q => q ?? 0);
        }

        /// <summary>
        /// True when the amount holds a value above the limit.
        /// </summary>
        public static bool IsGreaterThan(this decimal? value, decimal limit)
        {
            return value.HasValue && value.Value > limit;
        }

        public static bool IsTrue(this bool? value)
        {
            return value == true;
        }

        public static bool IsEqual(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.Ordinal);
        }

        /// <summary>
        /// A US state, DC, territory or military code.
        /// </summary>
        public static bool IsValidState(this string value)
        {
            return value.IsMatch(StateCodes);
        }

        /// <summary>
        /// The first maxLength characters.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
