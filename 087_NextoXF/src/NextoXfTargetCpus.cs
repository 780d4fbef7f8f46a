/*
 * Fixed list of this family's five target/CPU pairs, plus target ids and CPU ids projected from it
 * in the same order. All three are built once, in static initializers.
 */
namespace NextoXF
{
	using System.Collections.Generic;
	using System.Linq;
	using NetExtensions;
	using NextoSet;

	internal static class NextoXfTargetCpus
	{
		public static IList<TargetCpuPair> Pairs { get; } = new[]
		{
			NextoXFIds.XF300,
			NextoXFIds.XF300B,
			NextoXFIds.XF315,
			NextoXFIds.XF325,
			NextoXFIds.XF325W
		}.ToReadOnlyCollection();

		/// <summary>
		/// Relies on Pairs being initialized first, which declaration order guarantees for static
		/// initializers.
		/// </summary>
		public static IList<string> TargetDeviceIds { get; } = Pairs.Select(p => p.TargetDeviceId).ToReadOnlyCollection();

		public static IList<string> CpuDeviceIds { get; } = Pairs.Select(p => p.CpuDeviceId).ToReadOnlyCollection();
	}
}
