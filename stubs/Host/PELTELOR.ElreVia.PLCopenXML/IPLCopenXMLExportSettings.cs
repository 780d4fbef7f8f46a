// Stands in for the host framework's IPLCopenXMLExportSettings.
namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportSettings
	{
		bool ExportDeclarationsAsPlainText { get; set; }

		bool ExportFolderStructure { get; set; }
	}
}
