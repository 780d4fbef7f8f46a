/*
 * Stores the property bindings of each device binding type, keyed by property name. Instance
 * lookups use the exact runtime type, and an unregistered type gets a shared empty read-only
 * dictionary instead of null. Ignore rules are applied per instance when a query runs, not when
 * bindings are stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceBinding.PropertyBindings;
using NetExtensions;

namespace DeviceBinding.PropertyBindings
{
	internal class PropertyBindingRepository
	{
		private readonly IDictionary<string, PropertyBinding> emptyPropertyBindingsByName;
		private readonly IDictionary<Type, Dictionary<string, PropertyBinding>> propertyBindingsByType;

		public PropertyBindingRepository()
		{
			// One shared empty read-only dictionary serves every unregistered type, so callers get
			// an empty result instead of null.
			emptyPropertyBindingsByName = new Dictionary<string, PropertyBinding>().ToReadOnlyDictionary();
			propertyBindingsByType = new Dictionary<Type, Dictionary<string, PropertyBinding>>();

		}

		public void AddPropertyBindings(Type deviceBindingType, IEnumerable<PropertyBinding> propertyBindings)
		{
			Contracts.RequireArgNotNull(deviceBindingType, "deviceBindingType");
			Contracts.RequireArgNotNull(propertyBindings, "propertyBindings");

			// ToDictionary throws on duplicate property names, and Add throws if the type is
			// already registered.
			var propertyBindingsByName = propertyBindings.ToDictionary(p => p.PropertyName);
			propertyBindingsByType.Add(deviceBindingType, propertyBindingsByName);
		}

		public bool ContainsDeviceBinding(Type deviceBindingType)
		{
			return propertyBindingsByType.ContainsKey(deviceBindingType);
		}

		public ICollection<PropertyBinding> GetPropertyBindings(Type deviceBindingType)
		{
			Contracts.RequireArgNotNull(deviceBindingType, "deviceBindingType");

			// This type-based overload applies no ignore filtering and returns every registered
			// binding.
			return GetPropertyBindingsByName(deviceBindingType).Values;
		}

		/// <summary>
		/// Lazy: ignore providers are consulted again each time the result is enumerated.
		/// </summary>
		public IEnumerable<PropertyBinding> GetPropertyBindings(IDeviceBinding deviceBinding)
		{
			Contracts.RequireArgNotNull(deviceBinding, "deviceBinding");

			var bindingType = deviceBinding.GetType();
			var propertyBindingsByName = GetPropertyBindingsByName(bindingType);

			foreach (var propertyBinding in propertyBindingsByName.Values)
			{
				if (!propertyBinding.IsIgnoreProperty(deviceBinding))
				{
					yield return propertyBinding;
				}
			}
		}

		/// <summary>
		/// Returns null for an unregistered type, an unknown name or an ignored property.
		/// </summary>
		public PropertyBinding GetPropertyBinding(IDeviceBinding deviceBinding, string propertyName)
		{
			Contracts.RequireArgNotNull(deviceBinding, "deviceBinding");
			if (!GetPropertyBindingsByName(deviceBinding).TryGetValue(propertyName, out var propertyBinding))
			{
				return null;
			}

			if (propertyBinding.IsIgnoreProperty(deviceBinding))
			{
				return null;
			}

			return propertyBinding;
		}

		/// <summary>
		/// Also true when the property has no binding at all, not only when it is ignored.
		/// </summary>
		public bool IsIgnoreProperty(IDeviceBinding deviceBinding, string propertyName)
		{
			return GetPropertyBinding(deviceBinding, propertyName) == null;
		}

		private IDictionary<string, PropertyBinding> GetPropertyBindingsByName(IDeviceBinding deviceBinding)
		{
			Type deviceBindingType = deviceBinding.GetType();
			return GetPropertyBindingsByName(deviceBindingType);
		}

		private IDictionary<string, PropertyBinding> GetPropertyBindingsByName(Type deviceBindingType)
		{
			// The lookup is by exact type, so bindings registered for a base type are not found
			// for a derived type.
			if (propertyBindingsByType.TryGetValue(deviceBindingType, out var propertyBindinsByName))
			{
				return propertyBindinsByName;
			}

			return emptyPropertyBindingsByName;
		}
	}
}
