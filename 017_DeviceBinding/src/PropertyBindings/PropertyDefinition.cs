namespace DeviceBinding.PropertyBindings
{
	/// <summary>
	/// Represent property and its description
	/// </summary>
	internal class PropertyDefinition
	{
		/// <summary>
		/// The description may be null when the property has no parameter binding or data element.
		/// </summary>
		internal PropertyDefinition(string propertyName, PropertyDescription description)
		{
			NetExtensions.Contracts.RequireArgNotNullOrWhiteSpace(propertyName, nameof(propertyName));

			PropertyName = propertyName;
			Description = description;
		}

		/// <summary>
		/// Name of property in device binding
		/// </summary>
		public string PropertyName
		{
			get;
		}

		/// <summary>
		/// Description for property. If property is not realized returns <see langword="null" />.
		/// </summary>
		public PropertyDescription Description
		{
			get;
		}

		public override string ToString()
		{
			return PropertyName;
		}
	}
}
