/*
 * Builds an IMappingAdjustArgs from adjusting options, a sequence of initialization strings and a
 * base mapping argument string.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace Protocols.AdjustingMappings
{
    public interface IMappingAdjusterService
    {
        IMappingAdjustArgs CreateArguments(AdjustingOptions options, IEnumerable<string> initializations, string baseMappingArguments);
    }
}
