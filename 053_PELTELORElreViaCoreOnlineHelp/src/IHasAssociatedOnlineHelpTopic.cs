using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>
    /// Objekt kann Auskunft über zugehöriges Hilfedokument geben
    /// <seealso cref="IOnlineHelpService"/>
    /// <seealso cref="AssociatedOnlineHelpTopicAttribute"/>
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Schlüsselwort, mit dem das Thema zu finden ist.
        /// </summary>
        string GetOnlineHelpKeyword();
        ///<summary>
        /// relativen Pfad der Hilfeseite, z.B. "htm/xyz.htm"
        /// </summary>
        string GetOnlineHelpUrl();

    }
}
