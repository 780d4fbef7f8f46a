/*
 * Returns the device set definitions selected by a tag type.
 */
using System.Collections.Generic;

namespace NextoSet
{
    public interface INextoSetDefinitionRepository
    {
        IEnumerable<INextoSetDefinition> GetDefinitionsOfType<TTag>() where TTag : INextoTag;
    }
}
