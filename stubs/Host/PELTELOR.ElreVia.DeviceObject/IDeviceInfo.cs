// Stands in for the host framework's IDeviceInfo.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceInfo
	{
		string Name { get; }

		int[] Categories { get; }

		string Description { get; }

		string Vendor { get; }

		string Custom { get; }

		string OrderNumber { get; }

		string[] Families { get; }

		IRepositoryFileReferenceCollection AdditionalFiles { get; }
	}
}
