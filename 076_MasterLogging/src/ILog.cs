/*
 * Contract for adding a tagged entry with properties, as array or sequence.
 */
using System.Collections.Generic;

namespace MasterLogging
{
    public interface ILog
    {
        void Add(string tag, params LogProperty[] properties);

        void Add(string tag, IEnumerable<LogProperty> properties);
    }
}
