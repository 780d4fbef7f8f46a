/*
 * Contract resolving an int port from a reference stub and an IED name.
 */
namespace MMS.Client.IEDs
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IGetTcpPort
    {
        int Execute(IMetaObjectStub referenceStub, string iedName);
    }
}
