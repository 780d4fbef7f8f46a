/*
 * Contract answering whether a property value names a node path within a device stub's SCL file.
 */
namespace MMS.Client.IEDs.Verifiers
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IVerifyIEDProperty
    {
        bool IsNodePathExistsInSclFile(IMetaObjectStub deviceStub, string propertyValue);
    }
}
