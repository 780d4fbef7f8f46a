/*
 * Groups four read-only services into one interface: a set repository, parameter and redundancy
 * helpers, and a referenced-scope runner, so they can be handed on together.
 */
using PELTELOR.ElreVia.Core.Objects;

using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Objects.Services;

using DependencyInjection.Services;

using NextoSet;

namespace NextoSystem
{
    internal interface IDependencies
    {
        INextoSetRepository NextoSetRepo { get; }
        IParameterHelper ParameterHelper { get; }
        IRedundancyHelper RedundancyHelper { get; }
        IRunReferencedScope RunReferencedScope { get; }
    }
}
