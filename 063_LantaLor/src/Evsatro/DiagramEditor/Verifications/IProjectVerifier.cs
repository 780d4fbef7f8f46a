namespace Evsatro.DiagramEditor.Verifications
{
    /// <summary>
    /// Verifies the project before and after it is compiled.
    /// </summary>
    public interface IProjectVerifier
    {
        void VerifyBeforeCompile(IVerifier verifier);

        void VerifyAfterCompile(IVerifier verifier);
    }
}
