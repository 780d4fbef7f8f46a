// Stands in for the host framework's IJSONDocExport.
namespace PELTELOR.ElreVia.DocExport
{
	public interface IJSONDocExport
	{
		string Export(int nProjectHandle, string stExternalsPath, Formatting formatting);
	}
}
