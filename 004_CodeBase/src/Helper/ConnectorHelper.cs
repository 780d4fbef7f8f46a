/*
 * Derives a connector's parameter list name from its device's object GUID and its connector ID,
 * and a qualified form that puts that name inside a matching GVL_ scope.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions;

namespace CodeBase.Helper
{
    public static class ConnectorHelper
    {
        public static string GetParameterListFullName(IConnector connector)
        {
            string paraListName = GetParameterListName(connector);
            return $"GVL_{paraListName}.{paraListName}";
        }

        public static string GetParameterListName(IConnector connector)
        {
            connector.RequireArgNotNull(nameof(connector));
            // Dashes in the GUID text are replaced by underscores before the text is embedded in
            // the name.
            string devGuid = connector.GetDeviceObject().MetaObject.ObjectGuid.ToString().Replace('-', '_');
            return string.Format("IO_{0}_HPS_{1}", devGuid, connector.ConnectorId);
        }
    }
}
