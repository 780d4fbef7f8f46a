// Stands in for the host framework's ITaskObject.
using System;

namespace PELTELOR.ElreVia.TaskConfig
{
	public interface ITaskObject
	{
		KindOfTask KindOf { get; }

		string Interval { get; }

		string IntervalUnit { get; }

		IPouObjectList POUs { get; }
	}
}
