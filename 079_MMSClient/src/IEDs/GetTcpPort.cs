/*
 * Reads the MMS TCP port configured for an IED from the cached SCL communication section of a
 * referenced object, walking subnetworks and connected access points the same way as the IP
 * lookup. Execute returns MmsConstants.DefaultPort for a null reference. GetPort falls back to the
 * same default when the access point has no "MMS-Port" entry or its value is not an integer.
 */
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using MMS.Client.SCLs;
using MMS.Client.Serializers;

namespace MMS.Client.IEDs
{
    [TypeGuid("{49F45A86-53D3-4ABB-A417-79FE73201EF7}")]
    public class GetTcpPort : IGetTcpPort
    {
        public int Execute(IMetaObjectStub referenceStub, string iedName)
        {
            if (referenceStub is null)
            {
                return MmsConstants.DefaultPort;
            }

            var sclNode = AP.Deps.SCLProvider.GetSclNodeCacheFrom(referenceStub);
            return GetPortByIedName(sclNode, iedName);
        }

        /// <summary>
        /// Goes the same way as the GetIpByIEDName() - but just to get the configured TCP port.
        /// </summary>
        private int GetPortByIedName(ISCLNode sclNode, string iedName)
        {
            var portValue = sclNode?.Scl?.Communication?.SubNetwork?
                .SelectMany(sn => sn.ConnectedAP ?? Enumerable.Empty<ConnectedAP>())
                .Where(ap => ap?.IedName == iedName)
                .Select(GetPort)
                .FirstOrDefault();

            // The default applies when the null-conditional chain breaks, for example when the SCL
            // has no communication section.
            return portValue ?? MmsConstants.DefaultPort;
        }

        private int GetPort(ConnectedAP connectedAP)
        {
            string tcpPort = connectedAP?.Address?.PSection?
                .FirstOrDefault(p => p?.Type == "MMS-Port")?
                .Value;

            if (!int.TryParse(tcpPort, out int port))
            {
                return MmsConstants.DefaultPort;
            }

            return port;
        }
    }
}
