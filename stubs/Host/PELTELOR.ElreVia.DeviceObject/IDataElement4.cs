// Stands in for the host framework's IDataElement4.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement4 : IDataElement
	{
		void SetDescription(IStringRef description);
	}
}
