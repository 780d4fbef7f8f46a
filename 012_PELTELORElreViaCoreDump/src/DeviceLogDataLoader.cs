using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Reads the log of the device that the application runs on.
	/// </summary>
	internal class DeviceLogDataLoader
	{
		private readonly Guid _appGuid;

		public DeviceLogDataLoader(Guid appGuid)
		{
			_appGuid = appGuid;
		}

		private IDeviceLog DeviceLog
		{
			get
			{
				var app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
				return app?.OnlineDevice as IDeviceLog;
			}
		}

		/// <summary>
		/// No entries when the device is not known or keeps no log.
		/// </summary>
		public ILogEntry[] LoadLogEntries()
		{
			return DeviceLog?.ReadLogEntries() ?? new ILogEntry[0];
		}

		/// <summary>
		/// The names of the components by their id; components the device does not know are left out.
		/// </summary>
		public Hashtable LoadComponentNames(ArrayList cmpids)
		{
			var names = new Hashtable();
			var log = DeviceLog;
			if (log == null)
			{
				return names;
			}
			foreach (uint cmpid in cmpids)
			{
				string name = log.GetComponentName(cmpid);
				if (name != null)
				{
					names[cmpid] = name;
				}
			}
			return names;
		}
	}
}
