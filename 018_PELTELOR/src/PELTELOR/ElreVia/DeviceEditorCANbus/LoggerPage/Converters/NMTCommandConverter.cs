/*
 * Maps a decimal NMT command byte to a logger text; unlisted values are shown as two-digit hex.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
    static class NMTCommandConverter
    {      
		public static string Convert(string stText)
		{
			// Example: "129" (0x81) gives the reset text and "3" gives "16#03"; input outside
			// 0–255 or non-numeric makes byte.Parse throw.
			byte value = byte.Parse(stText);

			//NMT_VDL_NMTSTART             = 0x01,
			//NMT_VDL_NMTSTOP              = 0x02,
			//NMT_VDL_NMTENTERPREOPERATIONAL = 0x80,
			//NMT_VDL_NMTRESETCOMMUNICATION= 0x82,
			//NMT_VDL_NMTRESET             = 0x81

			if (value == 0x01)
				stText = LoggerTexts.NMT_START;

			else if (value == 0x02)
				stText = LoggerTexts.NMT_STOP;

			else if (value == 0x81)
				stText = LoggerTexts.NMT_RESET;

			else if (value == 0x82)
				stText = LoggerTexts.NMT_RESET_COM;

			else if (value == 0x80)
				stText = LoggerTexts.NMT_ENTER_PREOP;

			else stText = "16#" + value.ToString("X2");

            return stText;
		}
	}
}
