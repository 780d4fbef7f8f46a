/*
 * Data model with change notification that loads and saves through a connector and decides whether
 * a parameter change needs a reload.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);

        void SaveData(IConnector con);

        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
