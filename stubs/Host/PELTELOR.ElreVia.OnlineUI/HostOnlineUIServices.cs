// Stands in for the host framework's online UI services: the system instance of IOnlineUIServices3; it keeps which applications the user interface shows logged in and whether online modification is allowed.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineUI
{
	[SystemInterface("PELTELOR.ElreVia.OnlineUI.IOnlineUIServices")]
	public class HostOnlineUIServices : IOnlineUIServices3
	{
		/// <summary>
		/// The applications that the user interface shows logged in.
		/// </summary>
		public HashSet<Guid> ShownOnline { get; } = new HashSet<Guid>();

		/// <summary>
		/// How many online modifications are allowed at present.
		/// </summary>
		public int AllowOnlineModification { get; private set; }

		/// <summary>
		/// Shows the logged-in application online; one that is not logged in cannot be.
		/// </summary>
		public void Login(Guid applicationGuid)
		{
			if (!ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(applicationGuid).IsLoggedIn)
				throw new DeviceNotConnectedException("No controller is connected.");
			ShownOnline.Add(applicationGuid);
		}

		/// <summary>
		/// The object is shown in the state of the logged-in application above it, without an instance path.
		/// </summary>
		public bool SelectOnlineState(int nProjectHandle, Guid objectGuid, out OnlineState onlineState)
		{
			onlineState = new OnlineState();
			PELTELOR.ElreVia.Core.Objects.IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			IOnlineManager onlineManager = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			for (Guid guid = objectGuid; guid != Guid.Empty; guid = objectManager.GetMetaObjectStub(nProjectHandle, guid).ParentObjectGuid)
			{
				if (onlineManager.GetApplication(guid).IsLoggedIn)
				{
					onlineState.OnlineApplication = guid;
					return true;
				}
			}
			return false;
		}

		public void BeginAllowOnlineModification()
		{
			AllowOnlineModification++;
		}

		public void EndAllowOnlineModification()
		{
			AllowOnlineModification--;
		}
	}
}
