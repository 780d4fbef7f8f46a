/*
 * Converts a sequence of strings to and from the bracketed, quoted list text the device editor
 * stores, such as ['a', 'b']. The three-argument FormatValue and SetValue build the same text,
 * capped at the array size that CommonCode.GetArraySize takes from the element's base type.
 * SetValue then writes that text to the editor. GetValue takes off the brackets and outer quotes
 * and splits the rest on "', '". The one-argument FormatValue always returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CodeBase;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.DefaultAccessProviders
{
    class DefaultCollectionStringAccessProvider : IValueAccessProvider
    {
        public string FormatValue(object value)
        {
            return string.Empty;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // A null value, or one that is not a string sequence, gives an empty string.
            IEnumerable<string> arrayString = value as IEnumerable<string>;
            if (arrayString == null)
            {
                return string.Empty;
            }
            var size = arrayString.Count();
            StringBuilder sb = new StringBuilder();
            var typeCount = CommonCode.GetArraySize(deviceEditor.GetDataElementBaseType(paramRef));
            // Example: five items with an array size of 3 give ['a', 'b', 'c'], and the last two
            // items are dropped.
            var usedSize = size > typeCount ? typeCount : size;
            // With no items, or a size of 0, the builder stays empty, so the result is an empty
            // string rather than "[]".
            if (usedSize > 0)
            {
                sb.Append("[");
                for (var i = 0; i < usedSize; ++i)
                {
                    // Each item is placed between single quotes exactly as it is.
                    sb.AppendFormat("'{0}'", arrayString.ElementAt(i));
                    if (i + 1 < usedSize)
                    {
                        sb.Append(", ");
                    }
                }
                sb.Append("]");
            }
            return Convert.ToString(sb, CultureInfo.InvariantCulture);
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            var result = deviceEditor.GetDataElementValue(paramRef);
            // The Items group is greedy, so it takes everything between the first "['" and the
            // last "']".
            Regex regex = new Regex(@"^\['(?<Items>.*)'\]$", RegexOptions.IgnoreCase);
            var match = regex.Match(result);
            // Text that does not match gives an empty string. Regex.Split then returns one empty
            // element, so GetValue never returns an empty array.
            var resultValue = match.Length > 0 ? match.Groups["Items"].ToString() : String.Empty;
            // Example: "['a', 'b']" gives the group a', 'b, which splits into "a" and "b".
            return Regex.Split(resultValue, "', '");
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            // A value that is not a string sequence returns here and writes nothing to the editor.
            IEnumerable<string> arrayString = value as IEnumerable<string>;
            if (arrayString == null)
            {
                return;
            }
            var size = arrayString.Count();
            StringBuilder sb = new StringBuilder();
            var typeCount = CommonCode.GetArraySize(deviceEditor.GetDataElementBaseType(paramRef));
            var usedSize = size > typeCount ? typeCount : size;
            if (usedSize > 0)
            {
                sb.Append("[");
                for (var i = 0; i < usedSize; ++i)
                {
                    sb.AppendFormat("'{0}'", arrayString.ElementAt(i));
                    if (i + 1 < usedSize)
                    {
                        sb.Append(", ");
                    }
                }
                sb.Append("]");
            }
            // An empty builder writes an empty string to the element.
            var stringValue = Convert.ToString(sb, CultureInfo.InvariantCulture);
            deviceEditor.SetDataElementValue(stringValue, paramRef);
        }
    }
}
