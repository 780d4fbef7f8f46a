namespace CdsObjectsHelper.LanguageModel.Actions
{
    /// <summary>
    /// Work that runs after the project is compiled.
    /// </summary>
    public interface IAfterCompileAction
    {
        void Execute();
    }
}
