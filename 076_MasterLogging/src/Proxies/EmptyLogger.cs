/*
 * No-op ILogger; listeners and start or stop calls are ignored.
 */
namespace MasterLogging.Proxies
{
    internal class EmptyLogger : ILogger
    {
        public void AddListener(ILogListener listener)
        {
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }
}
