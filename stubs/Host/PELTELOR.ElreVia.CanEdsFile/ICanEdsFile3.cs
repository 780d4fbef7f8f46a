// Stands in for the host framework's ICanEdsFile3 (a device's EDS/DCF file, read by the host's EDS reader).
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile3 : ICanEdsFile2
	{
		List<int> GetSDOServerChannelAccessRights();
	}
}
