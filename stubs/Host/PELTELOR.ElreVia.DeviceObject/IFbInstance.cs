// Stands in for the host framework's IFbInstance.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IFbInstance
	{
		string FbName { get; }

		string InitMethodName { get; set; }

		IVariableMapping Instance { get; }
	}
}
