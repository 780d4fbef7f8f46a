/*
 * A bindable model that loads from and saves to a connector, and decides whether a parameter
 * change calls for a reload.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);
        void SaveData(IConnector con);
        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
