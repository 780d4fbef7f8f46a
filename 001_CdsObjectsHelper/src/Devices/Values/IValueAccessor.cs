/*
 * Declares access to a device's connectors, parameters and data elements, addressed by connector
 * id, parameter id and sub-element path. Values are read as strings, and a write reports success
 * as a bool.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.DeviceObject;

    public interface IValueAccessor
    {
        IConnector GetConnector(int connectorId, bool modifiable = false);

        IParameter GetParameter(int connectorId, long parameterId, bool modifiable = false);

        IDataElement GetDataElement(int connectorId, long parameterId, string subElementPath, bool modifiable = false);

        string GetValue(int connectorId, long parameterId, string subElementPath);

        bool TrySetValue(string newValue, int connectorId, long parameterId, string subElementPath);
    }
}
