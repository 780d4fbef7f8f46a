/*
 * Parses a type name with the language model and, when the parsed type is an integer or
 * floating-point type, produces a safe type name to use in its place.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary
{
    public static class SafetyHelper
    {
        /// <summary>
        /// Returns false with an empty stSafeType when the string does not parse or is neither an
        /// integer nor a real type.
        /// </summary>
        public static bool CheckSafetyDataType(string stUnsafeType, out string stSafeType)
        {
            bool bIsSafeType = false;
            stSafeType = String.Empty;

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stUnsafeType, false, false, false, false);
            ICompiledType ict = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();

            if (ict != null)
            {
                if (ict.IsInteger)
                {
                    // The prefix is added to the input string as given, so "INT" becomes "SAFEINT"
                    // and any spacing or casing in the input is kept.
                    stSafeType = "SAFE" + stUnsafeType;
                    bIsSafeType = true;
                }
                else if (ict.Class == TypeClass.Real)
                {
                    stSafeType = "SAFEDWORD"; // map floats to dword because there's no SAFEREAL in ElreVia
                    bIsSafeType = true;
                }
                else if (ict.Class == TypeClass.LReal)
                {
                    stSafeType = "SAFELWORD"; // map floats to lword because there's no SAFELREAL in ElreVia
                    bIsSafeType = true;
                }
            }
            return bIsSafeType;
        }
    }
}
