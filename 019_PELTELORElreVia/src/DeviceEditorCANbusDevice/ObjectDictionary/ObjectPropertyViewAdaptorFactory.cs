/*
 * Builds property view adaptors for one or several dictionary objects; the single-object overload
 * wraps its object in a new list, so both paths use the same list-based constructor.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.PropertyBrowser;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectValues;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public static class ObjectPropertyViewAdaptorFactory
	{
		public static IODObjectPropertyViewAdaptor CreateObjectPropertyViewAdaptor(ODView view, IODObject obj)
		{
			return new ObjectPropertyViewAdaptor(view, new List<IODObject> { obj });
		}

		public static IODObjectPropertyViewAdaptor CreateObjectPropertyViewAdaptor(ODView view, List<IODObject> lObjects)
		{
			return new ObjectPropertyViewAdaptor(view, lObjects);
		}
	}
}
