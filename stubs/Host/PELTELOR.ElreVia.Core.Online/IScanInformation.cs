// Stands in for the host framework's IScanInformation.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IScanInformation
	{
	}
}
