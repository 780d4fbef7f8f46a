// Stands in for the host framework's plug-in cache: it holds the installed plug-in versions that are set on it (none by default).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
	public class PlugInCache
	{
		public IDictionary<Guid, IEnumerable<Version>> PlugInVersions { get; } = new Dictionary<Guid, IEnumerable<Version>>();

		public IEnumerable<Version> GetPlugInVersionsFast(Guid guidPlugIn)
		{
			IEnumerable<Version> versions;
			return PlugInVersions.TryGetValue(guidPlugIn, out versions) ? versions : null;
		}
	}
}
