// Stands in for the host framework's ICanEdsFile8 (a device's EDS/DCF file, read by the host's EDS reader).
namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile8 : ICanEdsFile7
	{
		uint ReadUIntValue(int nIndex, int nSubIndex, string pszDefault);
	}
}
