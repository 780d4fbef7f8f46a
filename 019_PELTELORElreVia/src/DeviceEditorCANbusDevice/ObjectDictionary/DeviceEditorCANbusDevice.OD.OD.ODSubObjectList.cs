/*
 * Declares the contract for the sub-objects of a structured object dictionary entry, keyed by
 * unsigned subindex. The list is its own enumerator as well as an enumerable. Sub-objects can be
 * added either as new objects built from name, types and access (with or without an owner) or as
 * existing ones. Count, HighestSubIndex and Gaps describe how the subindexes are filled.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using PELTELOR.ElreVia.Utilities;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	/// <summary>
	/// Comparison delegate returning an int for ordering two sub-objects.
	/// </summary>
	public delegate int SimpleObjectCompare(ISimpleObject obj1, ISimpleObject obj2);

	public interface IODSubObjectList : IEnumerable<ISimpleObject>, IEnumerable, IEnumerator<ISimpleObject>, IDisposable, IEnumerator
	{
        ISimpleObject GetSubObject(uint uiSubIndex);
		ISimpleObject AddSubObject(uint uiSubindex, string stParameterName, ObjectTypes eObjectType, DataTypes eDataType, AccessTypes eAccessType, ObjectOwner owner);
		ISimpleObject AddSubObject(uint uiSubindex, string stParameterName, ObjectTypes eObjectType, DataTypes eDataType, AccessTypes eAccessType);
		void AddSubObject(uint uiSubIndex, ISimpleObject SubObject);
		void RemoveSubObject(uint uiSubIndex);
		void RemoveAll(Predicate<ISimpleObject> match);
		IEnumerable<ISimpleObject> Where(Func<ISimpleObject, bool> predicate);
		void Clear();
        bool Contains(uint uiSubIndex);

        int Count
		{
			get;
		}

		int HighestSubIndex
		{
			get;
		}
		LList<uint> Gaps
		{
			get;
		}
        ISimpleObject this[uint uiSubIndex]
        {
            get;
        }
	}
}
