// Stands in for the host framework's ICanEdsFile7 (a device's EDS/DCF file, read by the host's EDS reader).
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile7 : ICanEdsFile6
	{
		byte GetObjectExtendInfo(int iSubModule, int iIndex);
	}
}
