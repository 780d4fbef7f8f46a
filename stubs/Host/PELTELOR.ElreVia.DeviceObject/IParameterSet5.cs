// Stands in for the host framework's IParameterSet5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSet5 : IParameterSet2
	{
		void BeginUpdate();

		void EndUpdate();

		new IParameter10 GetParameter(long lId);

		IParameter10 AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection2 section);

		void RemoveParameter(long lId);
	}
}
