namespace Evsatro.DiagramEditor.OemSettings
{
    /// <summary>
    /// The OEM's common texts (comments of the generated programs).
    /// </summary>
    public interface IOemCommonFeatures
    {
        string GetString(string key);
    }
}
