/*
 * Contract reading an IED stub's name, address string and int port; each method takes only the
 * stub.
 */
namespace MMS.Client
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IIEDService
    {
        string GetIedName(IMetaObjectStub iedStub);

        string GetIpAddress(IMetaObjectStub iedStub);

        int GetTcpPort(IMetaObjectStub iedStub);
    }
}
