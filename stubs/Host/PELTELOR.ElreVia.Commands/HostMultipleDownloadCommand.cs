// Stands in for the host framework's login command ("Multiple Download"): it builds each named application ("Device.Application") of the primary project and downloads it (telling before the login and before the download) to the simulated controller of its device, logging in.
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Commands
{
	[TypeGuid("{FE09B175-5F71-413a-B5ED-253520184B64}")]
	public class HostMultipleDownloadCommand : ICommand
	{
		/// <summary>
		/// The build menu's category: it builds the applications before it downloads them.
		/// </summary>
		public Guid Category => new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}");

		public string Name => "Multiple Download";

		public string Description => "Builds the applications and logs in to them";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject != null;

		public string[] BatchCommand => new[] { "online", "multipledownload" };

		/// <summary>
		/// The arguments are the applications' device-prefixed names and option flags (as "stay-logged-in"), which the simulated controller needs not.
		/// </summary>
		public void ExecuteBatch(params string[] arguments)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			if (project == null)
				throw new BatchExecutionException(BatchCommand, "There is no primary project.");
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			HostLanguageModelManager languageModels = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			IOnlineManager onlineManager = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			foreach (string stName in arguments.Where(a => !a.Contains("=") && a.Contains(".")))
			{
				Guid deviceGuid = Guid.Empty;
				Guid applicationGuid = objectManager.GetAllObjects(project.Handle).FirstOrDefault(g => PrefixedName(objectManager, project.Handle, g, out deviceGuid) == stName);
				if (applicationGuid == Guid.Empty)
					throw new BatchExecutionException(BatchCommand, "No application is named " + stName);
				// As the host does: the plug-ins are told before the login (they may still change the application) and, once it is built, before the download.
				OnlineCancelEventArgs login = new OnlineCancelEventArgs(applicationGuid);
				(onlineManager as HostOnlineManager)?.RaiseBeforeApplicationLogin(login);
				if (login.Cancel)
					throw new BatchExecutionException(BatchCommand, "The login to " + stName + " was cancelled.");
				if (!languageModels.Build(project.Handle, applicationGuid))
					throw new BatchExecutionException(BatchCommand, "The build of " + stName + " has errors.");
				HostOnlineApplication application = (HostOnlineApplication)onlineManager.GetApplication(applicationGuid);
				application.OnlineDevice = onlineManager.GetOnlineDevice(deviceGuid);
				OnlineCancelEventArgs download = new OnlineCancelEventArgs(applicationGuid);
				(onlineManager as HostOnlineManager)?.RaiseBeforeApplicationDownload(download);
				if (download.Cancel)
					throw new BatchExecutionException(BatchCommand, "The download of " + stName + " was cancelled.");
				application.Login();
			}
		}

		/// <summary>
		/// "Device.Application" for an application object (the names of it and the devices and applications above it), else null.
		/// </summary>
		private static string PrefixedName(IObjectManager objectManager, int nProjectHandle, Guid objectGuid, out Guid deviceGuid)
		{
			deviceGuid = Guid.Empty;
			IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (!typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
				return null;
			string stName = stub.Name;
			for (Guid parent = stub.ParentObjectGuid; parent != Guid.Empty; parent = stub.ParentObjectGuid)
			{
				stub = objectManager.GetMetaObjectStub(nProjectHandle, parent);
				bool bDevice = typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType);
				if (bDevice && deviceGuid == Guid.Empty)
					deviceGuid = parent;
				if (bDevice || typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(stub.ObjectType))
					stName = stub.Name + "." + stName;
			}
			return stName;
		}

		public bool IsVisible(bool bContextMenu) => !bContextMenu;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}
