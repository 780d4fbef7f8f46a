using System;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>
    /// Wraps text values in single quotes for storage.
    /// </summary>
    public static class StringNormalizer
    {
        /// <summary>
        /// Normalizes a given String so it contains a starting and an ending Ticks
        /// </summary>
        /// <param name="stValue">The string which shall be normalized e.g. 'VISIBLE_STRING'VISIBLE_STRING   or just  VISIBLE_STRING</param>
        /// <returns>A normalized String where all whitespace from begin and end where removed e.g. 'VISIBLE_STRING'VISIBLE_STRING' </returns>
        public static string Normalize(string stValue)
        {
            // A null value throws here.
            stValue = stValue.Trim();
            if (!stValue.StartsWith("'"))
            {
                stValue = stValue.Insert(0, "'");
            }
            // A lone "'" counts as only an opening quote and gets a closing one, giving "''".
            if (!stValue.EndsWith("'") || stValue.Equals("'"))
            {
                stValue = stValue.Insert(stValue.Length, "'");
            }
            return stValue;
        }
    }
}
