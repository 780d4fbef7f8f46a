/*
 * Builds PropertyDefinition objects keyed by meta object and property name, each with a
 * PropertyDescription. To build a description, it gets the property binding from the device
 * adapter, finds the connector through the type's device match and asks the parameter bind for its
 * data element. The description is null when the adapter returns no binding, the binding has no
 * parameter bind or no data element is found.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using NetExtensions;

namespace DeviceBinding.PropertyBindings
{
	internal class PropertyDefinitions
	{
		/// <summary>
		/// Property definitions by meta object, with property name as key of the inner dictionary.
		/// </summary>
		private readonly Dictionary<IMetaObject, Dictionary<string, PropertyDefinition>> propertyDefinitionsByMeta;
		private readonly DeviceAdapter deviceAdapter;

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public PropertyDefinitions(DeviceAdapter deviceAdapter)
		{
			Contracts.RequireArgNotNull(deviceAdapter, "deviceAdapter");

			// The outer key is the meta object, so device bindings that share a meta object share
			// entries.
			propertyDefinitionsByMeta = new Dictionary<IMetaObject, Dictionary<string, PropertyDefinition>>();
			this.deviceAdapter = deviceAdapter;
		}

		internal static PropertyDescription CreatePropertyDescription(PropertyBinding propertyBind, IDeviceMatch deviceMatch, IDeviceDescription devDesc)
		{
			return CreatePropertyDescription(propertyBind, deviceMatch, devDesc.Connectors);
		}

		/// <summary>
		/// Both overloads narrow down to a single connector and then use the connector-based
		/// overload.
		/// </summary>
		internal static PropertyDescription CreatePropertyDescription(PropertyBinding propertyBind, IDeviceMatch deviceMatch, IConnectorCollection connectors)
		{
			IConnector connector = deviceMatch.FindConnector(connectors);
			return CreatePropertyDescription(propertyBind, connector);
		}

		internal static PropertyDescription CreatePropertyDescription(PropertyBinding propertyBind, IConnector connector)
		{
			if (propertyBind.ParameterBind == null)
			{
				return null;
			}

			// For an indexed bind, this is the data element of the list's default parameter.
			IDataElement dataElement = propertyBind.ParameterBind.GetDataElement(connector);
			if (dataElement == null)
			{
				return null;
			}

			// The attribute is looked up with inheritance and may be null.
			var attribut = propertyBind.PropertyInfo.GetCustomAttribute<PropertyDescriptionAttribute>(true);
			return new PropertyDescription(propertyBind.PropertyInfo.Name, dataElement, propertyBind, attribut);
		}

		internal PropertyDefinition GetPropertyDefinition(IDeviceBinding deviceBinding, string propertyName)
		{
			IMetaObject metaObject = deviceBinding.MetaObject;

			// The lookup goes through the meta object's inner dictionary, then the property name,
			// with CreatePropertyDefinition as the factory.
			return propertyDefinitionsByMeta
				.GetValueOrNew(metaObject)
				.GetValueOrCreate(propertyName, () => CreatePropertyDefinition(deviceBinding, propertyName));
		}

		private PropertyBinding GetPropertyBinding(IDeviceBinding deviceBinding, string propertyName)
		{
			return deviceAdapter.GetPropertyBinding(deviceBinding, propertyName);
		}

		private PropertyDefinition CreatePropertyDefinition(IDeviceBinding deviceBinding, string propertyName)
		{
			PropertyDescription propertyDescription = CreatePropertyDescription(deviceBinding, propertyName);
			return new PropertyDefinition(propertyName, propertyDescription);
		}

		private PropertyDescription CreatePropertyDescription(IDeviceBinding deviceBinding, string propertyName)
		{
			Type deviceBindingType = deviceBinding.GetType();
			PropertyBinding propertyBinding = GetPropertyBinding(deviceBinding, propertyName);
			if (propertyBinding == null)
			{
				return null;
			}

			// The device match is taken by runtime type, and the connector is resolved against
			// this binding's meta object.
			IDeviceMatch deviceMatch = deviceAdapter.GetDeviceMatch(deviceBindingType);
			IConnector connector = deviceMatch.FindConnector(deviceBinding.MetaObject);

			return CreatePropertyDescription(propertyBinding, connector);
		}
	}
}
