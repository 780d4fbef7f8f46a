/*
 * Extension methods on the dictionary's DataTypes enum. IsSafetyCompatible rejects domain, string
 * and floating-point types. GetSafeIECType turns an accepted type, through its type class, into an
 * "std:SAFE..." type name, or returns an empty string.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    public static class SafetyDatatypesExtension
    {
        /// <summary>
        /// Convert data type to safe IEC type as string.
        /// </summary>
        /// <param name="dt">The dt.</param>
        public static string GetSafeIECType(this DataTypes dt)
        {
            // Types that fail the compatibility check, and type classes not listed below, return
            // an empty string.
            if (dt.IsSafetyCompatible())
            {
                switch (dt.GetTypeClass())
                {
                    case TypeClass.Bool:
                        return "std:SAFEBOOL";
                    // Bit types share the boolean safe type.
                    case TypeClass.Bit:
                        return "std:SAFEBOOL";
                    case TypeClass.SInt:
                        return "std:SAFESINT";
                    case TypeClass.Int:
                        return "std:SAFEINT";
                    case TypeClass.DInt:
                        return "std:SAFEDINT";
                    case TypeClass.USInt:
                        return "std:SAFEUSINT";
                    case TypeClass.UInt:
                        return "std:SAFEUINT";
                    case TypeClass.UDInt:
                        return "std:SAFEUDINT";
                    case TypeClass.ULInt:
                        return "std:SAFEULINT";
                    case TypeClass.Real:
                        return "std:SAFEREAL";
                    case TypeClass.LReal:
                        return "std:SAFELREAL";
                    case TypeClass.LInt:
                        return "std:SAFELINT";
                    case TypeClass.LWord:
                        return "std:SAFELWORD";
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// An exclusion list: every enum value not named here counts as compatible, including any
        /// values added to DataTypes later.
        /// </summary>
        public static bool IsSafetyCompatible(this DataTypes dt)
        {
            bool result = dt != DataTypes.DOMAIN     // Check 1: No DOMAIN
                && dt != DataTypes.UNICODE_STRING    // Check 2: No UNICODE_STRING
                && dt != DataTypes.VISIBLE_STRING    // Check 3: No VISIBLE_STRING
                && dt != DataTypes.OCTET_STRING      // Check 4: No OCTET_STRING
                && dt != DataTypes.REAL32            // Check 5: No FLOAT not allowed
                && dt != DataTypes.REAL64;           // Check 6: No LFLOAT not allowed

            return result;
        }
    }
}
