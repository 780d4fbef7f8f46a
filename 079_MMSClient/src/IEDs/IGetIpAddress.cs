/*
 * Contract with two lookups: an IP address string for a named IED under a stub, and turning a
 * parameter value string into an IPAddress.
 */
namespace MMS.Client.IEDs
{
    using System.Net;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IGetIpAddress
    {
        string GetIpByIEDName(IMetaObjectStub referenceStub, string iedName);

        IPAddress GetFormattedIpAddress(string ipAddressParameterValue);
    }
}
