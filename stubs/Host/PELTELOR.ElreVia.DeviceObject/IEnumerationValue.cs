// Stands in for the host framework's IEnumerationValue.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IEnumerationValue
	{
		string Identifier { get; }

		string VisibleName { get; }

		string Description { get; }
	}
}
