// Stands in for the host framework's INotifyOnVisibilityChanged.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface INotifyOnVisibilityChanged
	{
	}
}
