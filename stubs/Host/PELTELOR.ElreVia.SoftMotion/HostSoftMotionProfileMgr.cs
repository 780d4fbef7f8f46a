// Stands in for the host framework's SoftMotion profile manager: the system instance of ISoftMotionProfileMgr; it knows the SoftMotion versions added to Versions (none are installed at the start).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SoftMotion
{
	[SystemInterface("PELTELOR.ElreVia.SoftMotion.ISoftMotionProfileMgr")]
	public class HostSoftMotionProfileMgr : ISoftMotionProfileMgr2
	{
		public event EventHandler<SoftMotionVersionChangeEventArgs> VersionChanged;

		private Version _currentVersion;

		/// <summary>
		/// The installed SoftMotion versions.
		/// </summary>
		public List<Version> Versions { get; } = new List<Version>();

		public IEnumerable<Version> AvailableVersions => Versions.ToArray();

		public Version CurrentVersion
		{
			get { return _currentVersion; }
			set
			{
				if (value == _currentVersion)
					return;
				Version old = _currentVersion;
				_currentVersion = value;
				VersionChanged?.Invoke(this, new SoftMotionVersionChangeEventArgs(old, value));
			}
		}

		public void SetNewestVersion()
		{
			CurrentVersion = Versions.Max();
		}
	}
}
