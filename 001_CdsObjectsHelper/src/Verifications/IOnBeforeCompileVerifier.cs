namespace CdsObjectsHelper.Verifications
{
    /// <summary>
    /// A check that runs before the project is compiled and reports through the context's messager.
    /// </summary>
    public interface IOnBeforeCompileVerifier
    {
        void VerifyBeforeCompile(IVerifyContext context);
    }
}
