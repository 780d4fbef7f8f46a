// Stands in for the host framework's SeveralCheckedStates: the states a check-box cell can show.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum SeveralCheckedStates
	{
		Unchecked,
		Checked,
		UncheckedDisabled,
		CheckedDisabled
	}
}
