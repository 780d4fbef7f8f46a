// Stands in for the host framework's ITaskConfigObject.
using System;

namespace PELTELOR.ElreVia.TaskConfig
{
	public interface ITaskConfigObject
	{
	}
}
