// Stands in for the host framework's IParameterSet2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameterSet2 : IParameterSet
	{
		IStringTable StringTable { get; }

		IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection section);

		IParameterSection2[] GetTopLevelSections();

		IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nInsertPosition);
	}
}
