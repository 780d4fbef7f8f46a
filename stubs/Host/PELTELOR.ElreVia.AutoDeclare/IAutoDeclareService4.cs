// Stands in for the host framework's IAutoDeclareService4.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public interface IAutoDeclareService4
	{
	}
}
