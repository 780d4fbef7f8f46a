/*
 * Entry that owns a list of sub-objects keyed by subindex.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public interface IStructuredObject : IODObject, ICloneable, IComparable
	{
		IODSubObjectList SubObjectList
		{
			get;
		}
	}
}
