// Stands in for the host framework's IRepositorySource.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IRepositorySource
	{
		string RepositoryName { get; set; }

		string LocationUrl { get; set; }

		bool Internal { get; }
	}
}
