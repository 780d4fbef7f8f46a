namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	/// <summary>
	/// Helper for calculating the combined position and position offset
	/// </summary>
	public abstract class PositionHelper
	{
		/// <summary>
		/// Shared static buffer for both methods, so concurrent calls from several threads can
		/// overwrite each other's values.
		/// </summary>
		private static IntegerUnion s_iuHelp;

		/// <summary>
		/// Combines the position and position offset to a long value
		/// </summary>
		/// <param name="nPositionId">Position to be combined</param>
		/// <param name="nPositionOffset">Offset to be combined</param>
		/// <returns>A long value combining the position and its offset</returns>
		public static long CombinePosition(long nPositionId, short nPositionOffset)
		{
			// The offset overwrites the m_short3 part of the id, so whatever the id held there is
			// replaced by the offset.
			s_iuHelp.m_long = nPositionId;
			s_iuHelp.m_short3 = nPositionOffset;
			return s_iuHelp.m_long;
		}

		/// <summary>
		/// Splits position and position offset from combined long value
		/// </summary>
		/// <param name="nPosition">Position that should be split</param>
		/// <param name="nPositionId">Output of position</param>
		/// <param name="nPositionOffset">Output of position offset</param>
		public static void SplitPosition(long nPosition, out long nPositionId, out short nPositionOffset)
		{
			s_iuHelp.m_long = nPosition;
			// Clearing the offset part leaves only the position id, as CombinePosition received it
			// if that part was zero there.
			s_iuHelp.m_short3 = 0;
			nPositionId = s_iuHelp.m_long;
			// Reloaded because the previous step cleared the offset bits.
			s_iuHelp.m_long = nPosition;
			nPositionOffset = s_iuHelp.m_short3;
		}
	}
}
