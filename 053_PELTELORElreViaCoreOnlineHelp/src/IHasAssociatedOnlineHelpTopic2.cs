using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>
    /// Dokumentvarianten für Hilfe
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IHasAssociatedOnlineHelpTopic2: IHasAssociatedOnlineHelpTopic
    {
        ///<summary>
        /// beliebig viele Pfade für kontextsensitive Hilfe. Wird anstelle von GetOnlineHelpUrl genommen.
        /// </summary>
        IEnumerable<string> GetOnlineHelpUrls();
    }
}
