/*
 * Records the result of a plug-in profile check. All three checks are switched on, and any missing
 * plug-in version, missing key or invalid key sets Successful to false through ReportSuccess.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.PackageManagerCLI
{
	class CheckProfileReporter : ICheckProfileReporter
	{
		public bool Successful;

		#region ICheckProfileReporter Members

		public bool CheckMissingPlugInVersions
		{
			get { return true; }
		}

		public bool CheckMissingPlugInKeys
		{
			get { return true; }
		}

		public bool CheckInvalidPlugInKeys
		{
			get { return true; }
		}

		public bool OnPlugInVersionIsMissing(Guid plugInGuid)
		{
            return ReportSuccess(false);
		}

		public bool OnPlugInKeyIsMissing(PlugInInformation plugInInfo)
		{
            return ReportSuccess(false);
		}

		public bool OnPlugInKeyIsInvalid(PlugInInformation plugInInfo)
		{
            return ReportSuccess(false);
		}

		#endregion

		/// <summary>
		/// Every callback returns true whatever was found. Only the Successful field records the
		/// finding.
		/// </summary>
		private bool ReportSuccess(bool success)
		{
			Successful = success;
			return true;
		}
	}
}
