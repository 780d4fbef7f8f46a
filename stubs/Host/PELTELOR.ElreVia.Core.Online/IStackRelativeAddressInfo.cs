// Stands in for the host framework's IStackRelativeAddressInfo.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IStackRelativeAddressInfo
	{
	}
}
