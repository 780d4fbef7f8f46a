namespace CdsObjectsHelper.LanguageModel.Actions
{
    /// <summary>
    /// Work that runs before the project is compiled.
    /// </summary>
    public interface IBeforeCompileAction
    {
        void Execute();
    }
}
