// Stands in for the host framework's IViewInfo (how an open view can be opened again).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IViewInfo
	{
		Guid FactoryGuid { get; }

		string InstanceData { get; }
	}
}
