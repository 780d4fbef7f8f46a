/*
 * Lets device version strings be sorted as an IComparer<string> by delegating to
 * DeviceHelper.CompareVersion.
 */
using System.Collections.Generic;

namespace CodeBase
{
	/// <summary>
	/// Vergleicht zwei Geräteversionen
	/// </summary>
	public class DeviceVersionComparer : IComparer<string>
	{
		public int Compare( string versionA, string versionB )
		{
			return DeviceHelper.CompareVersion( versionA, versionB );
		}
	}
}
