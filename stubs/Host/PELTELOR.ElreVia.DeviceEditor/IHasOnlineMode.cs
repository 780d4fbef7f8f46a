// Stands in for the host framework's IHasOnlineMode.
using System;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// An editor view that the online user interface shows in the online state that it selects for the view's object.
	/// </summary>
	public interface IHasOnlineMode
	{
		bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState);

		OnlineState OnlineState { get; set; }
	}
}
