// Stands in for the host framework's ITaskObject4.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
	public interface ITaskObject4 : ITaskObject, IObject
	{
		new KindOfTask KindOf { get; set; }

		new string Interval { get; set; }

		new string IntervalUnit { get; set; }

		string Name { get; }

		string Priority { get; set; }

		string Event { get; set; }

		Guid EventPOUGuid { get; }

		string ExternalEvent { get; set; }

		IPouObject CreatePOU(string stPouName);

		int Core { get; set; }

		string ParentSynchronTask { get; set; }

		ITaskWatchdog Watchdog { get; }
	}
}
