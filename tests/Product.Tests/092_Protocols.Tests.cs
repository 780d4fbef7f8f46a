/*
 * Exercises three host features inside the running program: flags that block changes to objects, a
 * per-group device limit checked when the application is built, and the event manager passing on
 * build events. Every system instance comes from the shared ComponentManager, so state such as the
 * primary project, the frame and event subscriptions is process-wide. Each test saves what it
 * swaps and puts it back in a finally block. Started fetches the requested instance and, on its
 * first use only, also fetches the event manager and the modification guard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.CommonInterfaces;
using CodeBase.Guids;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using Protocols.PreventModification;
using Xunit;

namespace Product.Tests
{
	public class ProtocolsTests
	{
		/// <summary>
		/// Static, so the extra fetches in Started happen once per process, not once per test.
		/// </summary>
		private static bool s_started;

		/// <summary>
		/// The host lets the system instances finish their set-up once, after all of them exist.
		/// </summary>
		private static T Started<T>() where T : class
		{
			T instance = ComponentManager.Singleton.GetSystemInstance<T>();
			if (!s_started)
			{
				// Set before the fetches, so a fetch that throws is not tried again by a later
				// call.
				s_started = true;
				// Fetched after the requested instance, so both exist whichever test calls Started
				// first.
				ComponentManager.Singleton.GetSystemInstance<IEventManager>();
				ComponentManager.Singleton.GetSystemInstance<IPreventObjectModification>();
			}
			return instance;
		}

		[Fact]
		public void PreventObjectModification_CancelsTheFlaggedChangesAndDisablesTheirNavigatorCommands()
		{
			var prevent = Started<IPreventObjectModification>();
			var objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var engine = (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();
			var commands = (HostCommandManager)engine.CommandManager;
			var projects = (HostProjects)engine.Projects;
			IProject oldProject = projects.PrimaryProject;
			IFrame oldFrame = engine.Frame;
			// Two objects in project 9201: one is flagged below, the other is left unflagged to
			// show that unflagged objects can still be modified.
			Guid guid = objectMgr.AddObject(9201, Guid.Empty, Guid.NewGuid(), LmObject.Of<IObject>(new Dictionary<string, object>()), "Generated", -1);
			Guid free = objectMgr.AddObject(9201, Guid.Empty, Guid.NewGuid(), LmObject.Of<IObject>(new Dictionary<string, object>()), "Free", -1);
			try
			{
				// Protection holds only while a primary project with an active application is open.
				projects.PrimaryProject = new HostProject { Handle = 9201, ActiveApplication = Guid.NewGuid() };
				// The finally block ends with SuspendAll, so protection is switched back on here
				// before anything is flagged.
				prevent.ResumeAll();
				prevent.Add(9201, guid, ModificationOption.Modify | ModificationOption.Remove);
				// The stored option is the same combination that was passed to Add.
				Assert.Equal(ModificationOption.Modify | ModificationOption.Remove, prevent.GetModificationOption(9201, guid));

				Assert.Throws<PreventObjectModificationException>(() => objectMgr.GetObjectToModify(9201, guid));
				Assert.Throws<PreventObjectModificationException>(() => objectMgr.RemoveObject(9201, guid));
				// Rename is not among the flags set, and the rename goes through and shows up in
				// the stub's name.
				objectMgr.RenameObject(9201, guid, "Renamed");
				Assert.Equal("Renamed", objectMgr.GetMetaObjectStub(9201, guid).Name);
				objectMgr.GetObjectToModify(9201, free);

				// The host's protector refuses the removal of the flagged object.
				var protector = ComponentManager.Singleton.CreateInstance<IGeneratedObjectProtector>(new Guid("{dd963c34-221a-4c53-be42-674512e03fa2}"));
				// The arguments wrap a read copy of the flagged object, so the protector is
				// consulted without a modify request of its own.
				var args = new MetaObjectCancelEventArgs(objectMgr.GetObjectToRead(9201, guid));
				// The protector reports the refusal by setting args.Exception, not by throwing;
				// the sender may be null.
				protector.CheckPermissionToModify(null, args);
				Assert.IsType<PreventObjectModificationException>(args.Exception);

				// A suspended object can be changed.
				prevent.Suspend(guid);
				objectMgr.GetObjectToModify(9201, guid);
				// Resumed before the navigator checks so that they see the flags again.
				prevent.Resume(guid);

				// In the navigator, deleting a selected flagged object is disabled; adding below it is not (that needs Add too).
				engine.Frame = LmObject.Of<IFrame>(new Dictionary<string, object> { ["ActiveView"] = LmObject.Of<IView>(new Dictionary<string, object>(), typeof(INavigatorControl)) });
				((HostProject)projects.PrimaryProject).SelectedSVNodes = new[] { LmObject.Of<ISVNode>(new Dictionary<string, object> { ["ProjectHandle"] = 9201, ["ObjectGuid"] = guid }) };
				// The selected node points at the flagged object, and Remove is flagged, so Delete
				// is disabled.
				Assert.False(commands.IsCommandEnabled(CommandGuids.DeleteCommandGuid));
				Assert.True(commands.IsCommandEnabled(CommandGuids.AddObjectCommand));
				prevent.Add(9201, guid, ModificationOption.Modify | ModificationOption.Add);
				// Once Add is registered for the same object, the add command is disabled as well.
				Assert.False(commands.IsCommandEnabled(CommandGuids.AddObjectCommand));

				// A code object outside any controller has no table to hold a registered option.
				Guid loose = objectMgr.AddObject(9201, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.GVLObject.HostGVLObject(), "GVL_Loose", -1);
				// The GVL object sits at the project root (parent Guid.Empty), and registering it
				// throws ArgumentException.
				Assert.Throws<ArgumentException>(() => prevent.RegisterCodeObject(objectMgr.GetMetaObjectStub(9201, loose)));
			}
			finally
			{
				engine.Frame = oldFrame;
				projects.PrimaryProject = oldProject;
				// Protection is left suspended so that later tests can change objects in project
				// 9201.
				prevent.SuspendAll();
			}
		}

		/// <summary>
		/// Set once the verifier has been fetched. It is reset at the end of the build test after
		/// the verifier's handlers are removed.
		/// </summary>
		private static bool s_verifierStarted;

		[Fact]
		public void BuildingTheApplication_ReportsMoreDevicesOfAGroupThanThePlcsProtocolsItemAllows()
		{
			// Runs the once-only set-up in Started before the verifier is fetched.
			Started<IEventManager>();
			if (!s_verifierStarted)
			{
				s_verifierStarted = true;
				ComponentManager.Singleton.GetSystemInstance<Protocols.ProjectConstraints.ProjectConstraintsVerifier>();
			}
			// Project handle kept apart from the 9201 used by the other tests.
			const int handle = 9301;
			var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			// Builds a minimal device description of type 4096 whose Id and Name are the given id,
			// splices the custom XML into the Device element, and imports it into the repository's
			// first source.
			Func<string, string, PELTELOR.ElreVia.Core.Device.IDeviceIdentification> import = (id, custom) => repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(
				"<DeviceDescription xmlns=\"http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd\"><Device><DeviceIdentification><Type>4096</Type><Id>" + id
				+ "</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>" + id + "</Name></DeviceInfo>" + custom + "</Device></DeviceDescription>")), repository.Sources[0], "", false);
			// The CPU limits the group Slaves to one device and lists 9301 0002 as a member.
			var cpu = import("9301 0001", "<Custom><Protocols><MaxDevicesCount><DevicesGroup Name=\"Slaves\" MaxCount=\"1\"><Device DeviceId=\"9301 0002\"/></DevicesGroup></MaxDevicesCount></Protocols></Custom>");
			var slave = import("9301 0002", "");
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject oldPrimary = projects.PrimaryProject;
			var storage = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Messages.IMessageStorage>();
			try
			{
				var project = new HostProject { Handle = handle };
				projects.PrimaryProject = project;
				// Takes the first implementation found of the add-device service and uses its
				// shared instance.
				var addDevice = (CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)).First());
				CodeObject.ObjectRef plc = addDevice.Execute(new CodeObject.ObjectRef(handle, Guid.Empty), null, 4096, "9301 0001");
				// The active application is the application object under the PLC logic under the
				// new CPU device.
				project.ActiveApplication = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(
					CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(CodeObject.Stubber.ToStub(handle, plc.ObjectGuid))).ObjectGuid;
				var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
				addDevice.Execute(plc, null, 4096, "9301 0002");
				// One slave is within MaxCount 1, so the build succeeds.
				Assert.True(languageModel.Build(handle, project.ActiveApplication));

				addDevice.Execute(plc, null, 4096, "9301 0002");
				// A second slave makes 2 > 1, so the build fails and reports the message checked
				// below.
				Assert.False(languageModel.Build(handle, project.ActiveApplication));
				Assert.Contains(storage.GetMessages(new PELTELOR.ElreVia.Core.Messages.HostCompileMessageCategory()), m => m.Text == "The group Slaves allows at most 1 devices, but the project has 2.");
			}
			finally
			{
				projects.PrimaryProject = oldPrimary;
				storage.ClearMessages(new PELTELOR.ElreVia.Core.Messages.HostCompileMessageCategory());
				repository.RemoveDevice(cpu, repository.Sources[0], false);
				repository.RemoveDevice(slave, repository.Sources[0], false);
				// The verifier's handlers are this test's: later builds of other parts' tests run without them.
				object verifier = ComponentManager.Singleton.GetSystemInstance<Protocols.ProjectConstraints.ProjectConstraintsVerifier>();
				IEventManager events = ComponentManager.Singleton.GetSystemInstance<IEventManager>();
				// Each handler is rebuilt as a delegate bound to the verifier's method named "On"
				// plus the event name, so these method names must match the verifier's.
				foreach (string name in new[] { "BeforeCompile", "AfterCompile" })
				{
					System.Reflection.EventInfo e = typeof(IEventManager).GetEvent(name);
					e.RemoveEventHandler(events, Delegate.CreateDelegate(e.EventHandlerType, verifier, "On" + name));
				}
				s_verifierStarted = false;
			}
		}

		[Fact]
		public void EventManager_ForwardsTheLanguageModelsBuildEvents()
		{
			var events = Started<IEventManager>();
			var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			Guid app = Guid.NewGuid();
			var seen = new List<string>();
			// Each handler records its event name and whether the event carried the guid of the
			// application being compiled.
			CompileEventHandler before = (s, e) => seen.Add("before " + (e.ApplicationGuid == app));
			CompileEventHandler generated = (s, e) => seen.Add("generated " + (e.ApplicationGuid == app));
			// The application being compiled stands in the primary project, as the host compiles it.
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject oldPrimary = projects.PrimaryProject;
			projects.PrimaryProject = new HostProject { Handle = 9201 };
			// The application object is added to project 9201, which is now the primary project.
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(9201, Guid.Empty, app, new PELTELOR.ElreVia.ApplicationObject.HostApplicationObject(), "Application", -1);
			events.BeforeCompile += before;
			events.AfterGenerateCode += generated;
			try
			{
				languageModel.GenerateCode(app, false, false);
			}
			finally
			{
				// Unsubscribed before the assertion, so a failure does not leave handlers attached
				// for other tests.
				events.BeforeCompile -= before;
				events.AfterGenerateCode -= generated;
				projects.PrimaryProject = oldPrimary;
			}
			// The expected order is BeforeCompile first, then AfterGenerateCode, and both carry
			// the application's guid.
			Assert.Equal(new[] { "before True", "generated True" }, seen);
		}
	}
}
