/*
 * Builds the device verifiers attached to a type or property from three kinds of custom attribute.
 * The first kind is attributes whose exact type was registered with creator functions. The second
 * is attributes that are verifiers themselves. The third is legacy verifier attributes, which are
 * wrapped into the current interface. The creator table is built once per repository, on first
 * use, by running every verify initializer from AP.Deps against one VerifyBuilder.
 */
using DeviceBinding.Mappings.Verifiers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding.Verifiers;

namespace DeviceBinding
{
    [TypeGuid("{b0073072-8a9b-487b-ba3b-250df98ac7d6}")]
    public class DeviceVerifierRepository : IDeviceVerifierRepository
    {
        public DeviceVerifierRepository()
        {
            lazyDeviceVerifiers = new Lazy<Dictionary<Type, List<CreateDeviceVerifier>>>(Create);
        }

        /// <summary>
        /// Attributes are read now, but the registered creators run only while the caller
        /// enumerates the result. They run again on each enumeration.
        /// </summary>
        public IEnumerable<IDeviceVerifier> CreateDeviceVerifiers(MemberInfo memberInfo)
        {
            var legacyAttributeVerifiers = GetDeviceVerifierAttributes(memberInfo);
            var attributeVerifiers = GetAttributes<IDeviceVerifier>(memberInfo);
            var legacyVerifiers = WrapLegacyDeviceVerifier.Wrap(GetAttributes<ILegacyDeviceVerifier>(memberInfo));

            return legacyAttributeVerifiers
                .Concat(attributeVerifiers)
                .Concat(legacyVerifiers);
        }

        private static IEnumerable<T> GetAttributes<T>(MemberInfo memberInfo)
        {
            // Any other member kind, such as a field or a method, yields no attributes at all.
            if (memberInfo is Type || memberInfo is PropertyInfo)
            {
                return memberInfo.GetCustomAttributes(typeof(T), true).Cast<T>();
            }

            return Enumerable.Empty<T>();
        }
        
        private IEnumerable<IDeviceVerifier> CreateDeviceVerifiers(Attribute attribute)
        {
            var attributeType = attribute.GetType();

            // The lookup uses the attribute's exact runtime type, so an attribute derived from a
            // registered one matches only if its own type was registered.
            if (!lazyDeviceVerifiers.Value.TryGetValue(attributeType, out var creators))
            {
                return Enumerable.Empty<IDeviceVerifier>();
            }

            return creators.Select((create) => create(attribute));
        }

        private IEnumerable<IDeviceVerifier> GetDeviceVerifierAttributes(MemberInfo memberInfo)
        {
            return GetAttributes<Attribute>(memberInfo).SelectMany(
                (attrib) => CreateDeviceVerifiers(attrib),
                (attrib, verifier) => verifier);
        }

        /// <summary>
        /// Runs through the Lazy on the first lookup. All initializers register into the same
        /// builder, and its DeviceVerifiers dictionary becomes the table.
        /// </summary>
        private static Dictionary<Type, List<CreateDeviceVerifier>> Create()
        {
            var builder = new VerifyBuilder();

            foreach (var initializer in AP.Deps.TryCreateVerifyInitializers())
            {
                initializer.Initialize(builder);
            }
            
            return builder.DeviceVerifiers;
        }

        private readonly Lazy<Dictionary<Type, List<CreateDeviceVerifier>>> lazyDeviceVerifiers;
    }
}
