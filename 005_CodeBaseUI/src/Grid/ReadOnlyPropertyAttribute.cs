using System;

namespace CodeBaseUI.Grid
{
	/// <summary>
	/// Marks a binding property that the device data grid shows but never lets the user edit.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class ReadOnlyPropertyAttribute : Attribute
	{
	}
}
