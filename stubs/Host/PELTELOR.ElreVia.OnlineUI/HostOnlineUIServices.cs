// Stands in for the host framework's online UI services: the system instance of IOnlineUIServices3; it keeps which applications the user interface shows logged in, puts the open editors of their objects online, and whether online modification is allowed.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;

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

		private bool _bListening;

		/// <summary>
		/// Shows the logged-in application online, and in its state each open editor of its project that is offline and whose
		/// object lies below it; one that is not logged in cannot be. A logout of the application shows them offline again.
		/// </summary>
		public void Login(Guid applicationGuid)
		{
			IOnlineManager onlineManager = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			if (!onlineManager.GetApplication(applicationGuid).IsLoggedIn)
				throw new DeviceNotConnectedException("No controller is connected.");
			ShownOnline.Add(applicationGuid);
			if (!_bListening)
			{
				onlineManager.AfterApplicationLogout += OnAfterApplicationLogout;
				_bListening = true;
			}
			PELTELOR.ElreVia.Core.Objects.IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			IEnumerable<IHasOnlineMode> editors = OpenEditors()
				.Where(view => view.Editor != null && objectManager.ExistsObject(view.Editor.ProjectHandle, applicationGuid) && objectManager.ExistsObject(view.Editor.ProjectHandle, view.Editor.ObjectGuid))
				.OfType<IHasOnlineMode>();
			foreach (IHasOnlineMode editor in editors.Where(editor => editor.OnlineState.OnlineApplication == Guid.Empty).ToArray())
			{
				OnlineState onlineState;
				if (editor.SelectOnlineState(this, out onlineState) && onlineState.OnlineApplication == applicationGuid)
					editor.OnlineState = onlineState;
			}
		}

		private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
		{
			ShownOnline.Remove(e.ObjectGuid);
			foreach (IHasOnlineMode editor in OpenEditors().OfType<IHasOnlineMode>().Where(editor => editor.OnlineState.OnlineApplication == e.ObjectGuid).ToArray())
				editor.OnlineState = new OnlineState();
		}

		/// <summary>
		/// The editor views open in the frame.
		/// </summary>
		private static IEnumerable<PELTELOR.ElreVia.Core.Views.IEditorView> OpenEditors()
		{
			PELTELOR.ElreVia.Core.Views.IFrame frame = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Frame;
			return frame == null ? Enumerable.Empty<PELTELOR.ElreVia.Core.Views.IEditorView>() : frame.GetEditorViews();
		}

		/// <summary>
		/// The object is shown in the state of the logged-in application above it; its instance path is the application's name and
		/// its own (a program's one instance), as the stand-in has no dialog to choose among the instances of a function block.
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
					onlineState.InstancePath = objectManager.GetMetaObjectStub(nProjectHandle, guid).Name + "." + objectManager.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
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
