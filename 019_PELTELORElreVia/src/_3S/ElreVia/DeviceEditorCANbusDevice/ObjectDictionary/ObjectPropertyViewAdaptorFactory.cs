using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Controls.PropertyBrowser;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceEditorCANbusDevice.Controls;
using _3S.ElreVia.DeviceEditorCANbusDevice.ObjectValues;

namespace _3S.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public static class ObjectPropertyViewAdaptorFactory
	{
		/// <summary>
		/// Wraps a single object in a list so both overloads build the same adaptor.
		/// </summary>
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
