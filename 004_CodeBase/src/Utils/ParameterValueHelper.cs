namespace CodeBase.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Helper methods to build and parse array parameter values.
    /// </summary>
    public static class ParameterValueHelper
    {
        /// <summary>
        /// Text that starts an array value.
        /// </summary>
        public const string ArrayStartText = "[";

        /// <summary>
        /// Text that ends an array value.
        /// </summary>
        public const string ArrayEndText = "]";

        /// <summary>
        /// Text of an empty string value.
        /// </summary>
        public const string EmptyValueText = "''";

        /// <summary>
        /// Text that separates the values of an array.
        /// </summary>
        public const string SeparatorValueText = ",";

        /// <summary>
        /// Appends the given number of empty values to an array value.
        /// </summary>
        /// <param name="text">The array text to extend, an empty text starts a new array.</param>
        /// <param name="emptyValueSize">The number of empty values.</param>
        /// <returns>The array value.</returns>
        public static string CreateParameterArrayValue(string text, int emptyValueSize)
        {
            // A non-empty text is appended to as is, so the caller must supply the opening bracket
            // and any trailing separator.
            text = string.IsNullOrEmpty(text) ? ArrayStartText : text;

            // Zero or a negative size adds nothing. With an empty text the result is then just
            // "[", with no closing bracket.
            for (int index = 0; index < emptyValueSize; index++)
            {
                text += EmptyValueText;
                // The closing bracket follows only the last element. For example a size of 2 gives
                // "['','']".
                text += index + 1 != emptyValueSize ? SeparatorValueText : ArrayEndText;
            }

            return text;
        }

        /// <summary>
        /// Creates an array value from a list of values.
        /// </summary>
        /// <param name="valueList">The values.</param>
        /// <param name="customArraySize">The size of the array, used when no values are given.</param>
        /// <returns>The array value.</returns>
        public static string CreateCustomArrayParameterValue(List<string> valueList, int customArraySize)
        {
            if (valueList == null || !valueList.Any())
            {
                return CreateParameterArrayValue(string.Empty, customArraySize);
            }

            var builder = new StringBuilder(ArrayStartText);

            for (int index = 0; index < valueList.Count; index++)
            {
                // Values are quoted verbatim, so a quote or comma inside a value is not escaped
                // and will split differently when the text is parsed back.
                builder.Append("'" + valueList[index] + "'");

                if (index < valueList.Count - 1)
                {
                    builder.Append(", ");
                }
            }

            builder.Append(ArrayEndText);
            return builder.ToString();
        }

        /// <summary>
        /// Splits an array value into its values.
        /// </summary>
        /// <param name="value">The array value.</param>
        /// <returns>The values.</returns>
        public static List<string> GetParameterValueList(string value)
        {
            // All quotes are dropped, so empty elements vanish. "['','']" gives an empty list, not
            // two empty strings.
            return value.Replace("'", string.Empty)
                .Trim('[', ' ', ']')
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => item.TrimStart(' '))
                .ToList();
        }
    }
}
