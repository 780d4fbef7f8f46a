using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate.Services
{
    /// <summary>
    /// Describe the function to run and execute the <see cref="ITargetUpdateHandler"/>.
    /// </summary>
    public interface IRunTargetUpdateHandlers
    {
        /// <summary>
        /// Executes the logic to run the <see cref="ITargetUpdateHandler"/>.
        /// </summary>
        /// <param name="referenceStub">An <see cref="IMetaObjectStub"/> reference
        /// to start searching the PLC.</param>
        void Execute(IMetaObjectStub referenceStub);
    }
}
