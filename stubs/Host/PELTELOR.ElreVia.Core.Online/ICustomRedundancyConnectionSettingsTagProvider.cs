// Stands in for the host framework's ICustomRedundancyConnectionSettingsTagProvider.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ICustomRedundancyConnectionSettingsTagProvider
	{
	}
}
