/*
 * Contract applying a serialized IED object onto an existing IED stub, returning nothing.
 */
namespace MMS.Client.IEDs
{
    using PELTELOR.ElreVia.Core.Objects;
    using MMS.Client.Serializers;

    public interface IUpdateIED
    {
        void Execute(IMetaObjectStub iedStub, IED ied);
    }
}
