/*
 * Runs the helper services against the host's component manager over objects each test adds
 * itself. Services are taken either as shared components by interface or through a referenced
 * scope. NewProject puts an application with a PLC_PRG under it into a project handle of the
 * test's own, so tests do not see each other's objects. The compile test and the two device tests
 * put back what they change in shared state in finally blocks: the event manager's compile
 * handlers, the primary project and the device repository. The plain object types give the object
 * manager the least an IObject needs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Devices.Services;
using CdsObjectsHelper.Devices.Values;
using CdsObjectsHelper.Gvls.Services;
using CdsObjectsHelper.LanguageModel.Actions;
using CdsObjectsHelper.Messages;
using CdsObjectsHelper.Objects;
using CdsObjectsHelper.Objects.Services;
using CdsObjectsHelper.Online;
using CdsObjectsHelper.Pous;
using CdsObjectsHelper.Pous.Services;
using CdsObjectsHelper.Tasks.Service;
using CdsObjectsHelper.Verifications;
using CodeObject;
using DependencyInjection;
using DependencyInjection.Services;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Has no embedded objects, unique id generator or position text and an empty content string,
	/// and accepts every parent and every name.
	/// </summary>
	public class CdsPlainObject : IObject
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;
		public string GetPositionText(long nPosition) => null;
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
		public bool CanRename => true;
		public bool AcceptsParentObject(IObject parentObject) => true;
		public bool CheckName(string stName) => true;
	}

	/// <summary>
	/// Only the IApplicationObject marker sets this apart from CdsPlainObject; the tests expect the
	/// finder to take it as the application of the objects under it.
	/// </summary>
	public class CdsApplication : CdsPlainObject, IApplicationObject { }

	[TypeGuid("{7D3A9C21-5E84-4B6F-A1C0-2F9E8B7D6A53}")]
	public class CdsRecordingVerifier : IOnBeforeCompileVerifier
	{
		/// <summary>
		/// Static, so the compile test can read what the verifier saw after the handlers ran; the
		/// value stays from one run to the next.
		/// </summary>
		public static ObjectRef? Verified;

		public void VerifyBeforeCompile(IVerifyContext context) => Verified = context.Finder.ApplicationRef;
	}

	public class CdsObjectsHelperTests
	{
		/// <summary>
		/// Takes the shared instance of the first implementation found for T; First throws
		/// InvalidOperationException when none is found.
		/// </summary>
		private static T Component<T>() => (T)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(T)).First());

		/// <summary>
		/// The referenced-scope runner comes from the service manager's service provider, not from
		/// the component lookup that Component uses.
		/// </summary>
		private static IRunReferencedScope Scope() =>
			(IRunReferencedScope)ComponentManager.Singleton.GetSystemInstance<IServiceManager>().ServiceProvider.GetService(typeof(IRunReferencedScope));

		/// <summary>
		/// Adds an application at the top of the project (parent Guid.Empty) and a plain PLC_PRG
		/// under it; the handle given decides which project both go into.
		/// </summary>
		private static (int Handle, Guid App, Guid Pou) NewProject(int handle)
		{
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid app = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new CdsApplication(), "Application", -1);
			Guid pou = mgr.AddObject(handle, app, Guid.NewGuid(), new CdsPlainObject(), "PLC_PRG", -1);
			return (handle, app, pou);
		}

		private enum Mode { Off = 0, On = 1 }

		[Fact]
		public void ValueParserAndManager_ParseParameterTextThroughTheTypedConverters()
		{
			IValueParser parser = Component<IValueParser>();
			Assert.True(parser.TryParseInt32("42", out int number) && number == 42);
			Assert.True(parser.TryParseBool("1", out bool flag) && flag);
			// "1" parses as true, but "2" is neither true nor false and fails.
			Assert.False(parser.TryParseBool("2", out _));
			Assert.True(Component<IValueManager>().GetConverter<Mode>().TryParse("1", out Mode mode) && mode == Mode.On);
		}

		[Fact]
		public void NamingServices_MakeIdentifiersAndUniqueNamesUnderAParent()
		{
			var project = NewProject(1001);
			// Worked example: "1st Device - A" gets a leading underscore because it starts with a
			// digit, and the run " - " becomes one underscore, giving "_1st_Device_A".
			Assert.Equal("_1st_Device_A", Component<IRebuildAsIdentifierName>().Execute("1st Device - A"));
			// PLC_PRG is already under the application, so the unique name adds the number 1.
			Assert.Equal("PLC_PRG1", Component<IGetUniqueObjectName>().Execute(new ObjectRef(project.Handle, project.App), Guid.Empty, "PLC_PRG"));
		}

		[Fact]
		public void Finder_InAReferencedScope_FindsTheApplicationOfTheReference()
		{
			var project = NewProject(1002);
			// The scope is opened on the POU, yet ApplicationRef names the application above it.
			ObjectRef appRef = Scope().Execute<IFinder, ObjectRef>(new ObjectRef(project.Handle, project.Pou), finder => finder.ApplicationRef);
			Assert.Equal(new ObjectRef(project.Handle, project.App), appRef);
			// The stub carries the same GUID it was asked for.
			Assert.Equal(project.Pou, Component<IStubber>().ToStub(project.Handle, project.Pou).ObjectGuid);
		}

		// The event manager hands on the host's compile events (092's test); here it raises its own, to
		// an instance of the plug-in's own, whose handlers are taken off again.
		[Fact]
		public void Compiling_RunsThePlugInVerifiersWithTheFinderOfTheApplication()
		{
			var project = NewProject(1003);
			var events = ComponentManager.Singleton.GetSystemInstance<CodeBase.CommonInterfaces.IEventManager>();
			var field = events.GetType().GetField("BeforeCompile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			var afterField = events.GetType().GetField("AfterCompile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// The handlers present before the test are kept, both to restore them and to single
			// out, by Delegate.Remove, the ones the initialization adds.
			object before = field.GetValue(events), after = afterField.GetValue(events);
			var projects = (PELTELOR.ElreVia.Core.HostProjects)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects;
			PELTELOR.ElreVia.Core.IProject oldPrimary = projects.PrimaryProject;
			// The primary project points at this test's handle while the compile event runs.
			projects.PrimaryProject = new PELTELOR.ElreVia.Core.HostProject { Handle = project.Handle };
			try
			{
				((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.CreateInstance(new Guid("{216F23EB-6237-45F3-ADC8-5047DB5643DF}"))).OnAllSystemInstancesAvailable();
				((CompileEventHandler)Delegate.Remove((Delegate)field.GetValue(events), (Delegate)before))(events, new CompileEventArgs(project.App));
			}
			finally
			{
				// Restoring both fields takes the handlers added here off the shared event manager
				// again.
				field.SetValue(events, before);
				afterField.SetValue(events, after);
				projects.PrimaryProject = oldPrimary;
			}
			Assert.Equal(new ObjectRef(project.Handle, project.App), CdsRecordingVerifier.Verified);
		}

		[Fact]
		public void MessageFactory_PlacesTheFormattedTextAtTheSourcePosition()
		{
			var objectRef = new ObjectRef(1004, Guid.NewGuid());
			// Position 12, offset 3 and length 5 come out unchanged; the text is formatted with
			// its arguments, "{0} is {1}" with x and 7 giving "x is 7".
			ISourcePosition position = Component<ISourcePositionFactory>().Create(objectRef, 12, 3, 5);
			IMessage message = Component<IMessageFactory>().Create(position, Severity.Error, "{0} is {1}", "x", 7);
			Assert.Equal((objectRef.ObjectGuid, 12L, (short)3, (short)5, "x is 7"), (message.ObjectGuid, message.Position, message.PositionOffset, message.Length, message.Text));
		}

		[Fact]
		public void CheckIfLoggedIn_FollowsTheOnlineStateOfTheApplication()
		{
			var project = NewProject(1005);
			IMetaObjectStub pouStub = Stubber.ToStub(project.Handle, project.Pou);
			ICheckIfLoggedIn check = Component<ICheckIfLoggedIn>();
			// The application starts logged out, and the check on the POU follows its
			// application's online state.
			Assert.False(check.Execute(pouStub));
			((HostOnlineApplication)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(project.App)).IsLoggedIn = true;
			Assert.True(check.Execute(pouStub));
		}

		[Fact]
		public void ObjectServices_AddTaskConfigTaskAndAPouInAFolderPathAndMoveAnObjectThere()
		{
			var project = NewProject(1006);
			var appRef = new ObjectRef(project.Handle, project.App);
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// The task configuration is added before the task, and the task ends up under it, as
			// the full name below shows.
			Scope().Execute<IAddNewTaskConfigToProject>(appRef, service => service.Execute("Task Configuration"));
			ObjectRef task = Scope().Execute<IAddNewTaskToProject, ObjectRef>(appRef, service => service.Execute("MainTask"));
			// In "Programs//Main/" the empty segments from the double and trailing slash add no
			// folders, so the POU lands in Programs, then Main.
			ObjectRef pou = Scope().Execute<IAddNewPouToProject, ObjectRef>(appRef, service => service.Execute("Programs//Main/", "Main_PRG", "PROGRAM Main_PRG", IecLanguage.ST));
			Assert.Equal("Application.Task Configuration.MainTask", mgr.GetDottedFullName(task.ProjectHandle, task.ObjectGuid));
			Assert.Equal("Application.Programs.Main.Main_PRG", mgr.GetDottedFullName(pou.ProjectHandle, pou.ObjectGuid));
			Assert.Equal("PROGRAM Main_PRG", ((HostPOUObject)mgr.GetObjectToRead(pou.ProjectHandle, pou.ObjectGuid).Object).DeclarationText);

			Guid folder = mgr.GetMetaObjectStub(pou.ProjectHandle, pou.ObjectGuid).ParentObjectGuid;
			Component<IMoveObjectInProject>().Execute(new ObjectRef(project.Handle, project.Pou), new ObjectRef(project.Handle, folder));
			Assert.Equal("Application.Programs.Main.PLC_PRG", mgr.GetDottedFullName(project.Handle, project.Pou));
			// A target in another project handle is refused with ArgumentException.
			Assert.Throws<ArgumentException>(() => Component<IMoveObjectInProject>().Execute(new ObjectRef(project.Handle, project.Pou), new ObjectRef(project.Handle + 1, folder)));
		}

		[Fact]
		public void ObjectServices_FillTheApplicationThatTheHostGivesANewPlc()
		{
			const int handle = 1008;
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IDeviceRepository5 repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// Installs a device of type 4096, id "0000 1008" and name PLC; the version the
			// repository reports is kept for the removal in finally.
			string version = repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>" +
				"<Id>0000 1008</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>PLC</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false).Version;
			try
			{
				// With no name and parent Guid.Empty the device takes the name PLC from its
				// DeviceInfo; the full names below show Plc Logic and Application under it.
				ObjectRef plc = Component<IAddNewDeviceToProject>().Execute(new ObjectRef(handle, Guid.Empty), null, 4096, "0000 1008");
				IMetaObjectStub appStub = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(Stubber.ToStub(handle, plc.ObjectGuid))
					.GetChild<IApplicationObject>();
				var app = new ObjectRef(handle, appStub.ObjectGuid);
				Scope().Execute<IAddNewTaskConfigToProject>(app, service => service.Execute("Task Configuration"));
				ObjectRef task = Scope().Execute<IAddNewTaskToProject, ObjectRef>(app, service => service.Execute("MainTask"));
				// An empty folder path puts each POU straight under the application.
				ObjectRef[] pous = new[] { "Main_PRG", "Aux_PRG" }.Select(name => Scope().Execute<IAddNewPouToProject, ObjectRef>(app, service => service.Execute("", name, "PROGRAM " + name, IecLanguage.ST))).ToArray();
				ObjectRef gvl = Scope().Execute<IAddNewGvlToProject, ObjectRef>(app, service => service.Execute("", "GVL"));
				Assert.Equal(new[] { "PLC.Plc Logic.Application.Task Configuration.MainTask", "PLC.Plc Logic.Application.Main_PRG", "PLC.Plc Logic.Application.Aux_PRG", "PLC.Plc Logic.Application.GVL" },
					new[] { task, pous[0], pous[1], gvl }.Select(o => mgr.GetDottedFullName(handle, o.ObjectGuid)));
				Assert.Equal("PROGRAM Aux_PRG", ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)((IPOUObject)mgr.GetObjectToRead(handle, pous[1].ObjectGuid).Object).Interface).TextDocument.Text);
				// A new GVL's interface starts as an empty VAR_GLOBAL block, while the POU's holds
				// its declaration text.
				Assert.Equal("VAR_GLOBAL\nEND_VAR\n", ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)((PELTELOR.ElreVia.GVLObject.IGVLObject)mgr.GetObjectToRead(handle, gvl.ObjectGuid).Object).Interface).TextDocument.Text);
			}
			finally
			{
				// Removes the imported device, so the repository is as before for other tests.
				repository.RemoveDevice(repository.CreateDeviceIdentification(4096, "0000 1008", version), repository.Sources[0], false);
			}
		}

		[Fact]
		public void DeviceServices_AddTheNewestInstalledVersionUnderAUniqueNameFromItsDeviceInfo()
		{
			var project = NewProject(1007);
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IDeviceRepository5 repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// Imports one version of the same device and returns the version string the repository
			// records, which the finally block uses to remove it.
			Func<string, string> install = version => repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes(
				"<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>0000 1007</Id><Version>" + version +
				"</Version></DeviceIdentification><DeviceInfo><Name>IO Unit - A</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false).Version;
			// A version that does not parse, installed last, does not displace the newest one.
			string[] versions = { install("1.2.0.0"), install("1.10.0.0"), install("1.9.0.0"), install("1.0.0-beta") };
			try
			{
				// A device object made directly to be the parent; its own identification, id "0000
				// 1000", is not installed by this test.
				var plc = new ObjectRef(project.Handle, mgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new HostDeviceObject(repository.CreateDeviceIdentification(4096, "0000 1000", "1.0")), "PLC", -1));
				ObjectRef first = Component<IAddNewDeviceToProject>().Execute(plc, null, 4096, "0000 1007");
				// A name of only a space is treated like null: both devices take the name from
				// DeviceInfo, and the second gets the suffix 1.
				ObjectRef second = Component<IAddNewDeviceToProject>().Execute(plc, " ", 4096, "0000 1007");
				Assert.Equal(new[] { "IO_Unit_A", "IO_Unit_A1" }, new[] { first, second }.Select(device => mgr.GetMetaObjectStub(project.Handle, device.ObjectGuid).Name));
				Assert.Equal("1.10.0.0", ((IDeviceObject)mgr.GetObjectToRead(project.Handle, first.ObjectGuid).Object).DeviceIdentification.Version);
				// With IO_Unit_A and IO_Unit_A1 taken, the next free name is IO_Unit_A2.
				Assert.Equal("IO_Unit_A2", Component<IGetUniqueDeviceName>().Execute(plc, "IO_Unit_A"));
			}
			finally
			{
				// Removes each installed version by the version string the repository returned for
				// it.
				foreach (string version in versions)
					repository.RemoveDevice(repository.CreateDeviceIdentification(4096, "0000 1007", version), repository.Sources[0], false);
			}
		}
	}
}
