/*
 * Lists the listen descriptions, each with protocol, port, position id and a no-bind-to-net flag.
 */
using System.Collections.Generic;

namespace Protocols.Verifiers
{
    public interface IListenVerifier
    {
        IEnumerable<ListenDescription> GetListenPorts();
    }
}
