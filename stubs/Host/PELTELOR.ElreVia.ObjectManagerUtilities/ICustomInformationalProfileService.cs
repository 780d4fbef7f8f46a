// Stands in for the host framework's ICustomInformationalProfileService.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public interface ICustomInformationalProfileService
	{
		IEnumerable<string> ProfileNames { get; }

		Profile GetProfile(string stProfileName);
	}
}
