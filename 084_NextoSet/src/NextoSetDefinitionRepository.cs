/*
 * Collects Nexto set definitions from every injected definition provider the first time any are
 * needed. It then answers queries by tag type from cached per-type arrays.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using NetExtensions;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;

namespace NextoSet
{
  /// <summary>
  /// Repository that contains all definiton of different Nexto PLC.
  /// </summary>
  [TypeGuid("{721A733D-DA33-4C0A-B380-3A15436F8AA4}")]
  [SystemInterface("INextoSetDefinitionRepository")]
  public class NextoSetDefinitionRepository : INextoSetDefinitionRepository
  {
    public IEnumerable<INextoSetDefinition> GetDefinitionsOfType<TTag>() 
        where TTag : INextoTag
    {
      // The entry for typeof(TTag) is built by CreateDefinitionsOfType only when the dictionary
      // does not hold it yet.
      return this.definitionsByTagType.GetValueOrCreate(
          typeof(TTag), 
          CreateDefinitionsOfType<TTag>
          );
    }

    private INextoSetDefinition[] CreateDefinitionsOfType<TTag>() 
        where TTag : INextoTag
    {
      // The is test also matches tags of derived types, so asking for a base tag type returns the
      // definitions of all its subtypes.
      return this.lazyDefinitions
          .Value
          .Where(def => def.Tag is TTag)
          .ToArray();
    }

    private static INextoSetDefinition[] ReadDefinitions()
    {
      // Runs once per repository through lazyDefinitions; the provider instances created here
      // serve only this single read.
      return AP.Deps
        .TryCreateNextoPlcDefinitionProviders()
        .SelectMany(
            providers => providers.GetDefinitions(), 
            (provider, def ) => def
            )
        .ToArray();
    }

    private readonly Lazy<INextoSetDefinition[]> lazyDefinitions = new(ReadDefinitions);
    private readonly IDictionary<Type, INextoSetDefinition[]> definitionsByTagType = new Dictionary<Type, INextoSetDefinition[]>();
  }
}
