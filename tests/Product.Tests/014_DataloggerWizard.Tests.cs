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
	public class DataloggerApplication014 : HostObject, PELTELOR.ElreVia.ApplicationObject.IApplicationObject { }

	public class DataloggerWizardTests
	{
		private static readonly Guid FactoryGuid = new Guid("2433AB9F-D760-484D-830A-AB5F1EA7F0B9");

		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		[Fact]
		public void Factory_IsOfferedUnderTheApplicationOfATarget_AndCreatesTheProgramNamedOnItsPage()
		{
			var factory = (DataloggerObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
			Guid plc = NextoVickieTests.AddDevice(1401, Guid.Empty, 4096, "PLC-086");
			Guid app = ObjectMgr.AddObject(1401, plc, Guid.NewGuid(), new DataloggerApplication014(), "Application", -1);
			Guid other = NextoVickieTests.AddDevice(1401, Guid.Empty, 4096, "PLC-OTHER");
			Guid otherApp = ObjectMgr.AddObject(1401, other, Guid.NewGuid(), new DataloggerApplication014(), "Application", -1);
			Assert.True(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(1401, app).Object));
			Assert.False(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(1401, otherApp).Object));
			Assert.False(factory.AcceptsParentObject(ObjectMgr.GetObjectToRead(1401, plc).Object));

			factory.ObjectNameControl.Text = "Logger";
			var pou = (HostPOUObject)factory.Create();
			Assert.Equal("PROGRAM Logger\nVAR\nEND_VAR\n", pou.DeclarationText);
			Assert.Equal("Datalogger", factory.ObjectBaseName);
			Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new string[4]));
			Assert.Throws<BatchExecutionException>(() => factory.Create(new[] { "", Guid.NewGuid().ToString(), "", "", "4" }));
		}

		[Fact]
		public void ClosingTheWizardPage_CancellingTheConfigurationDialogRemovesTheCreatedProgram()
		{
			var factory = (DataloggerObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			Guid pou = ObjectMgr.AddObject(1402, Guid.Empty, Guid.NewGuid(), new HostPOUObject(), "Logger", -1);
			var dialogs = new List<string>();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms.OfType<DataloggerWizardConfigurationPageForm>().ToArray())
				{
					dialogs.Add(form.Text);
					form.DialogResult = DialogResult.Cancel;
				}
			};
			try
			{
				projects.PrimaryProject = new HostProject { Handle = 1402 };
				factory.ObjectCreated(1402, pou);
				factory.WizardPage.CreateControl();
				timer.Start();
				factory.WizardPage.Dispose();
			}
			finally
			{
				timer.Dispose();
				projects.PrimaryProject = old;
			}
			Assert.Equal(new[] { "Datalogger Configuration" }, dialogs);
			Assert.False(ObjectMgr.ExistsObject(1402, pou));
		}

		[Fact]
		public void ConfirmingTheWizard_WritesTheProgramIntoANewPouOfTheBuiltApplicationAndAddsItToTheMainTask()
		{
			const int handle = 1404;
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			var cpu = repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>"
				+ "<Id>1404 0001</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>CPU</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			var timer = new Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				foreach (Form form in Application.OpenForms.OfType<DataloggerWizardConfigurationPageForm>().ToArray())
				{
					form.Controls.Find("singleLineMappingDone", true).Single().Text = "xLogDone";
					form.DialogResult = DialogResult.OK;
				}
			};
			try
			{
				projects.PrimaryProject = new HostProject { Handle = handle };
				var addDevice = (CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)).First());
				IMetaObjectStub plc = CodeObject.Stubber.ToStub(handle, addDevice.Execute(new CodeObject.ObjectRef(handle, Guid.Empty), null, 4096, "1404 0001").ObjectGuid);
				IMetaObjectStub app = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(plc));
				Func<Guid, IObject> create = guid => ComponentManager.Singleton.CreateInstance<IObjectFactory>(guid).Create();
				Guid taskConfig = ObjectMgr.AddObject(handle, app.ObjectGuid, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskConfigurationFactoryGuid), "Task Configuration", -1);
				Guid task = ObjectMgr.AddObject(handle, taskConfig, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskObjectFactoryGuid), "MainTask", -1);
				Assert.True(((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Build(handle, app.ObjectGuid));

				var factory = (DataloggerObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(FactoryGuid);
				factory.ObjectNameControl.Text = "Logger";
				Guid pou = ObjectMgr.AddObject(handle, app.ObjectGuid, Guid.NewGuid(), factory.Create(), "Logger", -1);
				factory.ObjectCreated(handle, pou);
				factory.WizardPage.CreateControl();
				timer.Start();
				factory.WizardPage.Dispose();

				var read = (HostPOUObject)ObjectMgr.GetObjectToRead(handle, pou).Object;
				Assert.Contains("\txLogDone: BOOL;", read.DeclarationText);
				Assert.Contains("xLogDone := Datalogger.Done;", ((PELTELOR.ElreVia.STObject.ISTImplementationObject)read.Implementation).TextDocument.Text);
				Assert.Equal(new[] { "Logger" }, ((PELTELOR.ElreVia.TaskConfig.ITaskObject)ObjectMgr.GetObjectToRead(handle, task).Object).POUs.Select(called => called.Name));
			}
			finally
			{
				timer.Dispose();
				projects.PrimaryProject = old;
				repository.RemoveDevice(cpu, repository.Sources[0], false);
			}
		}

		[Fact]
		public void CodeGenerator_DeclaresTheUnknownTagsAndCallsTheDataloggerWithTheConfiguredInputs()
		{
			Guid app = ObjectMgr.AddObject(1403, Guid.Empty, Guid.NewGuid(), new DataloggerApplication014(), "Application", -1);
			Guid pou = ObjectMgr.AddObject(1403, app, Guid.NewGuid(), new HostPOUObject(), "Logger", -1);
			var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// The application knows one variable, Known; every other name is new to it.
			languageModel.PrecompileContexts[app] = LmObject.Of<IPreCompileContext>(new Dictionary<string, object>
			{
				["GetIdentifierInfo"] = (Func<Guid, string, IIdentifierInfo[]>)((guid, name) => name == "Known"
					? new[] { LmObject.Of<IIdentifierInfo>(new Dictionary<string, object> { ["Variable"] = LmObject.Of<IVariable>(new Dictionary<string, object>()) }) }
					: new IIdentifierInfo[0]),
			});
			var parameters = new DataloggerParameters
			{
				ConfigurationParameters = new ConfigurationParameters { FileName = "log", RecInterval = "500", StorageMode = "USB", Trigger = "GVL.xStart", CommaDelimiter = true },
				DiagnosticsParameters = new DiagnosticsParameters { Done = "xLogDone", Error = "Known" },
			};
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
				Assert.Equal("Level,Spare,Flow", parameters.FileHeader);
				Assert.StartsWith("PROGRAM Logger\r\nVAR\r\n".Replace("\r\n", Environment.NewLine), declaration);
				Assert.Contains("\tsFileName: STRING := 'log';", declaration);
				Assert.Contains("\ttRecInterval: TIME := T#500ms;", declaration);
				Assert.Contains("\teStorageMode: LibDatalogger.STORAGE_MODE := LibDatalogger.USB;", declaration);
				Assert.Contains("\tENABLE: BOOL := True;", declaration);
				Assert.Contains("\txLogDone: BOOL;", declaration);
				Assert.Contains("\trFlow : STRING;", declaration);
				Assert.DoesNotContain("Known", declaration);
				Assert.DoesNotContain("xStart", declaration);
				Assert.Contains("xTrigger := GVL.xStart,", implementation);
				Assert.Contains("Input001 := ANY_TO_REAL(Known)," + Environment.NewLine + "Input003 := ANY_TO_REAL(rFlow),", implementation);
				Assert.Contains("xLogDone := Datalogger.Done;", implementation);
				Assert.Contains("Busy := Datalogger.Busy;", implementation);
				Assert.Contains("Known := Datalogger.Error;", implementation);
			}
			finally
			{
				languageModel.PrecompileContexts.Remove(app);
			}
		}
	}
}
