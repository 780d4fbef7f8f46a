namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// The source position of a statement built from a network: the id of the network item in the low 32 bits and what
	/// part of the item it is (a quantity) in the high bits.
	/// </summary>
	internal static class NWLElementPosition
	{
		internal enum Quantity : long
		{
			NetworkLabel = 0x100000000000L,
		}

		/// <summary>
		/// The item as a whole.
		/// </summary>
		internal const long AllOnelineDefault = 0L;

		private const long IdMask = 0xFFFFFFFFL;

		internal static long Combine(long lId, long lPosition)
		{
			return (lPosition & ~IdMask) | (lId & IdMask);
		}
	}
}
