// Stands in for the host framework's IBuilderParameter4.

namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderParameter4 : IBuilderParameter3
	{
		void SetLogicalParameter(bool bLogical);

		void SetMapSize(uint nMapSize);

		void SetMapOffset(uint nMapOffset);
	}
}
