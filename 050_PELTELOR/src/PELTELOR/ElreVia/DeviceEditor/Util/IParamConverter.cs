/*
 * Three contracts for parameter handling: a converter that reads and saves an IParameter value, a
 * notifying data model that loads and saves through an IConnector and decides on reload, and an
 * object-to-type converter.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public interface IParamConverter
    {
        object read(IParameter param);

        void save(IParameter param, object pValue);
    }
    public interface IParameterDataModel : INotifyPropertyChanged
    {
        void LoadData(IConnector con);
        void SaveData(IConnector con);
        bool CheckReload(object sender, ParameterChangedEventArgs e);

    }

    public interface IPropertyConverter
    {
        object ConvertTo(object obj, Type type);
    }
}
