/*
 * Contract returning a path string for an IED stub, with no other input.
 */
namespace MMS.Client.SCD
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IGetOrCreateSCDPath
    {
        string Execute(IMetaObjectStub iedStub);
    }
}
