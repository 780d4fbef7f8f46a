// Stands in for the host framework's IVisibleEditor.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IVisibleEditor
	{
		bool IsHidden { get; set; }
	}
}
