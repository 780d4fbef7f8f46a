// Stands in for the host framework's EtherCATProgressCallback (the EtherCAT editor plug-in is not in the repository): reports the percent done of a transfer.
namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public delegate void EtherCATProgressCallback(uint uiPercentDone);
}
