/*
 * Declares how an object dictionary entry is exposed for property editing. A holder wraps one
 * object and its property container, and reports conflicts for a proposed change before applying
 * it. An adaptor holds the edited objects, their properties and the view, and is told when a
 * holder changes. The strategy interface offers the same operations but takes the holder as an
 * argument.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.SRDO;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public interface IObjectPropertyHolder
	{
		IODObject Object
		{
			get;
			set;
		}
        PropertyContainer Properties
        {
            get;
        }
        IODObjectPropertyViewAdaptor adaptor
        {
            get;
        }
		/// <summary>
		/// Returns a list of conflicts for setting the keyed property to NewValue.
		/// </summary>
		List<Conflict> TestObjectChange(ObjectPropertyKeys eKey, object NewValue);
		/// <summary>
		/// Applies the change and returns a bool result.
		/// </summary>
		bool DoObjectChange(ObjectPropertyKeys eKey, object NewValue);
	}

    public interface IODObjectPropertyViewAdaptor
    {
        List<IODObject> Objects { get; }
        PropertyContainer Properties { get; }
        Controls.ODView view { get; }
        void OnObjectHolderChanged(IObjectPropertyHolder holder);
    }

    interface IODObjectPropertyAdaptorStrategy
    {
        PropertyContainer GetPropertyContainer(IObjectPropertyHolder holder);
        List<Conflict> TestObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue);
        bool DoObjectChange(IObjectPropertyHolder holder, ObjectPropertyKeys eKey, object NewValue);
    }
}
