/*
 * Turns a J1939Datatype into display text from the Strings class for the four known types.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public static class J1939DatatypeExtensions
    {
        public static string ToFriendlyString(this J1939Datatype me)
        {
            switch (me)
            {
                case J1939Datatype.SIGNED:
                    return Strings.Signed;
                case J1939Datatype.UNSIGNED:
                    return Strings.Unsigned;
                case J1939Datatype.FLOAT:
                    return Strings.Float;
                case J1939Datatype.DOUBLE:
                    return Strings.Double;
                // Any other value, including numbers with no named member, gives an empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
