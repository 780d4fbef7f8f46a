// Stands in for the host framework's ICanEdsFile2 (a device's EDS/DCF file, read by the host's EDS reader).
namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile2 : ICanEdsFile
	{
		string GetObjectName(int nIndex, int nSubIndex);
	}
}
