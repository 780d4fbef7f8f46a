// Stands in for the host framework's IPouObject (a POU called by a task).
using System;

namespace PELTELOR.ElreVia.TaskConfig
{
	public interface IPouObject
	{
		string Name { get; set; }

		long Id { get; }

		string Comment { get; set; }
	}
}
