namespace Evsatro.Devices.Verification
{
    using Evsatro.DiagramEditor.Verifications;

    /// <summary>
    /// Device data verified before and after the application is compiled.
    /// </summary>
    public interface IVerifiableOnCompilation
    {
        void Verify(IVerifier verifier, bool afterCompile);
    }
}
