// Stands in for the host framework's IProfileInformation.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public interface IProfileInformation
	{
		string ProfileName { get; }

		PELTELOR.ElreVia.Core.Components.Profile Profile { get; }
	}
}
