namespace Evsatro.DiagramEditor.Verifications
{
    using CodeBase;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// The project a verifier checks.
    /// </summary>
    public class VerifierContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerifierContext"/> class.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        public VerifierContext(int projectHandle)
        {
            this.ProjectHandle = projectHandle;
        }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        public int ProjectHandle { get; }

        /// <summary>
        /// Gets the device stub of the project's PLC.
        /// </summary>
        /// <returns>The PLC device stub, or null.</returns>
        public IMetaObjectStub GetPlcDeviceStub()
        {
            return DeviceHelper.GetPlcDeviceStub(this.ProjectHandle);
        }
    }
}
