/*
 * Maps a decimal bus-state number from 0 to 5 to a fixed English name.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorCANbus.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.LoggerPage.Converters
{
	static class BusStateConverter
	{
		public static string Convert(string stText)
		{
			//0       UNKNOWN
			//1       ERROR_FREE
			//2       ACTIVE
			//3       WARNING
			//4       PASSIVE
			//5       BUSOFF
			byte value = byte.Parse(stText);
			// Values 6–255 return the input text unchanged; non-numeric or out-of-byte input makes
			// byte.Parse throw to the caller.
			if (value == 0)
				stText = "UNKNOWN";
			else if (value == 1)
				stText = "ERROR FREE";
			else if (value == 2)
				stText = "ACTIVE";
			else if (value == 3)
				stText = "WARNING";
			else if (value == 4)
				stText = "PASSIVE";
			else if (value == 5)
				stText = "BUSOFF";

			return stText;
		}
	}
}
