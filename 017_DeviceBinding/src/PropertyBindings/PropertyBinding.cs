/*
 * Holds the reflection data for one device binding property with its parameter bind, value access
 * provider, position attribute and verifiers. For each device binding instance it decides whether
 * the property is ignored by asking ignore providers of the attribute's provider type. It also
 * builds source positions that are shifted by the index of an indexed binding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using DeviceBinding.AccessProviders;
using DeviceBinding.ParameterBinding;
using DeviceBinding.Verifiers;
using NetExtensions;

namespace DeviceBinding.PropertyBindings
{
	internal class PropertyBinding
	{
		/// <summary>
		/// parameterBind is not checked for null; PropertyDefinitions returns no description when
		/// it is null.
		/// </summary>
		public PropertyBinding(PropertyInfo propertyInfo, ParameterBindAbstract parameterBind, IValueAccessProvider valueAccessProvider, PositionIdAttribute positionId, IEnumerable<IDeviceVerifier> verifiers)
		{
			Contracts.RequireArgNotNull(propertyInfo, "propertyInfo");

			PropertyInfo = propertyInfo;
			ParameterBind = parameterBind;
			ValueAccessProvider = valueAccessProvider;
			PositionId = positionId;
			Verifiers = verifiers.ToList();
			// PropertyName reads PropertyInfo, so this must come after PropertyInfo is assigned.
			Messager = new DeviceMessager(PropertyName);
			// Read once at construction; when absent, IsIgnoreProperty always returns false.
			IgnorePropertyAttribute = propertyInfo.GetCustomAttribute<IgnorePropertyAttribute>();
		}

		/// <summary>
		/// Name of property.
		/// </summary>
		public string PropertyName
		{
			get { return PropertyInfo.Name; }
		}

		public PropertyInfo PropertyInfo { get; }

		public ParameterBindAbstract ParameterBind { get; }

		public IValueAccessProvider ValueAccessProvider { get; }

		public PositionIdAttribute PositionId { get; }

		public IList<IDeviceVerifier> Verifiers { get; }

		public IgnorePropertyAttribute IgnorePropertyAttribute { get; }

		public DeviceMessager Messager { get; }

		public bool IsIgnoreProperty(IDeviceBinding deviceBinding)
		{
			if (IgnorePropertyAttribute == null)
			{
				return false;
			}

			IgnorePropertyAttribute attribute = IgnorePropertyAttribute;
			IEnumerable<IIgnorePropertyProvider> providers = GetProviders(attribute.IgnoreProviderType);
			bool someResult = false;
			bool ignoreProperty = false;

			// Non-null answers are OR-ed, so null, false, true gives true; when every answer is
			// null or no provider matches, the attribute's DefaultIgnoreValue decides.
			foreach (IIgnorePropertyProvider provider in providers)
			{
				bool? ignore = provider.IgnoreProperty(deviceBinding);
				if (ignore != null)
				{
					someResult = true;
					ignoreProperty |= ignore.Value;
				}
			}

			return someResult ? ignoreProperty : attribute.DefaultIgnoreValue;
		}

		public override string ToString()
		{
			return PropertyInfo.ToString();
		}

		internal ISourcePosition CreateSourcePosition(IDeviceBinding deviceBinding)
		{
			var objRef = ObjectRef.ToObjectRef(deviceBinding.MetaObject);
			// The local function below captures extraId by reference, so it must run after the
			// index is stored.
			long extraId = 0;
			(long position, short offset) GetPositionAndOffset()
			{
				// Without the attribute the position is -1 minus the index, so index 2 gives -3
				// and indexed items stay distinct; with it, Position plus the index is used and a
				// missing Offset becomes 0.
				if (PositionId == null)
				{
					// source not available
					return (-1 - extraId, 0);
				}

				return (PositionId.Position + extraId, PositionId.Offset ?? 0);
			}

			var indexed = deviceBinding as IDeviceIndexed;
			if (indexed != null)
			{
				extraId = indexed.Index;
			}

			(long position, short offset) = GetPositionAndOffset();
			return AP.Deps.SourcePositionFactory.Create(objRef, position, offset, 0);
		}

		private static IEnumerable<IIgnorePropertyProvider> GetProviders(Type ignoreProviderType)
		{
			// Providers are created again on each enumeration and kept only if they are assignable
			// to the requested type.
			foreach (var provider in AP.Deps.TryCreateIgnorePropertyProviders())
			{
				if (ignoreProviderType.IsAssignableFrom(provider.GetType()))
				{
					yield return provider;
				}
			}
		}
	}
}
