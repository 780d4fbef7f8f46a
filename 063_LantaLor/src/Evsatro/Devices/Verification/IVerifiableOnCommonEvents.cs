namespace Evsatro.Devices.Verification
{
    using Evsatro.DiagramEditor.Verifications;

    /// <summary>
    /// Device data verified when a device is added to or removed from the project.
    /// </summary>
    public interface IVerifiableOnCommonEvents
    {
        void Verify(IVerifier verifier, CommonObjectEventArgs e);
    }
}
