/*
 * Collects verifier factories keyed by the attribute type that triggers them. Each registration
 * appends a delegate that takes the attribute as a plain object, casts it to the registered
 * attribute type and builds a verifier. Legacy verifiers are wrapped in WrapLegacyDeviceVerifier
 * when created, so both kinds share one list per attribute.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace DeviceBinding.Verifiers
{
    internal class VerifyBuilder : IVerifyBuilder
    {
        public VerifyBuilder()
        {
            DeviceVerifiers = new Dictionary<Type, List<CreateDeviceVerifier>>();
        }

        public Dictionary<Type, List<CreateDeviceVerifier>> DeviceVerifiers { get; }

        public void RegisterVerifierCreator<TVerifier, TAttribute>(Func<TAttribute, TVerifier> create)
            where TVerifier : IDeviceVerifier
            where TAttribute : Attribute
        {
            Guard.IsNotNull(create, nameof(create));

            // Repeat registrations for an attribute accumulate rather than replace; the cast
            // throws if the delegate is invoked with an attribute of another type.
            DeviceVerifiers.GetValueOrNew(typeof(TAttribute)).Add(new((attrib) => create((TAttribute)attrib)));
        }

        public void RegisterLegacyVerifierCreator<TVerifier, TAttribute>(Func<TAttribute, TVerifier> create)
            where TVerifier : ILegacyDeviceVerifier
            where TAttribute : Attribute
        {
            Guard.IsNotNull(create, nameof(create));

            RegisterVerifierCreator<IDeviceVerifier, TAttribute>((attribute) => new WrapLegacyDeviceVerifier(create(attribute)));
        }

        public void RegisterLegacyVerifierFromAttribute<TVerifier, TAttribute>()
            where TVerifier : ILegacyDeviceVerifier
            where TAttribute : Attribute
        {
            // Needs a public constructor accepting the attribute; a missing one fails only when
            // the verifier is created, not at registration.
            TVerifier Create(TAttribute attribute)
            {
                return (TVerifier)Activator.CreateInstance(typeof(TVerifier), attribute);
            }

            RegisterLegacyVerifierCreator<TVerifier, TAttribute>(Create);
        }

        public void RegisterLegacyVerifierToAttribute<TVerifier, TAttribute>()
            where TVerifier : ILegacyDeviceVerifier, new()
            where TAttribute : Attribute
        {
            // The attribute is ignored, and a fresh verifier is built from its parameterless
            // constructor each time.
            RegisterLegacyVerifierCreator<TVerifier, TAttribute>((TAttribute _) => new TVerifier());
        }

        public void RegisterVerifierFromAttribute<TVerifier, TAttribute>()
            where TVerifier : IDeviceVerifier
            where TAttribute : Attribute
        {
            TVerifier Create(TAttribute attribute)
            {
                return (TVerifier)Activator.CreateInstance(typeof(TVerifier), attribute);
            }

            RegisterVerifierCreator<TVerifier, TAttribute>(Create);
        }
    }
}
