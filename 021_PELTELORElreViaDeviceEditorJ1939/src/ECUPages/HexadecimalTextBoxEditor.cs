/*
 * Converts edited cell text to a value after trimming it and rewriting a leading 16# prefix as 0x
 * before the base text-box conversion runs. One shared instance is exposed through the static
 * property.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    public class HexadecimalTextBoxEditor : TextBoxTreeTableViewEditor
    {
        private static ITreeTableViewEditor s_textBoxWithHexConversion = new HexadecimalTextBoxEditor();

        public static ITreeTableViewEditor TextBoxWithHexConversion
        { get { return s_textBoxWithHexConversion; } }

        protected override object ConvertFromString(string stText, Type type)
        {
            // Trimming first lets padded input like " 16#1F " be recognised and become "0x1F";
            // stText must not be null.
            stText = stText.Trim();
            if (stText.StartsWith("16#", StringComparison.InvariantCultureIgnoreCase))
            {
                stText = stText.Replace("16#", "0x");
            }
            
            return base.ConvertFromString(stText, type);
        }
    }
}
