/*
 * Declares a contract for change-notifying data models that load from and save to a device
 * connector.
 */
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util
{
	public interface IParameterDataModel : INotifyPropertyChanged
	{
		void LoadData(DeviceObject.IConnector con);
		void SaveData(DeviceObject.IConnector con);
		bool CheckReload(object sender, DeviceObject.ParameterChangedEventArgs e);
	}
}
