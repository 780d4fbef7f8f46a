// Stands in for the host framework's FileDialogHelper: it remembers, for each dialog guid, the folder last chosen in the dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Common
{
	public static class FileDialogHelper
	{
		private static readonly Dictionary<Guid, string> s_folders = new Dictionary<Guid, string>();

		public static void RestoreState(FileDialog dialog, Guid dialogGuid)
		{
			string stFolder;
			if (s_folders.TryGetValue(dialogGuid, out stFolder))
				dialog.InitialDirectory = stFolder;
		}

		public static void StoreState(FileDialog dialog, Guid dialogGuid)
		{
			s_folders[dialogGuid] = Path.GetDirectoryName(dialog.FileName);
		}
	}
}
