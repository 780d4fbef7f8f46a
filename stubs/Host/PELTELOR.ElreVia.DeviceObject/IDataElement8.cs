// Stands in for the host framework's IDataElement8.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement8 : IDataElement7, IDataElement6, IDataElement5
	{
		void SetAccessRight(bool bOnline, AccessRight accessRight);

		void SetDefaultValue(string stValue);

		PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(bool bClientControlled);
	}
}
