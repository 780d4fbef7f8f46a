// Stands in for the host framework's device repository source: a named place that device descriptions are installed to.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostRepositorySource : IRepositorySource
	{
		public HostRepositorySource(string stName, bool bInternal)
		{
			RepositoryName = stName;
			Internal = bInternal;
			LocationUrl = string.Empty;
		}

		public string RepositoryName { get; set; }

		public string LocationUrl { get; set; }

		public bool Internal { get; }
	}
}
