/*
 * Maps a decimal CANopen state number to a logger text, with 0xFFFFFFFF taken as power-down.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
	static class CANopenStateConverter
	{
		public static string Convert(string stText)
		{
			//Bootup
			//Pre Operational
			//Operational
			//Stopped
			//Power Down

			uint value = uint.Parse(stText);

			// Unlisted values fall back to hex; e.g. "6" gives "16#06" and "256" gives "16#100",
			// since X2 only sets a minimum width.
			if (value == 0xFFFFFFFF)
				stText = LoggerTexts.POWERDOWN;

			else if (value == 0x00)
				stText = LoggerTexts.BOOTUP;

			else if (value == 0x7F)
				stText = LoggerTexts.PREOPERATIONAL;

			else if (value == 0x04)
				stText = LoggerTexts.STOPPED;

			else if (value == 0x05)
				stText = LoggerTexts.OPERATIONAL;

			else stText = "16#"+value.ToString("X2");

            return stText;
		}
	}
}
