// Stands in for the host framework's IBuilderModule2.
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
	public interface IBuilderModule2 : IBuilderModule
	{
		void SetBasename(string stBasename);
	}
}
