// Stands in for the host framework's IParameterSet.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSet : System.Collections.IEnumerable
	{
		IParameter GetParameter(long lId);

		bool Contains(long lId);
		int Count { get; }
		IParameter this[int nIndex] { get; }
		void RemoveParameter(long lId);
		IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType);
	}
}
