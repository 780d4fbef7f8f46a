// Stands in for the host framework's IDriverInfo4.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo4 : IDriverInfo2
	{
		bool UpdateIOsInStop { get; set; }

		StopResetBehaviour StopResetBehaviourSetting { get; set; }

		string StopResetBehaviourUserProgram { get; set; }
	}
}
