/*
 * Holds a settable NeedUpdate flag; Execute's ignoreNeedUpdate defaults to false when callers omit
 * it.
 */
namespace MMS.Client.SCLs
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IUpdateSCL
    {
        bool NeedUpdate { get; set; }

        void Execute(IMetaObjectStub mmsClientStub, bool ignoreNeedUpdate = false);
    }
}
