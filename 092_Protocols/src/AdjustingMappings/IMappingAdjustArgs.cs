/*
 * Result of a mapping adjustment: the options, a count, the initialization strings, and the
 * arguments looked up for each mapping.
 */
namespace Protocols.AdjustingMappings
{
    public interface IMappingAdjustArgs
    {
        AdjustingOptions Options { get; }
        int MappingCount { get; }
        string[] MappingInitializations { get; }

        string GetMappingArguments(string mapping);
    }
}
