// Stands in for the host framework's IUpdateDeviceParametersFactory.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IUpdateDeviceParametersFactory
	{
		bool GetMatch(IDeviceObject deviceObject, IConnector connector);

		void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector);

		void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector);

		bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam);

		bool AddParameter(IParameterSet paramset, IParameter newparam);
	}
}
