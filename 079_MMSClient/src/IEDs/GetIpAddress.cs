using System.Linq;
using System.Net;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Helper;
using MMS.Client.SCLs;
using MMS.Client.Serializers;

namespace MMS.Client.IEDs
{
    [TypeGuid("{4F2FBB2C-9F11-461F-904C-71BD35AC27F8}")]
    public class GetIpAddress : IGetIpAddress
    {
        public string GetIpByIEDName(IMetaObjectStub referenceStub, string iedName)
        {
            if (referenceStub is null)
            {
                return "0.0.0.0";
            }

            var sclNode = AP.Deps.SCLProvider.GetSclNodeCacheFrom(referenceStub);
            return GetIpAddressByIedName(sclNode, iedName);
        }

        /// <summary>
        /// A invalid IPAddress lead to an error message, so we format it here to prevent a invalid format.
        /// </summary>
        public IPAddress GetFormattedIpAddress(string ipAddressParameterValue)
        {
            return NetworkHelper.GetIPAddress(ipAddressParameterValue);
        }

        private string GetIpAddressByIedName(ISCLNode sclNode, string iedName)
        {
            // Any missing level gives null. A matching access point without an IP yields an empty
            // string and is passed over in favour of a later match.
            var ipAddress = sclNode?.Scl?.Communication?.SubNetwork?
                .SelectMany(sn => sn.ConnectedAP ?? Enumerable.Empty<ConnectedAP>())
                .Where(ap => ap?.IedName == iedName)
                .Select(GetIp)
                .FirstOrDefault(ip => !string.IsNullOrEmpty(ip));

            return ipAddress ?? "0.0.0.0";
        }

        private string GetIp(ConnectedAP connectedAP)
        {
            // Returns empty rather than null so the caller's non-empty filter can skip this access
            // point.
            return connectedAP?.Address?.PSection?
                .FirstOrDefault(p => p?.Type == "IP")?
                .Value ?? string.Empty;
        }
    }
}
