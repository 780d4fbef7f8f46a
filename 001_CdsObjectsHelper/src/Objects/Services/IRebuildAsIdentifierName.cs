namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Turns a name into a valid IEC identifier.
    /// </summary>
    public interface IRebuildAsIdentifierName
    {
        string Execute(string name);
    }
}
