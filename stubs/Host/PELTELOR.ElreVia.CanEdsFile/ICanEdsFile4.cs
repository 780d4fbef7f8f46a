// Stands in for the host framework's ICanEdsFile4 (a device's EDS/DCF file, read by the host's EDS reader).
namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile4 : ICanEdsFile3
	{
		int GetModuleIdByIdentNr(ushort uiIdentNumber);

	}
}
