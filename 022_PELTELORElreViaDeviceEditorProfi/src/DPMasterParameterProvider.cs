/*
 * Adapts the page helper to the parameter-provider interface by binding one parameter id. Callers
 * then pass only whether they intend to modify the parameter.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	internal class DPMasterParameterProvider : IParameterProvider
	{
		private DPEditorPageHelper _helper = null;
		private long _id = 0;

		public DPMasterParameterProvider(DPEditorPageHelper helper, long id)
		{
			_helper = helper;
			_id = id;
		}

		#region IParameterProvider Members

		public IParameter GetParameter(bool bToModify)
		{
			return _helper.GetParameter(_id, bToModify);
		}

		#endregion
	}
}
