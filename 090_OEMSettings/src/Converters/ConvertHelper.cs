/*
 * Copies an object array into a typed array by casting each element, so one element of another
 * type makes the whole conversion throw.
 */
namespace OEMSettings.Converters
{
	using CommunityToolkit.Diagnostics;

	internal static class ConvertHelper
	{
		public static TValue[] CreateCollection<TValue>(object[] source)
		{
			Guard.IsNotNull(source, nameof(source));
			var size = source.Length;
			var values = new TValue[size];
			for (var i = 0; i < size; i++)
			{
				values[i] = (TValue)source[i];
			}

			return values;
		}
	}
}
