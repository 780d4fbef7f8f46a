/*
 * Contract taking a client stub and a serialized IED, returning bool success.
 */
namespace MMS.Client.IEDs
{
    using PELTELOR.ElreVia.Core.Objects;
    using MMS.Client.Serializers;

    public interface IIEDFactory
    {
        bool TryCreate(IMetaObjectStub mmsClientStub, IED ied);
    }
}
