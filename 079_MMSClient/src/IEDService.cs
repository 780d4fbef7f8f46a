using CodeObject;
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using PELTELOR.ElreVia.Core.Objects;

namespace MMS.Client
{
    [TypeGuid("{DEF1B881-50EF-440C-BA13-3847DCAE257D}")]
    public class IEDService : IIEDService
    {
        public string GetIedName(IMetaObjectStub iedStub)
        {
            var parameters = GetIedConnector(iedStub);
            // Trims single quotes from both ends, because string parameters are stored quoted, as
            // MMSClientService's writes show; for example 'IED1' becomes IED1.
            return AP.Deps.ParameterHelper.GetValue(parameters, MmsConstants.IEDNameParameterId, string.Empty).Trim('\'');
        }

        public string GetIpAddress(IMetaObjectStub iedStub)
        {
            var parameters = GetIedConnector(iedStub);
            var ipAddress = AP.Deps.ParameterHelper.GetValue(parameters, MmsConstants.IEDIpAddressParameterId, "0.0.0.0");
            return AP.Deps.GetIpAddress.GetFormattedIpAddress(ipAddress).ToString();
        }

        public int GetTcpPort(IMetaObjectStub iedStub)
        {
            var parameters = GetIedConnector(iedStub);
            return AP.Deps.ParameterHelper.GetInt32Value(parameters, MmsConstants.IEDTcpPortParameterId, MmsConstants.DefaultPort);
        }

        private IConnector GetIedConnector(IMetaObjectStub iedStub)
        {
            var iedDevice = iedStub.To<IDeviceObject>(false);
            // Yields null when the stub does not resolve to an IDeviceObject, and that null
            // connector is then handed on unchanged to the ParameterHelper calls.
            return iedDevice?.Connectors.GetConnector(43512, ConnectorRole.Parent);
        }
    }
}
