// Stands in for the host framework's ICanEdsFile5 (a device's EDS/DCF file, read by the host's EDS reader).
namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile5 : ICanEdsFile4
	{
		string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		int GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		int GetSubNumber(int nIndex, int iModule, bool bAllowGaps);
		string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
	}
}
