/*
 * No-op ILog used before logging starts; every added entry is discarded.
 */
using System.Collections.Generic;

namespace MasterLogging.Proxies
{
    internal class EmptyLog : ILog
    {
        public void Add(string tag, params LogProperty[] properties)
        {
        }

        public void Add(string tag, IEnumerable<LogProperty> properties)
        {
        }
    }
}
