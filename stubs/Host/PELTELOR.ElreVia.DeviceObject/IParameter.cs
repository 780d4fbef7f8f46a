// Stands in for the host framework's IParameter.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter : IDataElement
	{
		ChannelType ChannelType { get; }

		long Id { get; }

		AccessRight GetAccessRight(bool bOnline);
		IParameterSection Section { get; }

		bool Download { get; }

		string GetTypeString();
	}
}
