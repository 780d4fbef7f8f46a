// Stands in for the host framework's ICanEdsFile6 (a device's EDS/DCF file, read by the host's EDS reader).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CanEdsFile
{
	public interface ICanEdsFile6 : ICanEdsFile5
	{
		bool GetFileRevision(out byte byFileRevision);
		bool GetFileVersion(out byte byFileVersion);
		bool GetProductRevision(out uint uiProductRevision);
		IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber);
	}
}
