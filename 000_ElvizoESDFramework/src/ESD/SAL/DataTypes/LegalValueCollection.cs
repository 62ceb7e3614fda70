using System;
using System.Collections.Generic;
using System.Text;

namespace Elvizo.ESD.SAL.DataTypes
{
    /// <summary>
    /// The values an option may take.
    /// </summary>
    [Serializable]
    public class LegalValueCollection : List<LegalValue>
    {
        /// <summary>
        /// Creates an empty collection.
        /// </summary>
        public LegalValueCollection()
        {
        }

        /// <summary>
        /// Whether the value is among the legal values.
        /// </summary>
        public bool ContainsValue(string value)
        {
            return Exists(legalValue => legalValue.value == value);
        }

        /// <summary>
        /// The values as one line of text, "value = label" entries separated by "; ".
        /// </summary>
        public string ToDisplay()
        {
            StringBuilder text = new StringBuilder();
            foreach (LegalValue legalValue in this)
            {
                if (text.Length > 0)
                {
                    text.Append("; ");
                }
                text.Append(legalValue.value);
                if (!string.IsNullOrEmpty(legalValue.label))
                {
                    text.Append(" = ").Append(legalValue.label);
                }
            }
            return text.ToString();
        }
    }
}
