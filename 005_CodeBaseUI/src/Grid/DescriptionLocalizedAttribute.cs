/*
 * Attribute for enum fields that turns enum values into display text. Description finds the first
 * ResourceManager-typed property on the provider type, reads it as a static property and looks up
 * the key; if there is no such property, it returns the key itself. GetDescription checks that the
 * argument is a defined enum value. It then builds, once per enum type, a map from each field's
 * Int32 value to its attribute description or, lacking one, its field name. Later lookups for that
 * type read the cached map.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace CodeBaseUI.Grid
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class DescriptionLocalizedAttribute : Attribute
	{
		/// <summary>
		/// Keyed by enum type and filled on the first GetDescription call for that type;
		/// descriptions are read then and not looked up again.
		/// </summary>
		private static Dictionary<Type, Dictionary<Int32, String>> descriptionsCache = new Dictionary<Type, Dictionary<Int32, String>>();

		private Type _resourceProvider;

		private String _resourceKey;

		public DescriptionLocalizedAttribute(Type resourceProvider, String resourceKey)
		{
			this._resourceProvider = resourceProvider;
			this._resourceKey = resourceKey;
		}

		[SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", Justification = "TODO: Fix and remove this when possible.")]
		public String Description
		{
			get
			{
				PropertyInfo[] properties = this._resourceProvider.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
				foreach (PropertyInfo property in properties)
				{
					if (property.PropertyType == typeof(ResourceManager))
					{
						// The property is read with a null target, so it must be static.
						return ((ResourceManager)property.GetValue(null, null)).GetString(this._resourceKey);
					}
				}
				return this._resourceKey;
			}
		}

		public static String GetDescription(Object valueRaw)
		{
			Type type = valueRaw.GetType();
			if (!type.IsEnum)
			{
				throw new ArgumentException("The argument is not a enum.", "valueRaw");
			}

			// An undefined value throws, for example a combined flags value.
			if (!type.IsEnumDefined(valueRaw))
			{
				throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "The argument value {0} is not defined in {1}.", valueRaw, type.Name), "valueRaw");
			}

			Dictionary<Int32, String> descriptions = null;
			if (!descriptionsCache.TryGetValue(type, out descriptions))
			{
				descriptions = new Dictionary<Int32, String>();
				foreach (FieldInfo field in type.GetFields())
				{
					// Skips the enum's special value__ field, which holds the value and is not a
					// member.
					if (!field.IsSpecialName)
					{
						DescriptionLocalizedAttribute attribute = field.GetCustomAttributes(false).OfType<DescriptionLocalizedAttribute>().FirstOrDefault();
						Object valueEnum = field.GetValue(type);
						String description = attribute != null ? attribute.Description : field.Name;
						// The unboxing cast works only for enums based on Int32, and two names
						// sharing one value make Add throw.
						descriptions.Add((Int32)valueEnum, description);
					}
				}
				descriptionsCache[type] = descriptions;
			}
			return descriptions[(Int32)valueRaw];
		}
	}
}
