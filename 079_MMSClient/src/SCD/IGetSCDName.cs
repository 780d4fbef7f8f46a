/*
 * Contract whose SCD name is a Guid rather than text, read from a stub.
 */
namespace MMS.Client.SCD
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IGetSCDName
    {
        Guid Execute(IMetaObjectStub referenceStub);
    }
}
