// Stands in for the host framework's DialogHelper: it keeps the bounds of the dialogs by their state guid for this run.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
	public static class DialogHelper
	{
		private static readonly Dictionary<Guid, Rectangle> s_bounds = new Dictionary<Guid, Rectangle>();

		public static void RestoreStateWithPosition(Form form, Guid stateGuid)
		{
			Rectangle bounds;
			if (s_bounds.TryGetValue(stateGuid, out bounds))
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Bounds = bounds;
			}
		}

		public static void StoreState(Form form, Guid stateGuid)
		{
			s_bounds[stateGuid] = form.Bounds;
		}
	}
}
