/*
 * Holds low and high limits as text; Clone copies both references shallowly.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public class ObjectLimits : ICloneable
	{
		public string LowLimit;
		public string HighLimit;

		public ObjectLimits(string LowLimit, string HighLimit)
		{
			this.LowLimit = LowLimit;
			this.HighLimit = HighLimit;
		}

		public object Clone()
		{
			return this.MemberwiseClone();
		}
	}
}
