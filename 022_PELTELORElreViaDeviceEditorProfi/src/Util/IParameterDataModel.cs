using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
    /// <summary>
    /// Common interface for simple persistent data objects.
    /// 
    /// Deal with object as with any other data structures without need of the original device file. No translations.
    /// DataElements to see the device file only when translation is needed.
    /// 
    /// The data objects provide context checking, indirect change notification and IEditable member implementation.
    /// </summary>
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        /// <summary>Load data model from device file with all language translations.</summary>
        void LoadData(IConnector con);
        /// <summary>Save data model to device file without language translations.</summary>
        void SaveData(IConnector con);
        /// <summary>Check for changes by externals like device application which requires a reload.</summary>
        bool CheckReload(object sender, ParameterChangedEventArgs e);
    }
}
