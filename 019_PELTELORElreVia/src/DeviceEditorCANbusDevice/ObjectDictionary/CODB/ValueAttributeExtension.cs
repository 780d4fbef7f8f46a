/*
 * Turns a CODB attribute code into a ValueAttribute, ignoring case and surrounding spaces; unknown
 * codes throw.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{
    public static class ValueAttributeExtension
    {
        public static ValueAttribute ParseString(string stValue)
        {
            stValue = stValue.Trim().ToLowerInvariant();

            switch (stValue)
            {
                case "m":
                    return ValueAttribute.MANDATORY;

                case "n":
                    return ValueAttribute.EMPTY;

                case "d":
                    return ValueAttribute.OPTIONAL;

                default:
                    // Any other code starting with d, such as "d[1,2]", is a limited value.
                    if (stValue.StartsWith("d"))
                    {
                        return ValueAttribute.LIMITED;
                    }

                    // An empty or blank field counts as optional, the same as d.
                    if (string.IsNullOrEmpty(stValue))
                    {
                        return ValueAttribute.OPTIONAL;
                    }
                    break;
            }

            throw new InvalidOperationException("Unknown ValueAttribute!");
        }
    }
}
