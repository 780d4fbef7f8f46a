/*
 * Supplies device set definitions as one enumerable sequence.
 */
using System.Collections.Generic;

namespace NextoSet
{
    public interface INextoSetDefinitionProvider
    {
        IEnumerable<INextoSetDefinition> GetDefinitions();
    }
}
