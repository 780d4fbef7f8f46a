/*
 * Registers six verifier and attribute pairs with the builder it is given. Three are registered as
 * legacy verifiers from attributes, two as legacy verifiers to attributes, and
 * OverlapIndexVerifier as a current verifier. DeviceVerifierRepository runs every initializer
 * supplied through AP.Deps to build its table.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;

namespace DeviceBinding
{
    [TypeGuid("{B9B09A46-9F6E-4346-B464-82B2B2108799}")]
    internal class VerifyInitializer : IVerifyInitializer
    {
        public void Initialize(IVerifyBuilder builder)
        {
            builder.RegisterLegacyVerifierFromAttribute<DiagnosticsVerifier, DiagnosticsVerifierAttribute>();
            builder.RegisterLegacyVerifierFromAttribute<MappingVariableNameVerifier, MappingVariableNameVerifierAttribute>();
            builder.RegisterLegacyVerifierFromAttribute<VariableNameVerifier, VariableNameVerifierAttribute>();
            builder.RegisterLegacyVerifierToAttribute<MaxRangeVerifier, MaxRangeVerifierAttribute>();
            builder.RegisterLegacyVerifierToAttribute<QualityVerifier, QualityVerifierAttribute>();
            builder.RegisterVerifierFromAttribute<OverlapIndexVerifier, OverlapIndexVerifierAttribute>();
        }
    }
}
