using CodeBase.Customization;

namespace Evsatro.DiagramEditor.OemSettings
{
    /// <summary>
    /// The OEM's common texts, read from the OEM settings' strings.
    /// </summary>
    internal class OemCommonFeatures : IOemCommonFeatures
    {
        public string GetString(string key) => Oem.GetString(key);
    }
}
