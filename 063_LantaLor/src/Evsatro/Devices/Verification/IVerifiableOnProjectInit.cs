namespace Evsatro.Devices.Verification
{
    using Evsatro.DiagramEditor.Verifications;

    /// <summary>
    /// Device data verified when the project is loaded or created from a template.
    /// </summary>
    public interface IVerifiableOnProjectInit
    {
        void Verify(IVerifier verifier, int projectHandle, bool loaded);
    }
}
