/*
 * Gives editor pages access to the parameters and device behind the editor's connector. Each call
 * looks the connector up again through the editor's frame by its current connector id, so the
 * helper keeps only the editor reference. GetComponent goes one level into a data element tree and
 * returns null when the child is missing.
 */
using System;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	class DPEditorPageHelper
	{
		protected IConnectorEditor _editor;

		public DPEditorPageHelper(IConnectorEditor editor)
		{
			_editor = editor;
		}

		public IDataElement GetComponent(IDataElement father, string identifier)
		{
			if(father == null) {
				throw new ArgumentNullException("father");
			}
			// Any failure of the keyed lookup, or a child that is not an IDataElement, ends in
			// null instead of an exception.
			if (father.HasSubElements)
				try {
					return father.SubElements[identifier] as IDataElement;
				} catch { }
			return null;
		}

		public IParameter GetParameter(long id, bool bToModify)
		{
			IParameterSet paramSet = GetParameterSet(bToModify);
			IParameter param = null;
			if(paramSet != null) {
				param = paramSet.GetParameter(id);
			}
			return param;
		}

		public IParameterSet GetParameterSet(bool bToModify)
		{
			// A missing connector gives a null set, and GetParameter then returns null too.
			IConnector connector = _editor.ConnectorEditorFrame.GetConnector(_editor.ConnectorId, bToModify);
			if(connector == null) {
				return null;
			}
			return connector.HostParameterSet;
		}

		public IDeviceObject GetDevice(bool bToModify)
		{
			return _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(bToModify);
		}
	}
}
