// Stands in for the host framework's IFbInstance3.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IFbInstance3 : IFbInstance
	{
		string FbNameDiag { get; set; }
	}
}
