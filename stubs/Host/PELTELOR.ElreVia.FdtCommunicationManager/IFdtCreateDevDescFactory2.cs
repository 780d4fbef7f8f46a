// Stands in for the host framework's IFdtCreateDevDescFactory2.
using System;
using System.Collections.Generic;
using System.Xml;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtCreateDevDescFactory2 : IFdtCreateDevDescFactory
	{
		bool CreateDeviceParameters(XmlDocument xml, int nProjectHandle, Guid ObjectGuid, List<XmlDocument> xmlProcessChannels);
	}
}
