// Stands in for the host framework's IAutoDeclareService4.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public interface IAutoDeclareService4
	{
		IAutoDeclare[] Invoke2(int nProjectHandle, Guid objectGuid, string stExpression, bool bSilent, string stPresetType, string stPresetName);
	}
}
