using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Collects the format-check warnings of a walk: the probable mistakes of network items (a negation or edge
	/// detection where none can act) with the correction proposed for each.
	/// </summary>
	internal class Adapter
	{
		internal class FormatCheckWarning
		{
			internal long Position;
			internal string Warning;
			internal int ItemId;
			internal int PinItemId;
			internal int PinIndex;
			internal GuessAction Action;
			internal string Error;
		}

		internal List<FormatCheckWarning> Warnings { get; } = new List<FormatCheckWarning>();

		/// <summary>
		/// Set when a warning needs a manual look.
		/// </summary>
		internal bool CriticalWarning { get; private set; }

		/// <summary>
		/// Flags the user has confirmed as they are get no warning.
		/// </summary>
		internal bool IsFlagsFixed(IFlags flags)
		{
			Flags f = flags as Flags;
			return f != null && f.Fixed;
		}

		internal void ReportFormatCheckWarning(long lPosition, string stWarning, int nItemId, int nPinItemId, int nPinIndex, GuessAction action)
		{
			ReportFormatCheckWarning(lPosition, stWarning, nItemId, nPinItemId, nPinIndex, action, string.Empty);
		}

		internal void ReportFormatCheckWarning(long lPosition, string stWarning, int nItemId, int nPinItemId, int nPinIndex, GuessAction action, string stError)
		{
			Warnings.Add(new FormatCheckWarning { Position = lPosition, Warning = stWarning, ItemId = nItemId, PinItemId = nPinItemId, PinIndex = nPinIndex, Action = action, Error = stError });
		}

		internal void SetCriticalWarning(bool bCritical)
		{
			CriticalWarning |= bCritical;
		}
	}
}
