// Stands in for the host framework's ParameterEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class ParameterEventArgs : EventArgs
	{
		public ParameterEventArgs(int nConnectorId, IParameter parameter)
		{
			ConnectorId = nConnectorId;
			Parameter = parameter;
		}

		public int ConnectorId { get; }

		public IParameter Parameter { get; }
	}
}
