// Stands in for the host framework's task object: it holds the settings set on it and the list of the POUs it calls.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	[TypeGuid("{98a2708a-9b18-4f31-82ed-a1465b24fa2d}")]
	public class HostTaskObject : HostObject, ITaskObject4
	{
		[DefaultSerialization("KindOf")]
		public KindOfTask KindOf { get; set; }

		[DefaultSerialization("Interval")]
		public string Interval { get; set; } = "20";

		[DefaultSerialization("IntervalUnit")]
		public string IntervalUnit { get; set; } = "ms";

		[DefaultSerialization("Priority")]
		public string Priority { get; set; } = "1";

		[DefaultSerialization("Event")]
		public string Event { get; set; } = string.Empty;

		public Guid EventPOUGuid => Guid.Empty;

		[DefaultSerialization("ExternalEvent")]
		public string ExternalEvent { get; set; } = string.Empty;

		[DefaultSerialization("Core")]
		public int Core { get; set; }

		[DefaultSerialization("ParentSynchronTask")]
		public string ParentSynchronTask { get; set; } = string.Empty;

		[DefaultSerialization("Watchdog")]
		private HostTaskWatchdog _watchdog = new HostTaskWatchdog();

		public ITaskWatchdog Watchdog => _watchdog;

		public string Name => MetaObject?.Name;

		[DefaultSerialization("POUs")]
		private HostPouObjectList _pous = new HostPouObjectList();

		public IPouObjectList POUs => _pous;

		public IPouObject CreatePOU(string stPouName)
		{
			return new HostTaskPouObject { Name = stPouName, Id = _pous.NextId() };
		}
	}
}
