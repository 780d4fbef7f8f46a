using PELTELOR.ElreVia.Core.Objects;

namespace ProjectUpdate.Services
{
    /// <summary>
    /// Delegates the execution logic of <see cref="ITargetUpdateHandler"/>.
    /// </summary>
    public interface IRunTargetUpdate
    {
        /// <summary>
        /// Runs the <see cref="ITargetUpdateHandler"/>.
        /// </summary>
        /// <param name="updateArguments">An array of <see cref=" string"/> arguments of target update.</param>
        /// <param name="referenceStub">An <see cref="IMetaObjectStub"/> reference to start searching the PLC.</param>
        void Execute(string[] updateArguments, IMetaObjectStub referenceStub);
    }
}
