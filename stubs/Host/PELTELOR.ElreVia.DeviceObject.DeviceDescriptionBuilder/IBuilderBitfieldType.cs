// Stands in for the host framework's IBuilderBitfieldType.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderBitfieldType : IBuilderStructType
	{
	}
}
