// Stands in for the host framework's IGateway.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGateway
	{
	}
}
