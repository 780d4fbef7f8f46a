/*
 * Carries the old and new version for a profile version change, and declares interfaces for
 * getting, setting and listing profile versions, the second adding a change event.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SoftMotion
{
	public class SoftMotionVersionChangeEventArgs: EventArgs
	{
		public Version Old { get; private set; }
		public Version New { get; private set; }

		public SoftMotionVersionChangeEventArgs(Version vOld, Version vNew)
		{
			// Version's == compares by value, so two equal versions, or two nulls, are rejected.
			if (vOld == vNew)
				throw new ArgumentException();
			Old = vOld;
			New = vNew;
		}
	}
	
	public interface ISoftMotionProfileMgr
    {
		Version CurrentVersion { get; set; }
		void SetNewestVersion();
		IEnumerable<Version> AvailableVersions { get; }
    }

	public interface ISoftMotionProfileMgr2 : ISoftMotionProfileMgr
    {
		event EventHandler<SoftMotionVersionChangeEventArgs> VersionChanged;
	}
}
