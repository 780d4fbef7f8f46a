// Stands in for the host framework's IDocumentService.
using System;

namespace PELTELOR.ElreVia.DocExport
{
	public interface IDocumentService
	{
		void Document(Guid[] objectGuids, bool bRecursive, bool bShowDialog);
	}
}
