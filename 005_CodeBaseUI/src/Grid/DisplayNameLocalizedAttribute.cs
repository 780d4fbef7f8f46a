using System;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace CodeBaseUI.Grid
{
	/// <summary>
	/// Gives a binding property a column header taken from a resource class by key.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class DisplayNameLocalizedAttribute : DisplayNameAttribute
	{
		private Type _resourceProvider;

		private String _resourceKey;

		public DisplayNameLocalizedAttribute(Type resourceProvider, String resourceKey)
		{
			this._resourceProvider = resourceProvider;
			this._resourceKey = resourceKey;
		}

		public override String DisplayName
		{
			get
			{
				// Like DescriptionLocalizedAttribute: the first ResourceManager property of the
				// resource class is asked, and the key itself stands in when there is none.
				foreach (PropertyInfo property in this._resourceProvider.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
				{
					if (property.PropertyType == typeof(ResourceManager))
					{
						return ((ResourceManager)property.GetValue(null, null)).GetString(this._resourceKey) ?? this._resourceKey;
					}
				}
				return this._resourceKey;
			}
		}
	}
}
