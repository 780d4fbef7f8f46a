// Stands in for the host framework's build property of an object: it holds the settings set on it.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[TypeGuid("{24568a24-c491-472c-a21f-ee5d33859fab}")]
	public class HostBuildProperty : IBuildProperty3
	{
		public bool LinkAlways { get; set; }

		public bool ExcludeFromBuild { get; set; }

		public bool ExcludeFromBuildLocal { get; set; }

		public object Clone()
		{
			return MemberwiseClone();
		}

		public bool External { get; set; }

		public bool EnableSystemCall { get; set; }

		/// <summary>
		/// A new build property has no compiler defines: the empty text.
		/// </summary>
		public string CompilerDefines { get; set; } = string.Empty;
	}
}
