// Stands in for the host framework's OnlineState: the application and the instance path that an editor shows online.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public struct OnlineState
	{
		/// <summary>
		/// The application that is online, or Guid.Empty when the editor is offline.
		/// </summary>
		public Guid OnlineApplication;

		public string InstancePath;
	}
}
