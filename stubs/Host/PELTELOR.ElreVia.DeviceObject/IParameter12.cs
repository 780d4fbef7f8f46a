// Stands in for the host framework's IParameter12.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter12 : IParameter10
	{
		void MoveToSection(IParameterSection2 section);

		void SetDownload(bool bDownload);
		void SetUnit(IStringRef unit);
	}
}
