/*
 * No-op ISessions; session begins and ends are discarded.
 */
namespace MasterLogging.Proxies
{
    internal class EmptySessions : ISessions
    {
        public void Begin(string tag, params LogProperty[] properties)
        {
        }

        public void End(params LogProperty[] properties)
        {
        }
    }
}
