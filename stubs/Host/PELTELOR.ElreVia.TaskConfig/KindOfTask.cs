// Stands in for the host framework's KindOfTask.

namespace PELTELOR.ElreVia.TaskConfig
{
	public enum KindOfTask
	{
		Cyclic, Event, External, Freewheeling, SoftMotion, INT,
		Free = Freewheeling
	}
}
