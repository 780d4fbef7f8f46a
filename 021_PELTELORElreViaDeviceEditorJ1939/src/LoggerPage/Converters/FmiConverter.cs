/*
 * Turns a decimal FMI number into a readable description taken from the FmiStrings resources.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    /// <summary>
    /// converts the SAE J1939 FMI Number to an understandable form
    /// </summary>
    internal static class FmiConverter
    {
        #region Methods (1) 

        // Public Methods (1) 

        public static string Convert(string stText)
        {
            try
            {
                // The text has to be a decimal number from 0 to 255. Anything else ends up in the
                // catch and gives the unknown-FMI text.
                byte uiFmi = byte.Parse(stText);

                ResourceManager rm = new ResourceManager(typeof(FmiStrings));

                // The key uses two uppercase hex digits, so an input of "12" looks up "FMI_0C".
                string key = "FMI_" + uiFmi.ToString("X2");

                string value = rm.GetString(key);
                if (value == null)
                {
                    return FmiStrings.UnkownFMI;
                }
                else
                {
                    return value;
                }
            }
            catch
            {
                return FmiStrings.UnkownFMI;
            }
        } 
        #endregion
    }
}
