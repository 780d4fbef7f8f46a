// Stands in for the host framework's IAutoNameService.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public interface IAutoNameService
	{
		string GetNameProposal(int nProjectHandle, Guid objectGuid, string stType);
	}
}
