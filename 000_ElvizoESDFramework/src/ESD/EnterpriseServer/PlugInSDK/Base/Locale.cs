using System;

namespace Elvizo.ESD.EnterpriseServer.PlugInSDK.Base
{
    /// <summary>
    /// A locale of the server's type conversion: a language, optionally a country and a variant,
    /// written "language_COUNTRY_variant" (e.g. "en_US").
    /// </summary>
    [Serializable]
    public class Locale : IEquatable<Locale>
    {
        /// <summary>
        /// Creates an empty locale (for serialization).
        /// </summary>
        public Locale()
        {
        }

        /// <summary>
        /// Creates the locale of a language and a country.
        /// </summary>
        /// <param name="language">Lower-case language code, e.g. "en".</param>
        /// <param name="country">Upper-case country code, e.g. "US"; may be empty.</param>
        public Locale(string language, string country)
        {
            Language = language;
            Country = country;
        }

        /// <summary>
        /// Gets or sets the language code, e.g. "en".
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the country code, e.g. "US".
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the variant, usually empty.
        /// </summary>
        public string Variant { get; set; }

        /// <summary>
        /// Returns the locale as "language_COUNTRY_variant", leaving out empty trailing parts.
        /// </summary>
        public override string ToString()
        {
            string text = Language ?? string.Empty;
            if (!string.IsNullOrEmpty(Country) || !string.IsNullOrEmpty(Variant))
            {
                text += "_" + Country;
            }
            if (!string.IsNullOrEmpty(Variant))
            {
                text += "_" + Variant;
            }
            return text;
        }

        /// <inheritdoc />
        public bool Equals(Locale other)
        {
            return other != null && ToString() == other.ToString();
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return Equals(obj as Locale);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
