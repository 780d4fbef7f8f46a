using System;

namespace CodeBaseUI.Grid
{
	/// <summary>
	/// Marks a binding property that the device data grid shows as one of its columns.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class VisibleInGridAttribute : Attribute
	{
	}
}
