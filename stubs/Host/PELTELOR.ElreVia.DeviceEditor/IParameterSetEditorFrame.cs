// Stands in for the host framework's IParameterSetEditorFrame: an editor frame that tells its pages when a parameter changes.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IParameterSetEditorFrame
	{
		event ParameterChangedEventHandler ParameterChanged;
	}
}
