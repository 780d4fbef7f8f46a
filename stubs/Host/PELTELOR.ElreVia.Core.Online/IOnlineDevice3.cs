// Stands in for the host framework's IOnlineDevice3.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice3 : IOnlineDevice
	{
		void SharedConnect(object owner);

		void SharedDisconnect(object owner);

		void WriteVariables(IOnlineVarRef[] varRefs);
	}
}
