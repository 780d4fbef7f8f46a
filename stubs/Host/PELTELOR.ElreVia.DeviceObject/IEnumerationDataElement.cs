// Stands in for the host framework's IEnumerationDataElement.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IEnumerationDataElement : IDataElement
	{
		IEnumerationValue[] EnumerationValues { get; }
	}
}
