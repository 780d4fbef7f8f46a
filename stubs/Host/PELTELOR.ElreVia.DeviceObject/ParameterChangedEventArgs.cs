// Stands in for the host framework's ParameterChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class ParameterChangedEventArgs : ParameterEventArgs
	{
		public ParameterChangedEventArgs(int nConnectorId, IParameter parameter, IDataElement dataElement, string[] astPath)
			: base(nConnectorId, parameter)
		{
			DataElement = dataElement;
			Path = astPath;
		}

		public IDataElement DataElement { get; }

		public string[] Path { get; }
	}
}
