/*
 * Classifies object dictionary entries by their Index (and, for SRDO direction, SubIndex): PDO
 * communication, PDO mapping or SRDO communication objects, each tested against fixed inclusive
 * hexadecimal ranges.
 */
using System;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Extensions
{
	public static class OdObjectExtensions
	{
		public static bool IsPdoCommunicationObject(this IODObject obj)
		{
			return (obj.Index >= 0x1400 && obj.Index <= 0x15FF) || (obj.Index >= 0x1800 && obj.Index <= 0x19FF);
		}

		public static bool IsPdoMappingObject(this IODObject obj)
		{
			return (obj.Index >= 0x1600 && obj.Index <= 0x17FF) || (obj.Index >= 0x1A00 && obj.Index <= 0x1BFF);
		}

		public static bool IsSrdoCommunicationObject(this IODObject obj)
		{
			return (obj.Index >= 0x1301 && obj.Index <= 0x1340);
		}

		public static bool IsSrdoDirectionSubObject(this IODObject obj)
		{
			// Needs both the SRDO range and sub-index 1, so 0x1301 sub-index 2 yields false.
			return obj.IsSrdoCommunicationObject() && obj.SubIndex == 0x01;
		}
	}
}
