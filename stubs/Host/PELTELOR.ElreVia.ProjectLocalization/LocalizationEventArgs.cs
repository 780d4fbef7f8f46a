// Stands in for the host framework's LocalizationEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	public class LocalizationEventArgs
	{
		public LocalizationContent Content { get; set; }
	}
}
