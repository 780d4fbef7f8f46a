namespace CdsObjectsHelper.Pous.Services
{
    /// <summary>
    /// Builds the arguments the POU object factory takes.
    /// </summary>
    public interface ICreatePouArguments
    {
        string[] Execute(string interfaceText, IecLanguage iecLanguage);
    }
}
