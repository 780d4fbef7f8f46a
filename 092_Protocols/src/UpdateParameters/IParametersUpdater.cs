/*
 * Runs an update against a single target object stub.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.UpdateParameters
{
    public interface IParametersUpdater
    {
        void Update(IMetaObjectStub targetStub);
    }
}
