/*
 * Contract returning a list of device stubs found from a reference stub.
 */
namespace MMS.Client
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    public interface IGetMmsClientDevices
    {
        IList<IMetaObjectStub> Execute(IMetaObjectStub referenceStub);
    }
}
