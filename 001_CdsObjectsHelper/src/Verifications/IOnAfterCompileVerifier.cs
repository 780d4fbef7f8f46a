namespace CdsObjectsHelper.Verifications
{
    /// <summary>
    /// A check that runs after the project is compiled and reports through the context's messager.
    /// </summary>
    public interface IOnAfterCompileVerifier
    {
        void VerifyAfterCompile(IVerifyContext context);
    }
}
