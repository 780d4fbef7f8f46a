using System;

namespace CodeBaseUI.Grid
{
	/// <summary>
	/// Gives a list property of a device binding the largest number of elements it may hold.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public sealed class MaximumElementsAttribute : Attribute
	{
		public MaximumElementsAttribute(int maximumElements)
		{
			MaximumElements = maximumElements;
		}

		public int MaximumElements { get; private set; }
	}
}
