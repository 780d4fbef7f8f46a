using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    /// <summary>
    /// The host services that the browser integration uses.
    /// </summary>
    static class APEnvironment
    {
        internal static IEngine9 Engine
        {
            get { return ComponentManager.Singleton.GetSystemInstance<IEngine9>(); }
        }
    }
}
