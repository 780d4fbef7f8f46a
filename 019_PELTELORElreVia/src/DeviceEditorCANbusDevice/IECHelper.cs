/*
 * Checks whether a string is a plain IEC identifier: non-blank, not starting with a digit, made
 * only of ASCII letters, digits and underscores, and read by the language model scanner as an
 * identifier token.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public static class IECHelper
    { 
        public static bool CheckIecIdentifier(string stBase)
        {
            var stb = new StringBuilder();
            var stNumbers = "0123456789";
            // E.g. "9abc" fails here, "a-b" fails in the loop at '-', and "_x1" reaches the
            // scanner.
            if (string.IsNullOrWhiteSpace(stBase) || stNumbers.IndexOf(stBase[0]) >= 0)
            {
                return false;
            }
            
            for (int i = 0; i < stBase.Length; i++)
            {
                char ch = stBase[i];
                if ((ch >= '0' && ch <= '9') || 
                    (ch >= 'a' && ch <= 'z') ||
                    (ch >= 'A' && ch <= 'Z') ||
                    ch == '_')
                {
                    stb.Append(ch);
                }
                else
                {
                    return false;
                }
            }
            var tokenstring = stb.ToString();

            var scanner = APEnvironment.LanguageModelMgr.CreateScanner(tokenstring, false, false, false, false);
            IToken token;
            scanner.GetNext(out token);

            // Only the first token is checked, so a string the scanner reads as another token type
            // is refused.
            if (token.Type != TokenType.Identifier)
            {
                return false;
            }
            return true;
        }
    }
}
