/*
 * Declares reads and writes of a connector's parameters, addressed by a numeric parameter id.
 * There are three kinds of read: Get forms that take a fallback value, Try forms that report
 * success through their bool and an out value, and direct access to the IParameter or
 * IDataElement. Writes exist only as Try forms, with the new value as the first argument and an
 * optional sub-element path.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// Reads and writes the values of a connector's parameters.
    /// </summary>
    public interface IParameterHelper
    {
        bool GetBoolValue(IConnector connector, long parameterId, bool defaultValue);

        IDataElement GetDataElement(IConnector connector, long parameterId, string subElementPath);

        IParameter GetParameter(IConnector connector, long parameterId);

        int GetInt32Value(IConnector connector, long parameterId, int defaultValue);

        string GetValue(IConnector connector, long parameterId, string defaultValue);

        string GetValue(IConnector connector, long parameterId, string subElementPath, string defaultValue);

        bool TryGetInt32Value(IConnector connector, long parameterId, out int result);

        bool TryGetBoolValue(IConnector connector, long parameterId, out bool result);

        bool TryGetValue(IConnector connector, long parameterId, out string result);

        bool TrySetInt32Value(int newValue, IConnector connector, long parameterId);

        bool TrySetValue(string newValue, IConnector connector, long parameterId);

        bool TrySetValue(string newValue, IConnector connector, long parameterId, string subElementPath);
    }
}
