/*
 * Builds, on first use, a map from each known device binding type to its mapping fields. These are
 * the non-public instance fields typed exactly as IMappingVariable, collected from the type and
 * every base class. Types without such fields are left out, so the key set doubles as the list of
 * binding types that carry mappings.
 */
using PELTELOR.ElreVia.Core.Components;
using CommunityToolkit.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DeviceBinding.Mappings
{
    [TypeGuid("{B75C8E7B-E2ED-4328-A436-8877433509C0}")]
    internal class MappingRepository : IMappingRepository
    {
        private readonly Lazy<Dictionary<Type, FieldInfo[]>> lazyMappingTypes;

        private Dictionary<Type, FieldInfo[]> MappingTypes => lazyMappingTypes.Value;

        public MappingRepository()
            : this(AP.Deps.DeviceBindingRepository)
        {
        }

        public MappingRepository(IDeviceBindingRepository deviceBindingRepository)
        {
            Guard.IsNotNull(deviceBindingRepository, nameof(deviceBindingRepository));

            var deviceBindingTypes = deviceBindingRepository.DeviceBindingTypes;
            // The type list is captured now but enumerated only when MappingTypes is first read,
            // so the reflection scan runs once and lazily.
            lazyMappingTypes = new(() => CreateMappingTypes(deviceBindingTypes));
        }

        public ICollection<Type> GetDeviceBindingTypes()
        {
            return MappingTypes.Keys;
        }

        /// <summary>
        /// A null or unmapped type gives an empty array rather than throwing.
        /// </summary>
        public IList<FieldInfo> GetFields(Type deviceBindingType)
        {
            if (deviceBindingType is null)
            {
                return Array.Empty<FieldInfo>();
            }

            if (MappingTypes.TryGetValue(deviceBindingType, out var mappings) is false)
            {
                return Array.Empty<FieldInfo>();
            }

            return mappings;
        }

        private static Dictionary<Type, FieldInfo[]> CreateMappingTypes(IEnumerable<Type> deviceBindingTypes)
        {
            var mappingTypesDictionary = new Dictionary<Type, FieldInfo[]>();

            foreach (var deviceBindingType in deviceBindingTypes)
            {
                var mappings = GetFieldsOf(deviceBindingType).ToArray();

                if (mappings.Length > 0)
                {
                    mappingTypesDictionary.Add(deviceBindingType, mappings);
                }
            }

            return mappingTypesDictionary;
        }

        private static IEnumerable<FieldInfo> GetFieldsOf(Type deviceBindingType)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            // Walking BaseType with DeclaredOnly queries each level separately, which reaches
            // private fields of base classes that a single GetFields call on the derived type
            // would not return; fields come derived-first.
            for (var type = deviceBindingType; type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    // Only an exact IMappingVariable field type matches; fields of derived or
                    // implementing types are skipped.
                    if (field.FieldType is not { } fieldType || fieldType != typeof(IMappingVariable))
                    {
                        continue;
                    }

                    yield return field;
                }
            }
        }
    }
}
