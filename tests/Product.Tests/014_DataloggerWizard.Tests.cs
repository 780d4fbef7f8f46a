/*
 * Tests the datalogger wizard: its object factory, the wizard page and configuration dialog that
 * follow the program's creation, and the code generator that writes the program's declaration and
 * body. The shared helpers are internal and generic over the dialog type. They build the needed
 * object tree under a project handle, make a project with that handle primary, and drive the page
 * by disposing it while a timer answers each dialog. They restore the old primary project in
 * finally blocks. Each test uses its own handle, so objects one test adds never meet another's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DataloggerWizard;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// An otherwise empty object that implements IApplicationObject, enough for the factory to see
	/// an application as the parent.
	/// </summary>
	public class DataloggerApplication014 : HostObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject { }

	public class DataloggerWizardTests
	{
		/// <summary>
		/// The component manager creates the datalogger factory from this Guid.
		/// </summary>
		private static readonly Guid FactoryGuid = new Guid("2433AB9F-D760-484D-830A-AB5F1EA7F0B9");

		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		[Fact]
		public void Factory_IsOfferedUnderTheApplicationOfATarget_AndCreatesTheProgramNamedOnItsPage()
		{
			var factory = (DataloggerObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
			IsOfferedOnlyUnderAnApplicationOfAController(1401, factory);

			factory.ObjectNameControl.Text = "Logger";
			// Create takes the program name from the name control's text.
			var pou = (HostPOUObject)factory.Create();
			Assert.Equal("PROGRAM Logger\nVAR\nEND_VAR\n", pou.DeclarationText);
			Assert.Equal("Datalogger", factory.ObjectBaseName);
			// Four arguments are too few; five pass the count check, but this set fails when
			// executed.
			Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new string[4]));
			Assert.Throws<BatchExecutionException>(() => factory.Create(new[] { "", Guid.NewGuid().ToString(), "", "", "4" }));
		}

		// The factory is offered under the application of a controller of the family (PLC-086), not under another's, nor under the controller.
		internal static void IsOfferedOnlyUnderAnApplicationOfAController(int nHandle, IObjectFactory factory)
		{
			// Both controllers are of type 4096 and differ only in id, and only "PLC-086" is of
			// the family.
			Guid plc = NextoVickieTests.AddDevice(nHandle, Guid.Empty, 4096, "PLC-086");
			Guid app = ObjectMgr.AddObject(nHandle, plc, Guid.NewGuid(), new DataloggerApplication014(), "Application", -1);
			Guid other = NextoVickieTests.AddDevice(nHandle, Guid.Empty, 4096, "PLC-OTHER");
			Guid otherApp = ObjectMgr.AddObject(nHandle, other, Guid.NewGuid(), new DataloggerApplication014(), "Application", -1);
			try
			{
				Assert.True(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(nHandle, app).Object));
				Assert.False(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(nHandle, otherApp).Object));
				Assert.False(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(nHandle, plc).Object));
			}
			finally
			{
				// Removing both devices in finally keeps handle 1401 clear of them even when an
				// assertion fails.
				ObjectMgr.RemoveObject(nHandle, plc);
				ObjectMgr.RemoveObject(nHandle, other);
			}
		}

		// As the host's new-object dialog does: the wizard page of the factory's program, just added, is shown and closed; each
		// configuration dialog (a TForm) that opens meanwhile is answered.
		private static void CloseWizardPage<TForm>(int nHandle, IObjectFactory factory, Control wizardPage, Guid pou, Action<TForm> answer) where TForm : Form
		{
			// A WinForms timer ticks on this thread's message loop, so every 50 ms while a modal
			// dialog's loop runs, each open TForm is answered.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (TForm form in Application.OpenForms.OfType<TForm>().ToArray())
					answer(form);
			};
			try
			{
				// The timer has to be running before the page is disposed, because the dialog
				// opens while the page closes and would otherwise get no answer.
				factory.ObjectCreated(nHandle, pou);
				wizardPage.CreateControl();
				timer.Start();
				wizardPage.Dispose();
			}
			finally
			{
				// Disposing the timer stops any further ticks once the page is gone.
				timer.Dispose();
			}
		}

		// The wizard page of a program of the given name, just added in the primary project of the given handle, is closed and its
		// configuration dialog cancelled; the test gets the dialogs' texts and whether the program is kept.
		internal static (string[], bool) CancelWizard<TForm>(int nHandle, IObjectFactory factory, Control wizardPage, string stName) where TForm : Form
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			// The program is added at the top of the handle's tree under a new Guid.
			Guid pou = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new HostPOUObject(), stName, -1);
			var dialogs = new List<string>();
			try
			{
				// The factory works on the primary project, so a project with this handle is made
				// primary until the finally block restores the old one.
				projects.PrimaryProject = new HostProject { Handle = nHandle };
				CloseWizardPage<TForm>(nHandle, factory, wizardPage, pou, form =>
				{
					dialogs.Add(form.Text);
					form.DialogResult = DialogResult.Cancel;
				});
			}
			finally
			{
				projects.PrimaryProject = old;
			}
			// ExistsObject is read after the old project is restored; false means the wizard
			// removed the program.
			return (dialogs.ToArray(), ObjectMgr.ExistsObject(nHandle, pou));
		}

		// In the primary project of the given handle, a controller (its description imported, added by the add-device command) whose
		// application, built, has a MainTask; the factory's program, named on its page, is added to the application and its wizard page
		// closed, the configuration dialog filled in and confirmed. The test gets the program as written and the MainTask's programs.
		internal static (HostPOUObject, string[]) ConfirmWizard<TForm>(int nHandle, IObjectFactory factory, Control nameControl, Control wizardPage, string stName, Action<TForm> fill) where TForm : Form
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			// Each handle gets its own device id, such as "1404 0001" for handle 1404, so imports
			// made by different tests do not collide.
			var cpu = repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>"
				+ $"<Id>{nHandle} 0001</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>CPU</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			try
			{
				projects.PrimaryProject = new HostProject { Handle = nHandle };
				var addDevice = (CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)).First());
				// The add-device service adds the controller at the project root; its PLC logic
				// child holds the application looked up next.
				IMetaObjectStub plc = CodeObject.Stubber.ToStub(nHandle, addDevice.Execute(new CodeObject.ObjectRef(nHandle, Guid.Empty), null, 4096, $"{nHandle} 0001").ObjectGuid);
				IMetaObjectStub app = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(plc));
				Func<Guid, IObject> create = guid => ComponentManager.Singleton.CreateInstance<IObjectFactory>(guid).Create();
				// The task configuration and MainTask come from their own factories and are added
				// under the application before the build, which must succeed.
				Guid taskConfig = ObjectMgr.AddObject(nHandle, app.ObjectGuid, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskConfigurationFactoryGuid), "Task Configuration", -1);
				Guid task = ObjectMgr.AddObject(nHandle, taskConfig, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskObjectFactoryGuid), "MainTask", -1);
				Assert.True(((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Build(nHandle, app.ObjectGuid));

				// The name control's text becomes the program name when factory.Create runs.
				nameControl.Text = stName;
				Guid pou = ObjectMgr.AddObject(nHandle, app.ObjectGuid, Guid.NewGuid(), factory.Create(), stName, -1);
				CloseWizardPage<TForm>(nHandle, factory, wizardPage, pou, form =>
				{
					fill(form);
					form.DialogResult = DialogResult.OK;
				});

				// Both objects are read after the dialog is confirmed, so they show what the
				// wizard wrote.
				return ((HostPOUObject)ObjectMgr.GetObjectToRead(nHandle, pou).Object,
					((PELTELOR.ElreVia.TaskConfig.ITaskObject)ObjectMgr.GetObjectToRead(nHandle, task).Object).POUs.Select(called => called.Name).ToArray());
			}
			finally
			{
				projects.PrimaryProject = old;
				// The imported device is removed from the first source even when the test fails.
				repository.RemoveDevice(cpu, repository.Sources[0], false);
			}
		}

		// An application of the given handle, which knows one variable, Known: every other name is new to it.
		internal static Guid ApplicationKnowingOneVariable(int nHandle)
		{
			// The precompile context is built from a dictionary of members. GetIdentifierInfo
			// returns one variable for "Known" and an empty array for any other name, and the
			// generator treats an empty array as an unknown name.
			Guid app = ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new DataloggerApplication014(), "Application", -1);
			((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).PrecompileContexts[app] = LmObject.Of<IPreCompileContext>(new Dictionary<string, object>
			{
				["GetIdentifierInfo"] = (Func<Guid, string, IIdentifierInfo[]>)((guid, name) => name == "Known"
					? new[] { LmObject.Of<IIdentifierInfo>(new Dictionary<string, object> { ["Variable"] = LmObject.Of<IVariable>(new Dictionary<string, object>()) }) }
					: new IIdentifierInfo[0]),
			});
			return app;
		}

		[Fact]
		public void ClosingTheWizardPage_CancellingTheConfigurationDialogRemovesTheCreatedProgram()
		{
			var factory = (DataloggerObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
			(string[] dialogs, bool kept) = CancelWizard<DataloggerWizardConfigurationPageForm>(1402, factory, factory.WizardPage, "Logger");
			Assert.Equal(new[] { "Datalogger Configuration" }, dialogs);
			// Cancelling the dialog removes the program that was just added.
			Assert.False(kept);
		}

		[Fact]
		public void ConfirmingTheWizard_WritesTheProgramIntoANewPouOfTheBuiltApplicationAndAddsItToTheMainTask()
		{
			var factory = (DataloggerObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
			(HostPOUObject read, string[] called) = ConfirmWizard<DataloggerWizardConfigurationPageForm>(1404, factory, factory.ObjectNameControl, factory.WizardPage, "Logger",
				form => form.Controls.Find("singleLineMappingDone", true).Single().Text = "xLogDone");
			// The text set in singleLineMappingDone names the variable that receives the
			// datalogger's Done output.
			Assert.Contains("\txLogDone: BOOL;", read.DeclarationText);
			Assert.Contains("xLogDone := Datalogger.Done;", ((PELTELOR.ElreVia.STObject.ISTImplementationObject)read.Implementation).TextDocument.Text);
			// MainTask now calls exactly the new program.
			Assert.Equal(new[] { "Logger" }, called);
		}

		[Fact]
		public void CodeGenerator_DeclaresTheUnknownTagsAndCallsTheDataloggerWithTheConfiguredInputs()
		{
			Guid app = ApplicationKnowingOneVariable(1403);
			Guid pou = ObjectMgr.AddObject(1403, app, Guid.NewGuid(), new HostPOUObject(), "Logger", -1);
			var parameters = new DataloggerParameters
			{
				ConfigurationParameters = new ConfigurationParameters { FileName = "log", RecInterval = "500", StorageMode = "USB", Trigger = "GVL.xStart", CommaDelimiter = true },
				DiagnosticsParameters = new DiagnosticsParameters { Done = "xLogDone", Error = "Known" },
			};
			// InputsParameters has a non-public setter, so it is set by reflection; the middle
			// input has no tag.
			typeof(DataloggerParameters).GetProperty("InputsParameters", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(parameters, new List<InputParameters>
			{
				new InputParameters { Header = "Level", InputTag = "Known" },
				new InputParameters { Header = "Spare" },
				new InputParameters { Header = "Flow", InputTag = "rFlow" },
			});
			Type generator = typeof(DataloggerParameters).Assembly.GetType("DataloggerWizard.CodeGenerator");
			try
			{
				string declaration = (string)generator.GetMethod("GeneratePouDeclaration").Invoke(null, new object[] { parameters, ObjectMgr.GetMetaObjectStub(1403, pou) });
				string implementation = (string)generator.GetMethod("GeneratePouImplementation").Invoke(null, new object[] { parameters });
				// The file header joins all three headers, including Spare.
				Assert.Equal("Level,Spare,Flow", parameters.FileHeader);
				Assert.StartsWith("PROGRAM Logger\r\nVAR\r\n".Replace("\r\n", Environment.NewLine), declaration);
				Assert.Contains("\tsFileName: STRING := 'log';", declaration);
				Assert.Contains("\ttRecInterval: TIME := T#500ms;", declaration);
				Assert.Contains("\teStorageMode: LibDatalogger.STORAGE_MODE := LibDatalogger.USB;", declaration);
				Assert.Contains("\tENABLE: BOOL := True;", declaration);
				Assert.Contains("\txLogDone: BOOL;", declaration);
				// Unknown tags are declared, xLogDone as BOOL and rFlow as STRING. Known exists in
				// the application and is not declared, and GVL.xStart is not declared either.
				Assert.Contains("\trFlow : STRING;", declaration);
				Assert.DoesNotContain("Known", declaration);
				Assert.DoesNotContain("xStart", declaration);
				Assert.Contains("xTrigger := GVL.xStart,", implementation);
				// Inputs are numbered by position, so the untagged Spare leaves out Input002, and
				// each tag is wrapped in ANY_TO_REAL.
				Assert.Contains("Input001 := ANY_TO_REAL(Known)," + Environment.NewLine + "Input003 := ANY_TO_REAL(rFlow),", implementation);
				Assert.Contains("xLogDone := Datalogger.Done;", implementation);
				Assert.Contains("Busy := Datalogger.Busy;", implementation);
				// The Error output is written to Known, the configured error variable.
				Assert.Contains("Known := Datalogger.Error;", implementation);
			}
			finally
			{
				((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).PrecompileContexts.Remove(app);
			}
		}
	}
}
