// Stands in for the host framework's SVNodesPastingEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class SVNodesPastingEventArgs
	{
		public int ProjectHandle { get; set; }

		public Guid SelectedNodeGuid { get; set; }

		public System.Collections.ArrayList ObjectsToPaste { get; set; }
	}
}
