// Stands in for the host framework's CleanupProfileReporter: a profile check that takes each plug-in whose version is missing out of the profile.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	public class CleanupProfileReporter : ICheckProfileReporter
	{
		private readonly Profile _profile;

		public CleanupProfileReporter(Profile profile)
		{
			_profile = profile;
		}

		public bool CheckMissingPlugInVersions => true;

		public bool CheckMissingPlugInKeys => false;

		public bool CheckInvalidPlugInKeys => false;

		public bool OnPlugInVersionIsMissing(Guid plugInGuid)
		{
			_profile.SetVersionConstraint(plugInGuid, null);
			return true;
		}

		public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
		{
			return true;
		}

		public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
		{
			return true;
		}
	}
}
