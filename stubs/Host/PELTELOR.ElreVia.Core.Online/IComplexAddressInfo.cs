// Stands in for the host framework's IComplexAddressInfo.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IComplexAddressInfo
	{
	}
}
