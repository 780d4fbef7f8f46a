// Stands in for the host framework's IDataElement6.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement6 : IDataElement4
	{
		AccessRight GetAccessRight(bool bOnline);
	}
}
