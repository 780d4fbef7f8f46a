// Stands in for the host framework's TreeTableViewEditEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public class TreeTableViewEditEventArgs
	{
		public bool Cancel { get; set; }
	}
}
