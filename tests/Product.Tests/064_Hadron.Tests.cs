using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.Messages;
using Evsatro.Devices;
using Evsatro.Devices.DeviceData;
using LantaLor.DeviceData.Modules.Cpu;
using LantaLor.DeviceData.Modules.PowerSupply;
using LantaLor.ShapeControllers.Modules.Cpu;
using LantaLor.ShapeControllers.Modules.PowerSupply;
using LantaLor.ShapeMakers.ShapeMakers.Modules.CPUs;
using LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using ShapeMakerManager;
using Xunit;

namespace Product.Tests
{
	public class HadronTests
	{
		private static readonly IObjectManager Objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static int s_handle = 6400;

		private static readonly Lazy<bool> Started = new Lazy<bool>(() =>
		{
			// As at the program's start: the products are known, no licence key is made (the unlicensed Lite product).
			Key.ProductInformation.SetProducts("Lite", new[] { new Key.ProductInformation("P-LITE", "Product Lite", "Lite", null) });
			Key.LicenseKey.SetDefaultProduct(Key.ProductInformation.Lite);
			CodeBase.ProductDef.Setup("ELREVIA", "MasterTool", "Company", AppDomain.CurrentDomain.BaseDirectory, new Version(3, 5, 16));
			MasterTool.MasterToolOEMCustomization.ConfigureCustomization("MT9000");
			// The host creates the system instances, which finish their set-up at once and are told that all of them are created.
			ComponentManager.Singleton.GetSystemInstance<Hadron.ProjectConstraintsVerifier>();
			ComponentManager.Singleton.GetSystemInstance<Hadron.MainPrgUpdate>();
			ComponentManager.Singleton.GetSystemInstance<Evsatro.DiagramEditor.HostDiagramEditor>();
			ComponentManager.Singleton.GetSystemInstance<Evsatro.DiagramEditor.Verifications.DeviceVerification>();
			ComponentManager.Singleton.GetSystemInstance<Hadron.BehavioralHooks>();
			ComponentManager.Singleton.GetSystemInstance<Hadron.Iec61850.GenerateCode>();
			ComponentManager.Singleton.GetSystemInstance<Hadron.Iec61850.SendConfigurationFile>();
			ComponentManager.Singleton.GetSystemInstance<Hadron.BeforeUpdateCpuActions>();
			return true;
		});

		// The host's build command compiles the primary project's active application; the event manager forwards its events.
		private static void Build() => WithCompileEventsForwarded(() => ((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}")));

		// A build with the messages of earlier builds cleared first.
		private static void Compile()
		{
			CompilationMessageStore.ClearMessages();
			Build();
		}

		// 001's compile actions, set up by the test as at the program's start (StartCompileActions); what the test subscribes to the
		// event manager's compile events and the application's contexts are taken back after.
		private static void WithCompileActionsTakenBack(Guid application, Action test)
		{
			var events = ComponentManager.Singleton.GetSystemInstance<CodeBase.CommonInterfaces.IEventManager>();
			var fields = new[] { "BeforeCompile", "AfterCompile" }.Select(name => events.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)).ToArray();
			object[] before = fields.Select(field => field.GetValue(events)).ToArray();
			try
			{
				test();
			}
			finally
			{
				for (int i = 0; i < fields.Length; i++)
					fields[i].SetValue(events, before[i]);
				TakeBackContexts(application);
			}
		}

		// The compile contexts that a build gave the language model for the application are taken back.
		private static void TakeBackContexts(Guid application)
		{
			var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			languageModel.PrecompileContexts.Remove(application);
			languageModel.CompileContexts.Remove(application);
		}

		// The GVL is added to the application; once a build has given the language model its variables, the CPU's binding of type T is
		// edited as on its page and saved, and the build, with 001's compile actions set up as at the program's start (taken back after),
		// writes the CPU's programs. The test gets the adapter and the binding.
		private static void BuildEdited<T>(int handle, Guid application, Guid cpu, string gvl, Func<IEnumerable<T>, T> edit, Action<DeviceBinding.IDeviceAdapter, T> test) where T : DeviceBinding.IDeviceBinding
		{
			Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = gvl }, "GVL");
			var adapter = Adapter(typeof(T));
			WithCompileActionsTakenBack(application, () =>
			{
				Build();
				T binding = edit(adapter.LoadDevices(Objects.GetMetaObjectStub(handle, cpu)).Cast<T>());
				adapter.SaveDevice(binding);
				StartCompileActions();
				Build();
				test(adapter, binding);
			});
		}

		// The alarm as edited on the alarms page: the input above the setpoint raises it.
		private static Hadron.Bindings.CpuAlarmsBinding InputAboveSetpoint(IEnumerable<Hadron.Bindings.CpuAlarmsBinding> alarms)
		{
			var alarm = alarms.Single();
			(alarm.Input, alarm.AlarmType, alarm.Setpoint, alarm.Alarm) = ("GVL.inp", Hadron.Bindings.AlarmTypeEnum.GreaterThan, "GVL.sp", "GVL.alm");
			return alarm;
		}

		private static void StartCompileActions() =>
			((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.CreateInstance(new Guid("{216F23EB-6237-45F3-ADC8-5047DB5643DF}"))).OnAllSystemInstancesAvailable();

		private static Guid Add(int handle, Guid parent, IObject obj, string name) => Objects.AddObject(handle, parent, Guid.NewGuid(), obj, name, -1);

		private static HostDeviceObject Device(int type, string id) => new HostDeviceObject(new HostDeviceIdentification(type, id, "1.0"));

		// The device adapter of the given bindings, from the shared adapter factory, as the pages get it.
		private static DeviceBinding.IDeviceAdapter Adapter(params Type[] bindings) =>
			((DeviceBinding.IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(DeviceBinding.IDeviceAdapterFactory)).First())).Create(bindings);

		private static string Implementation(int handle, Guid pou) =>
			((PELTELOR.ElreVia.STObject.ISTImplementationObject)((IPOUObject)Objects.GetObjectToRead(handle, pou).Object).Implementation).TextDocument.Text;

		// A primary project whose active application is under a PLC of the given id.
		private static void WithProject(string plcId, Action<int, Guid, Guid> test)
		{
			Assert.True(Started.Value);
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			int handle = ++s_handle;
			var project = new HostProject { Handle = handle };
			// As when the project is opened with no other open.
			projects.PrimaryProject = null;
			projects.PrimaryProject = project;
			try
			{
				Guid plc = Add(handle, Guid.Empty, Device(4096, plcId), "PLC");
				project.ActiveApplication = Add(handle, plc, new HostApplicationObject(), "Application");
				test(handle, plc, project.ActiveApplication);
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		[Fact]
		public void CpuEditorFactory_ClaimsTheHx3040DeviceButNotItsModuleEntry()
		{
			var factory = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{62733089-C792-47a8-B836-0FBFE825AD21}"));
			Assert.Equal(1000, factory.GetMatch(new HostDeviceObject(new HostDeviceIdentification(40065, "074B HX3040", "1.0"))));
			Assert.Equal(-1, factory.GetMatch(new HostDeviceObject(new HostModuleIdentification(40065, "074B HX3040", "1.0", "1"))));
			Assert.Equal(-1, factory.GetMatch(new HostDeviceObject(new HostDeviceIdentification(40065, "074B HX3041", "1.0"))));
		}

		// An I/O module on the rack bus: one channel parameter mapped to a variable at a fixed address.
		private static HostDeviceObject Module(string id, long channelId, string channel, string address, string variable)
		{
			HostDeviceObject module = Device(40065, id);
			module.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device><Connector moduleType='40065' interface='Nexto.WHSB' role='child' connectorId='1'><HostParameterSet>" +
				$"<Parameter ParameterId='{channelId}' type='std:BOOL'><Attributes channel='{channel}' /><Name>{channel} 0</Name><Mapping AutomaticIecAddress='false' IecAddress='{address}'>" +
				$"<VariableMapping Id='0' Variable='{variable}' CreateVariable='true' /></Mapping></Parameter></HostParameterSet></Connector></Device></DeviceDescription>");
			return module;
		}

		[Fact]
		public void IoModuleBindings_LoadAndSaveTheChannelMappingsOfTheModulesBesideTheCpu()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Add(handle, plc, Device(40065, "074B HX3040"), "HX3040");
				Guid input = Add(handle, plc, Module("074B HX1100", 0x02000002, "input", "%IX10.0", "Sensor"), "HX1100");
				Guid output = Add(handle, plc, Module("074B HX2200", 0x01000003, "output", "%QX20.1", "Valve"), "HX2200");
				var adapter = Adapter(typeof(Hadron.Bindings.IOModules.HX1100MappingBinding), typeof(Hadron.Bindings.IOModules.HX2200MappingBinding));

				var sensor = (Hadron.Bindings.IOModules.HX1100MappingBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, input)).Single();
				var valve = (Hadron.Bindings.IOModules.HX2200MappingBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, output)).Single();
				Assert.Equal(("Sensor", "%IX10.0", "input 0", "0"), (sensor.Variable, sensor.Address, sensor.Channel, sensor.IndexOffset));
				Assert.Equal(("Valve", "%QX20.1", "1"), (valve.Variable, valve.Address, valve.IndexOffset));

				valve.Variable = "Pump";
				adapter.SaveDevice(valve);
				Assert.Equal("Pump", ((Hadron.Bindings.IOModules.HX2200MappingBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, output)).Single()).Variable);
			});
		}

		// The new-project wizard (111) makes the project from the document its pages write (here: with the optional protection program) and
		// runs its handlers under the target.
		[Fact]
		public void NewProjectWizard_ForAnHxTarget_AddsTheProtectionEngineeringAndAlarmPrograms()
		{
			Func<string, string, string[]> create = (id, redundant) =>
			{
				IProject project = CreateByWizard($"<Wizard Redundant='{redundant}'><Target Name='PLC' Type='4096' Id='{id}' Version='1.0.0.0' /><Programming><Pou Name='ProtPrg' Language='ST' /></Programming></Wizard>");
				Func<Guid, string> path = null;
				path = guid => { IMetaObjectStub stub = Objects.GetMetaObjectStub(project.Handle, guid); return stub.ParentObjectGuid == Guid.Empty ? stub.Name : path(stub.ParentObjectGuid) + "/" + stub.Name; };
				return Objects.GetAllObjects(project.Handle).Select(path).Where(p => p.EndsWith("Prg") || p.EndsWith("PRG")).Select(p => p.Substring(p.IndexOf("/Application/") + 13)).OrderBy(p => p).ToArray();
			};
			WithInstalled(new[] { ControllerDescription("074B HX3040", "CPU"), ControllerDescription("PLC-OTHER", "CPU") }, () =>
			{
				Assert.Equal(new[] { "MainPrg", "SystemPOUs/AlarmPrg", "SystemPOUs/EngineeringPrg", "SystemPOUs/ProtPrg", "UserPOUs/UserProtPrg" }, create("074B HX3040", "false"));
				Assert.Equal(new[] { "MainPrg", "SystemPOUs/AlarmPrg", "SystemPOUs/EngineeringPrg", "SystemPOUs/ProtPrg", "UserPOUs/NonSkippedProtPrg", "UserPOUs/UserProtPrg" }, create("074B HX3040", "true"));
				// Another target gets the wizard's default program only.
				Assert.Equal(new[] { "PLC_PRG" }, create("PLC-OTHER", "false"));
			});
		}

		// The description of a controller (type 4096) of the given id, as the device repository installs it.
		private static string ControllerDescription(string id, string name) => "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>" +
			$"<Id>{id}</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>{name}</Name></DeviceInfo></Device></DeviceDescription>";

		// The descriptions are installed in the device repository while the test runs; the primary project is put back after.
		private static void WithInstalled(string[] descriptions, Action test)
		{
			Assert.True(Started.Value);
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			var imported = descriptions.Select(xml => repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)), repository.Sources[0], "", false)).ToArray();
			try
			{
				test();
			}
			finally
			{
				foreach (IDeviceIdentification device in imported)
					repository.RemoveDevice(device, repository.Sources[0], false);
				projects.PrimaryProject = old;
			}
		}

		// The new-project wizard (111) makes a project from the document its pages write.
		private static IProject CreateByWizard(string wizard) => ComponentManager.Singleton.CreateInstance<TargetWizard.Services.ICreateProject>(new Guid("{7FF1AA14-A6E0-4570-B76A-94C08C63623D}"))
			.Execute(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hx064" + Guid.NewGuid().ToString("N")), System.Xml.Linq.XDocument.Parse(wizard));

		// The diagram editor's wizard step gives a redundant HX project MainPrg with the body 064's provider gives for the primary CPU;
		// the project update, with no CPU in the project that has CPU redundancy on, gives MainPrg the plain body (064's MainPrgUpdate).
		[Fact]
		public void NewProjectWizard_ForARedundantHxTarget_AddsMainPrgWithTheRedundantBodyThatTheProjectUpdateSwitches()
		{
			WithInstalled(new[] { ControllerDescription("074B HX3040", "CPU") }, () =>
			{
				IProject project = CreateByWizard("<Wizard Redundant='true'><Target Name='PLC' Type='4096' Id='074B HX3040' Version='1.0.0.0' /></Wizard>");
				Guid mainPrg = Objects.GetAllObjects(project.Handle, "MainPrg").Single();
				Func<string> body = () => System.Text.RegularExpressions.Regex.Replace(Implementation(project.Handle, mainPrg), @"\s+", string.Empty);
				Assert.Equal("StartPrg();NonSkippedPrg();EngineeringPrg();AlarmPrg();UserPrg();SpecialVariablesPrg();SpecialVariablesRedundantPrg();", body());
				((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{5e1d613e-c3d9-4a45-8c42-6f534983d90b}"), "074B HX3040", "1.0", "Profile", "noui");
				Assert.Equal("StartPrg();EngineeringPrg();AlarmPrg();UserPrg();SpecialVariablesPrg();", body());
			});
		}

		[Fact]
		public void OemSettings_TheInstalledHxFileGivesTheSystemProgramsTheirComments()
		{
			Assert.True(Started.Value);
			// The installer puts the settings files shipped with the plug-in into the product's common folder.
			string folder = System.IO.Path.GetFullPath(System.IO.Path.Combine(CodeBase.ProductDef.CommonDebugFolder, "OemSettings"));
			string created = folder;
			while (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(created)))
				created = System.IO.Path.GetDirectoryName(created);
			bool existed = System.IO.Directory.Exists(folder);
			System.IO.Directory.CreateDirectory(folder);
			string installed = System.IO.Path.Combine(folder, "OEM_CommonFeatures-NextoHX.yaml");
			System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OemSettings", "OEM_CommonFeatures-NextoHX.yaml"), installed, true);
			try
			{
				var manager = ComponentManager.Singleton.CreateInstance<OEMSettings.IOEMSettingsManager>(new Guid("{c8300944-97c3-4023-b49d-988eaa86a288}"));
				Assert.Equal("// The alarm program", manager.GetLocalizableDefaultValue<string>("OemSettings/Strings/AlarmPrgComment"));
			}
			finally
			{
				System.IO.File.Delete(installed);
				if (!existed)
					System.IO.Directory.Delete(created, true);
			}
		}

		[Fact]
		public void ShapeLoader_BindsTheHadronDevicesToTheirShapeMakers()
		{
			// What the host does at start: create the repository, which finishes its set-up at once.
			ComponentManager.Singleton.GetSystemInstance<IShapeMakerRepository>();
			var configuration = new Configuration();
			Assert.IsType<HadronCpuModuleShapeMaker>(DeviceBuilder.ShapeHandler.WrapShape(new HX3040 { Data = new HX3040Data(Guid.NewGuid(), configuration) }).ShapeMakerObject);
			Assert.IsType<HX8300ShapeMaker>(DeviceBuilder.ShapeHandler.WrapShape(new HX8300 { Data = new HX8300Data(Guid.NewGuid(), configuration) }).ShapeMakerObject);
		}

		[Fact]
		public void Hooks_KeepTheMqttWizardAndTheClusterCommandOffForHxControllers()
		{
			var engine = (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();
			var commands = (HostCommandManager)engine.CommandManager;
			var mqttFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("435D9FC9-25DA-4AFB-937A-3A125D1041D3"));
			// 093's command filter asks the frame for its active view, as in the window.
			var frame = engine.Frame;
			engine.Frame = frame ?? new PELTELOR.ElreVia.Core.Views.HostFrame();
			try
			{
				WithProject("074B HX3040", (handle, plc, application) =>
				{
					Assert.False(mqttFactory.AcceptsParentObject(Objects.GetObjectToRead(handle, application).Object));
					Assert.False(commands.IsCommandEnabled(CodeBase.Guids.CommandGuids.ClusterCommandGuid));
				});
				WithProject("PLC-OTHER", (handle, plc, application) => Assert.True(commands.IsCommandEnabled(CodeBase.Guids.CommandGuids.ClusterCommandGuid)));
			}
			finally
			{
				engine.Frame = frame;
			}
		}

		[Fact]
		public void VickieFinder_InAnHxProject_FindsTheBusAndCpuOfTheHxSet()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Guid bus = Add(handle, plc, Device(40064, "NextoHxMaster"), "Bus");
				Guid cpu = Add(handle, bus, Device(40065, "074B HX3040"), "CPU");
				var scope = (DependencyInjection.Services.IRunReferencedScope)ComponentManager.Singleton.GetSystemInstance<DependencyInjection.IServiceManager>().ServiceProvider
					.GetService(typeof(DependencyInjection.Services.IRunReferencedScope));
				var found = scope.Execute(new CodeObject.ObjectRef(handle, cpu), services =>
				{
					var finder = services.GetService<NextoSet.INextoFinder<NextoVickie.INextoVickieTag>>();
					return (services.GetService<NextoVickie.Services.IIsNextoVickieTarget>().Value, finder.BusDeviceRef.ObjectGuid, finder.GetCpuDeviceStub().ObjectGuid,
						finder.Tags.OfType<Hadron.VickieDevices.NextoHXTag>().Count());
				});
				Assert.Equal((true, bus, cpu, 1), found);
			});
		}

		// The diagram editor's library browser, diagnostics and version mapping are not in the repository: the host's component manager
		// gives each hook to whoever asks for it by its interface.
		[Fact]
		public void DiagramEditorHooks_AnswerForHxControllersOnly()
		{
			Assert.True(Started.Value);
			Func<Type, object> hook = type => ComponentManager.Singleton.Instantiate(ComponentManager.Singleton.FindImplementations(type).Single());
			var hx = new HostDeviceIdentification(4096, "074B HX3040", "1.0");
			var other = new HostDeviceIdentification(4096, "PLC-OTHER", "1.0");
			var devices = (Evsatro.DiagramEditor.ILibraryBrowserFilterDevice)hook(typeof(Evsatro.DiagramEditor.ILibraryBrowserFilterDevice));
			var diagnostics = (Evsatro.DiagramEditor.INextoDiagnosticProvider)hook(typeof(Evsatro.DiagramEditor.INextoDiagnosticProvider));
			var versions = (Evsatro.DiagramEditor.IMappingDeviceVersions)hook(typeof(Evsatro.DiagramEditor.IMappingDeviceVersions));
			Assert.Equal((true, false), (devices.IsMatch(hx), devices.IsMatch(other)));
			Assert.Equal((true, false), (devices.Filter(new HX3040()), devices.Filter(new Evsatro.Devices.ShapeControllers.Racks.NX9010())));
			Assert.Equal((true, false), (((Evsatro.DiagramEditor.ILibraryBrowserFilterCategory)hook(typeof(Evsatro.DiagramEditor.ILibraryBrowserFilterCategory))).Filter(41100), diagnostics.UseSymbolicDiagnostic(other)));
			Assert.Equal(("2.03.300.00", ""), (versions.GetOldSoftwareVersion("160E B040", "1.0.0.140"), versions.GetOldSoftwareVersion("074B HX3040", "1.0.0.140")));
		}

		// The host's devices navigator asks every navigator extension: 064's CustomizedTreeView hides nothing of an HX project,
		// while 099's hides a safety CPU.
		[Fact]
		public void Navigator_OfAnHxProject_ShowsEveryObjectThatCustomizedTreeViewLetsThrough()
		{
			// 099's extension reads its manager, a system instance made at the program's start.
			ComponentManager.Singleton.GetSystemInstance<SafetySupport.IObjectsImportedManager>();
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Add(handle, plc, Device(8, "NX3810"), "SafetyCpu");
				Add(handle, plc, Device(40065, "HX1100"), "Module");
				var view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenView(CodeBase.Guids.ObjectGuids.DeviceNavigatorFacotoryGuid, null);
				using (var tree = (System.Windows.Forms.TreeView)view.Control)
				{
					Add(handle, application, new HostPOUObject(), "Prg");
					Assert.Equal(new[] { "PLC", "Application", "Prg", "Module" }, Descendants(tree.Nodes).Select(n => n.Text));
				}
			});
		}

		private static System.Collections.Generic.IEnumerable<System.Windows.Forms.TreeNode> Descendants(System.Windows.Forms.TreeNodeCollection nodes) =>
			nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(n => new[] { n }.Concat(Descendants(n.Nodes)));

		// 070's client settings load the time to complete a command (ignored by default) only for a client under an HX controller.
		[Fact]
		public void Iec104ServerClient_LoadsTheCommandExecutionTimeOnlyUnderAnHxController()
		{
			var description = System.Xml.Linq.XElement.Parse(BindingDevices.Description(1027, new[] { typeof(Iec104.Server.Bindings.ClientConnectedSettingsBinding) }, new string[0]));
			description.Descendants("ModuleDevice").Single().Name = "Device";
			description.Descendants("Parameter").Single(p => (string)p.Attribute("ParameterId") == "102").Element("Default").Value = "30000";
			var adapter = Adapter(typeof(Iec104.Server.Bindings.ClientConnectedSettingsBinding));
			Func<string, long> loaded = plcId =>
			{
				long time = -1;
				WithProject(plcId, (handle, plc, application) =>
				{
					var client = new HostDeviceObject(new HostModuleIdentification(1027, "160E 1041", "1.0", "0")) { Description = new System.Xml.Linq.XElement(description) };
					time = ((Iec104.Server.Bindings.ClientConnectedSettingsBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, Add(handle, plc, client, "Client"))).Single())
						.MaximumTimeToCompleteACommandExecution;
				});
				return time;
			};
			Assert.Equal((30000L, 0L), (loaded("074B HX3040"), loaded("PLC-OTHER")));
		}

		// The host's IEC 61850 editor asks the OEM customization for the family's customization.
		[Fact]
		public void OemCustomization_GivesTheIec61850EditorTheHxCustomizationShowingOnlyTheServersName()
		{
			var customization = (PELTELOR.ElreVia.DeviceEditorIEC61850.IIEC61850Customization)ComponentManager.Singleton.GetSystemInstance<IEngine>().OEMCustomization.GetValue("IEC61850", "Customization");
			var server = new Iec61850Server();
			Assert.Equal((false, true, false), (customization.HideNodeProperty("sServerName", server), customization.HideNodeProperty("sIedName", server), customization.HideNodeProperty("sIedName", new object())));
		}

		private class Iec61850Server : PELTELOR.ElreVia.DeviceEditorIEC61850.IServer
		{
		}

		// From the program's start (no licence key): MT9000 runs a script that builds an HX project and writes the compile messages.
		[Fact]
		public void Build_FromTheProgramsStart_ReportsTheUnlicensedDnp3ClientAndTheProtectionProgramWithoutItsTask()
		{
			string stFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t064-build");
			System.IO.Directory.CreateDirectory(stFolder);
			string stResult = System.IO.Path.Combine(stFolder, "messages.txt"), stScript = System.IO.Path.Combine(stFolder, "build.py");
			var descriptions = new[] { (4096, "074B HX3040"), (40065, "1026 8002") }.Select(d =>
			{
				string stPath = System.IO.Path.Combine(stFolder, d.Item2 + ".devdesc.xml");
				System.IO.File.WriteAllText(stPath, "<DeviceDescription><Device><DeviceIdentification><Type>" + d.Item1 + "</Type><Id>" + d.Item2 + "</Id><Version>1.0</Version>" +
					"</DeviceIdentification><DeviceInfo><Name>" + d.Item2 + "</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
				return "r'" + stPath + "'";
			});
			System.IO.File.WriteAllText(stScript,
				"for f in (" + string.Join(", ", descriptions) + "): device_repository.import_device(f, device_repository.sources[0])\n" +
				"p = projects.create(r'" + System.IO.Path.Combine(stFolder, "Hx.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, '074B HX3040', '1.0'))\n" +
				"p.find('PLC')[0].add('DNP3_Client', DeviceID(40065, '1026 8002', '1.0'), None)\n" +
				"p.active_application.create_pou('ProtPrg')\n" +
				"system.commands['build'].execute()\n" +
				"out = open(r'" + stResult + "', 'w')\n" +
				"out.write('\\n'.join(system.get_messages('" + CodeBase.Guids.ComponentGuids.CompileMessageCategoryGuid + "')))\n" +
				"out.close()\n");
			System.IO.File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");
			string[] messages = System.IO.File.Exists(stResult) ? System.IO.File.ReadAllLines(stResult) : new string[0];
			System.IO.Directory.Delete(stFolder, true);

			Assert.True(run.exitCode == 0, run.error);
			Assert.Contains("Project constraints verifier dnp3 client not allowed.", messages);
			Assert.Contains("Project constraints verifier task not found: ProtPrg, ProtTask.", messages);
		}

		[Fact]
		public void Compile_OfACpuRedundantHxProject_RefusesTasksOtherThanTheRedundancyOnes()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				// The CPU redundancy switch is the controller's parameter; the controller has the information of its description.
				var controller = (HostDeviceObject)Objects.GetObjectToRead(handle, plc).Object;
				controller.DeviceInfo = new HostDeviceInfo();
				controller.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device>" +
					"<Connector moduleType='4096' interface='Common.PCI' role='parent' connectorId='0'><HostParameterSet>" +
					"<Parameter ParameterId='2231369739' type='std:BOOL'><Value>TRUE</Value></Parameter></HostParameterSet></Connector></Device></DeviceDescription>");
				Guid tasks = Add(handle, application, new PELTELOR.ElreVia.TaskConfig.HostTaskConfigObject(), "Task Configuration");
				foreach (string task in new[] { "MainTask", "IEC61850Task2", "ATPid11efa6fa_1" })
					Add(handle, tasks, new PELTELOR.ElreVia.TaskConfig.HostTaskObject(), task);
				Guid other = Add(handle, tasks, new PELTELOR.ElreVia.TaskConfig.HostTaskObject(), "FastTask");

				// The plug-ins' before-compile verifiers run from the compile actions of 001, set up as at the program's start (and taken back after).
				var posted = new System.Collections.Generic.List<Guid>();
				MessageAddedEventHandler onAdded = (category, message) => posted.Add(message.ProjectHandle == handle && message.Severity == Severity.Error ? message.ObjectGuid : Guid.Empty);
				IMessageStorage storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
				storage.MessageAdded += onAdded;
				try
				{
					WithCompileActionsTakenBack(application, () =>
					{
						StartCompileActions();
						Compile();
					});
				}
				finally
				{
					storage.MessageAdded -= onAdded;
				}
				Assert.Equal(new[] { other }, posted.Where(guid => guid != Guid.Empty).Distinct());
			});
		}

		// The CPU parameters page asks the adapter for the message of each property the user edits.
		[Fact]
		public void CpuParameters_TwoSynchronismSourcesOfOnePriority_AreReportedOnTheirPriorities()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				// The CPU's description as the device repository installs it, its structured parameters expanded.
				var description = System.Xml.Linq.XElement.Parse(BindingDevices.Description(4096, new[] { typeof(Hadron.Bindings.CpuBinding) }, new string[0]));
				HostDeviceXml.Expand(description);
				((HostDeviceObject)Objects.GetObjectToRead(handle, plc).Object).Description = description;
				var adapter = Adapter(typeof(Hadron.Bindings.CpuBinding));
				var binding = (Hadron.Bindings.CpuBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, plc)).Single();
				Func<string, string> message = property => adapter.Verifier(binding, property)?.Text;
				// The control center and SNTP both on, each with priority 0; PTP (also 0) stays off.
				binding.EnableControlCenter = binding.EnableSntp = true;
				const string conflict = "Priority verifier synchronism sources same priority.";
				Assert.Equal((conflict, conflict, (string)null), (message("ControlCenterPriority"), message("SntpPriority"), message("PtpPriority")));
				binding.SntpPriority = 1;
				Assert.Null(message("SntpPriority"));
			});
		}

		[Fact]
		public void Iec61850_RemovingTheServer_RemovesItsGeneratedPousAndTasksBeforeTheNextCompile()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Guid server = Add(handle, plc, Device(40065, "160E 0001"), "IEC_61850_Server");
				Guid folder = Add(handle, application, new HostFolderObject(), "IEC61850 Generated POUs");
				Guid pou = Add(handle, folder, new HostPOUObject(), "IEC61850_Mapping");
				Guid task = Add(handle, application, new PELTELOR.ElreVia.TaskConfig.HostTaskObject(), "IEC61850Task");
				Guid other = Add(handle, application, new PELTELOR.ElreVia.TaskConfig.HostTaskObject(), "MainTask");

				// The generated objects can't be renamed by hand.
				Assert.ThrowsAny<Exception>(() => Objects.RenameObject(handle, pou, "Mine"));
				Objects.RemoveObject(handle, server);
				Compile();
				Assert.False(Objects.ExistsObject(handle, folder));
				Assert.False(Objects.ExistsObject(handle, task));
				Assert.True(Objects.ExistsObject(handle, other));
			});
		}

		// Adding the server asks for the generation, which the next build runs first (no licence feature is asked for): the host's
		// generator makes the folder of the generated POUs under the active application.
		[Fact]
		public void Iec61850_AddingTheServer_GeneratesItsPousBeforeTheNextCompile()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				// The build's checks read the server's connectors (none here): the smallest description holds no more.
				HostDeviceObject server = Device(40065, "160E 0001");
				server.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device/></DeviceDescription>");
				Add(handle, plc, server, "IEC_61850_Server");
				Assert.Empty(Objects.GetAllObjects(handle, "IEC61850 Generated POUs"));
				Compile();
				Assert.Equal(application, Objects.GetMetaObjectStub(handle, Objects.GetAllObjects(handle, "IEC61850 Generated POUs").Single()).ParentObjectGuid);
			});
		}

		[Fact]
		public void ProjectUpdate_OfAnHxProject_GivesMainPrgTheProductsImplementationBack()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				// MainPrg is found under the controller's PLC logic.
				Guid logic = Add(handle, plc, new PELTELOR.ElreVia.PlcLogicObject.HostPlcLogicObject(), "Plc Logic");
				Guid mainPrg = Add(handle, Add(handle, logic, new HostApplicationObject(), "App"), new HostPOUObject(), "MainPrg");
				// The project update's legacy step, as 091's ExecuteLegacyUpdate runs it once the controller is replaced.
				((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{5e1d613e-c3d9-4a45-8c42-6f534983d90b}"), "074B HX3040", "1.0", "Profile", "noui");
				string text = Implementation(handle, mainPrg);
				Func<string, string> squeeze = code => System.Text.RegularExpressions.Regex.Replace(code, @"\s+", string.Empty);
				Assert.Equal(squeeze(Evsatro.Utilities.ProductInformationInfo.XtormMainPrgImplementation), squeeze(text));
			});
		}

		private static System.Xml.Linq.XElement HxCpuDescription(int type)
		{
			Type[] events = { typeof(Hadron.Bindings.CpuEventsGroupingAlarmBinding), typeof(Hadron.Bindings.CpuEventsGroupingBinding), typeof(Hadron.Bindings.CpuEventsRoutingBinding) };
			var description = System.Xml.Linq.XElement.Parse(BindingDevices.Description(type, new[] { typeof(Hadron.Bindings.CpuAlarmsBinding), typeof(Hadron.Bindings.CpuBinding), typeof(Hadron.Bindings.CpuEngineeringBinding) }.Concat(events).ToArray(), new string[0]));
			var located = events.SelectMany(t => t.GetProperties()).Where(p => p.IsDefined(typeof(DeviceBinding.Mappings.MappingVariableAccessProviderAttribute), true))
				.Select(p => p.GetCustomAttributes(typeof(DeviceBinding.ParameterBindAttribute), true).Cast<DeviceBinding.ParameterBindAttribute>().Single().SubElementName).ToList();
			foreach (var component in description.Element("Types").Descendants("Component").Where(c => located.Contains((string)c.Attribute("identifier"))))
				component.SetAttributeValue("type", "local:Location");
			description.Element("Types").Add(System.Xml.Linq.XElement.Parse("<StructType name='Location'><Component identifier='Address' type='std:STRING'/></StructType>"));
			return description;
		}

		// A project the new-project wizard makes for the installed HX3040 controller, with the HX3040 CPU (its description with the lists
		// of all its bindings) added below the controller by the add-device command; the test gets the project's handle, the controller and
		// the CPU.
		private static void WithWizardHxProject(Action<int, Guid, Guid> test)
		{
			WithInstalled(new[] { ControllerDescription("074B HX3040", "HX3040"), HxCpuDescription(40065).ToString() }, () =>
			{
				IProject project = CreateByWizard("<Wizard Redundant='false'><Target Name='Device' Type='4096' Id='074B HX3040' Version='1.0.0.0' /></Wizard>");
				Guid controller = Objects.GetAllObjects(project.Handle).Single(guid => Objects.GetMetaObjectStub(project.Handle, guid).ParentObjectGuid == Guid.Empty);
				((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"), project.Handle.ToString(), controller.ToString(), "-1", "40065", "074B HX3040", "1.0", "CPU");
				test(project.Handle, controller, Objects.GetAllObjects(project.Handle, "CPU").Single());
			});
		}

		// In the wizard's project, at build, 017's device verification runs 064's after-verify hook, which writes the CPU's alarms into
		// AlarmPrg, which the wizard put in the SystemPOUs folder; the alarm's verifiers check its variables.
		[Fact]
		public void Build_OfAWizardHxProject_WritesTheCpuAlarmsIntoAlarmPrgInSystemPous()
		{
			WithWizardHxProject((handle, controller, cpu) =>
			{
				Guid application = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject.ActiveApplication;
				BuildEdited<Hadron.Bindings.CpuAlarmsBinding>(handle, application, cpu, "VAR_GLOBAL\n\tinp, sp : INT;\n\talm : BOOL;\nEND_VAR\n", InputAboveSetpoint, (adapter, alarm) =>
				{
					IMetaObjectStub alarmPrg = Objects.GetMetaObjectStub(handle, Objects.GetAllObjects(handle, "AlarmPrg").Single());
					Assert.Equal("SystemPOUs", Objects.GetMetaObjectStub(handle, alarmPrg.ParentObjectGuid).Name);
					Assert.Equal("GVL.alm := GVL.inp > GVL.sp;", Implementation(handle, alarmPrg.ObjectGuid).Trim());
					// The alarms page asks for the message of each property edited: the input is numeric, the alarm a BOOL.
					(alarm.Input, alarm.Alarm) = ("GVL.alm", "GVL.inp");
					Assert.Equal(("Alarms input verifier type message.", "Alarms alarm verifier type message."), (adapter.Verifier(alarm, "Input")?.Text, adapter.Verifier(alarm, "Alarm")?.Text));
				});
			});
		}

		// The CPU's editor opens (and reloads) on the CPU below the controller; the controller, which the wizard adds with the CPU's id,
		// gets another editor (the CPU's page reads its device's parent, and the controller has none).
		[Fact]
		public void DeviceEditors_OfAWizardHxProject_OpenTheCpuEditorOnTheCpuBelowTheController()
		{
			WithWizardHxProject((handle, controller, cpu) =>
			{
				Func<Guid, string> open = guid =>
				{
					PELTELOR.ElreVia.Core.Views.IEditorView view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(Objects.GetMetaObjectStub(handle, guid), Guid.Empty, null);
					view.Editor.Reload();
					return ((IDeviceEditorFrame2)view).BaseDeviceEditors.SingleOrDefault()?.GetType().FullName;
				};
				Assert.Equal("Hadron.ModulePages.CpuDeviceEditor", open(cpu));
				Assert.NotEqual("Hadron.ModulePages.CpuDeviceEditor", open(controller));
			});
		}

		// The HX3040's description with the lists of all its bindings (the events' variables kept as data locations), and its application,
		// under its PLC logic, made the active one.
		private static Guid HxCpuWithApplication(int handle, Guid plc, Guid cpu)
		{
			var description = HxCpuDescription(4096);
			HostDeviceXml.Expand(description);
			((HostDeviceObject)Objects.GetObjectToRead(handle, cpu).Object).Description = description;
			Guid application = Add(handle, Add(handle, plc, new PELTELOR.ElreVia.PlcLogicObject.HostPlcLogicObject(), "Plc Logic"), new HostApplicationObject(), "App");
			((HostProject)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject).ActiveApplication = application;
			return application;
		}


		// An HX3040 CPU module whose firmware routes events, below the controller, its application holding the GVL; the test gets the CPU
		// and the application.
		private static (Guid, Guid) EventRoutingCpu(int handle, Guid plc, string gvl)
		{
			((HostDeviceObject)Objects.GetObjectToRead(handle, plc).Object).Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device/></DeviceDescription>");
			Guid cpu = Add(handle, plc, new HostDeviceObject(new HostDeviceIdentification(40065, "074B HX3040", "1.0.0.165")), "HX3040");
			Guid application = HxCpuWithApplication(handle, plc, cpu);
			Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = gvl }, "GVL");
			return (cpu, application);
		}

		// 093's check of the variables that more than one origin writes, after the build lays them out, gets the CPU's event groupings
		// and routings from 064: a routing writing the variable of a grouping is reported.
		[Fact]
		public void Build_OfAnHxProject_ReportsAGroupingVariableThatARoutingAlsoWrites()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Guid cpu;
				(cpu, application) = EventRoutingCpu(handle, plc, "VAR_GLOBAL\n\ta, b : BOOL;\nEND_VAR\n");
				var events = ComponentManager.Singleton.GetSystemInstance<CodeBase.CommonInterfaces.IEventManager>();
				var field = events.GetType().GetField("AfterLocation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				object before = field.GetValue(events);
				try
				{
					// The variables are edited as on the events pages, once a build has given the language model the variables.
					Build();
					var adapter = Adapter(typeof(Hadron.Bindings.CpuEventsGroupingBinding), typeof(Hadron.Bindings.CpuEventsRoutingBinding));
					var bindings = adapter.LoadDevices(Objects.GetMetaObjectStub(handle, cpu)).ToArray();
					bindings.OfType<Hadron.Bindings.CpuEventsGroupingBinding>().Single().VariableName = "GVL.b";
					var routing = bindings.OfType<Hadron.Bindings.CpuEventsRoutingBinding>().Single();
					(routing.InputVariableName, routing.OutputVariableName) = ("GVL.a", "GVL.b");
					adapter.SaveDevices(bindings);
					// As at the program's start: 064's origins are stored and 093's check follows the build (taken back after).
					ComponentManager.Singleton.GetSystemInstance<Hadron.VerifyOriginVariable>();
					ComponentManager.Singleton.GetSystemInstance<Protocols.Verifiers.IVerifyOriginVariables>();
					CompilationMessageStore.ClearMessages();
					Build();
					Assert.Equal(new[] { cpu }, CompilationMessageStore.GetMessages().Where(m => m.Text == "The variable App.GVL.b is used by more than one origin.").Select(m => m.ObjectGuid));
				}
				finally
				{
					field.SetValue(events, before);
					TakeBackContexts(application);
				}
			});
		}

		// Before the host's "update device" command moves an HX3040 CPU to another description, its service switches are set as the new
		// description reads them (upper case) and the last one is switched on.
		[Fact]
		public void DeviceUpdate_OfAnHx3040Cpu_KeepsItsServiceSwitchesInUpperCaseAndSwitchesTheServiceOn()
		{
			Func<string, string> description = version => "<DeviceDescription><Types namespace='local'>" +
				string.Concat(new[] { "SNTP", "IRIGB", "" }.Select(name => $"<StructType name='S{name}'><Component identifier='{(name == "" ? "" : name + "_")}SERVICE_ENABLE_DISABLE' type='std:BOOL'/></StructType>")) +
				"</Types><Device><DeviceIdentification><Type>40065</Type><Id>074B HX3040</Id><Version>" + version + "</Version></DeviceIdentification><DeviceInfo><Name>HX3040</Name></DeviceInfo>" +
				"<Connector moduleType='40065' interface='Nexto.HX3040' role='parent' connectorId='1'><HostParameterSet>" +
				string.Concat(new[] { (2147484929L, "SNTP", "true"), (2147484933L, "IRIGB", "FALSE"), (2147484934L, "", "false") }.Select(p =>
					$"<Parameter ParameterId='{p.Item1}' type='local:S{p.Item2}'><Default><Element name='{(p.Item2 == "" ? "" : p.Item2 + "_")}SERVICE_ENABLE_DISABLE'>{p.Item3}</Element></Default></Parameter>")) +
				"</HostParameterSet></Connector></Device></DeviceDescription>";
			Assert.True(Started.Value);
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			IDeviceIdentification imported = repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(description("1.1"))), repository.Sources[0], "", false);
			try
			{
				WithProject("074B HX3040", (handle, plc, application) =>
				{
					HostDeviceObject cpu = Device(40065, "074B HX3040");
					cpu.Description = System.Xml.Linq.XElement.Parse(description("1.0"));
					HostDeviceXml.Expand(cpu.Description);
					Guid guid = Add(handle, plc, cpu, "HX3040");
					((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"), handle.ToString(), "40065", "074B HX3040", "1.1", guid.ToString());
					var updated = new CodeBase.Objects.DeviceEditor(handle, guid);
					Assert.Equal(("1.1", "TRUE", "FALSE", "TRUE"), (updated.GetDeviceToRead().DeviceIdentification.Version, updated[1, 2147484929L, "SNTP_SERVICE_ENABLE_DISABLE"],
						updated[1, 2147484933L, "IRIGB_SERVICE_ENABLE_DISABLE"], updated[1, 2147484934L, "SERVICE_ENABLE_DISABLE"]));
				});
			}
			finally
			{
				repository.RemoveDevice(imported, repository.Sources[0], false);
			}
		}

		// An alarm over arrays: AlarmPrg loops over the alarm's borders, reading the input at the offset of its lower border; an alarm or
		// setpoint array of another size than the input is reported.
		[Fact]
		public void Build_OfAnHxProject_WritesAnArrayAlarmAsALoopAndReportsArraysOfAnotherSize()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				application = HxCpuWithApplication(handle, plc, plc);
				Guid alarmPrg = Add(handle, application, new HostPOUObject(), "AlarmPrg");
				BuildEdited<Hadron.Bindings.CpuAlarmsBinding>(handle, application, plc, "VAR_GLOBAL\n\tinp : ARRAY[2..4] OF INT;\n\tsp : INT;\n\tsps : ARRAY[1..2] OF INT;\n\talm : ARRAY[1..3] OF BOOL;\n\tfew : ARRAY[1..2] OF BOOL;\nEND_VAR\n",
					InputAboveSetpoint, (adapter, alarm) =>
				{
					Assert.Equal("FOR I := 1 TO 3 DO\n\tGVL.alm[I] := GVL.inp[I + 1] > GVL.sp;\nEND_FOR;", Implementation(handle, alarmPrg).Trim());
					(alarm.Setpoint, alarm.Alarm) = ("GVL.sps", "GVL.few");
					Assert.Equal(("Alarms setpoint verifier size message.", "Alarms alarm verifier size message."), (adapter.Verifier(alarm, "Setpoint")?.Text, adapter.Verifier(alarm, "Alarm")?.Text));
				});
			});
		}

		// At build, 064's after-verify hook also writes EngineeringPrg from the CPU's engineering scalings: each gets the slope of its line,
		// (EngMax - EngMin) / (InputMax - InputMin), and the offset taking InputMin to EngMin, and scales its input by them.
		[Fact]
		public void Build_OfAnHxProject_WritesTheCpuEngineeringScalingIntoEngineeringPrg()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				application = HxCpuWithApplication(handle, plc, plc);
				Guid engineeringPrg = Add(handle, application, new HostPOUObject(), "EngineeringPrg");
				BuildEdited<Hadron.Bindings.CpuEngineeringBinding>(handle, application, plc, "VAR_GLOBAL\n\traw : INT;\n\teng : REAL;\nEND_VAR\n", scalings =>
				{
					var scaling = scalings.First();
					(scaling.Input, scaling.Engineering, scaling.InputMin, scaling.InputMax, scaling.EngMin, scaling.EngMax) = ("GVL.raw", "GVL.eng", 200, 1000, -50, 100);
					return scaling;
				}, (adapter, scaling) =>
				{
					// The declaration follows the OEM's comment line.
					var pou = (HostPOUObject)Objects.GetObjectToRead(handle, engineeringPrg).Object;
					Assert.Equal("PROGRAM EngineeringPrg\nVAR\n\tLINE0_MF : REAL := (REAL#100 - REAL#-50) / REAL#800;\n\tLINE0_AF : REAL := - (REAL#200 * (REAL#100 - REAL#-50)) / REAL#800 + REAL#-50;\nEND_VAR",
						pou.DeclarationText.Substring(pou.DeclarationText.IndexOf("PROGRAM")));
					Assert.Equal("GVL.eng := GVL.raw * LINE0_MF + LINE0_AF;", Implementation(handle, engineeringPrg).Trim());
					// The next build declares both constants: the negated offset and the negative limit are read.
					Build();
					Assert.Equal(new[] { "LINE0_MF", "LINE0_AF" }, ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetCompileContext(application).GetSignature("EngineeringPrg").All.Select(v => v.Name));
				});
			});
		}

		// The engineering page asks the adapter for the message of each property edited, once a build has given the language model the
		// variables: the input is an integer, the engineering value a REAL of the input's rank and size, and each minimum not above its maximum.
		[Fact]
		public void EngineeringScaling_EditedProperties_AreReportedByTheirRules()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				application = HxCpuWithApplication(handle, plc, plc);
				Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\traw, n : INT;\n\tflag : BOOL;\n\traws : ARRAY[1..3] OF INT;\n\teng : REAL;\n\tengs : ARRAY[1..2] OF REAL;\nEND_VAR\n" }, "GVL");
				try
				{
					Build();
					var adapter = Adapter(typeof(Hadron.Bindings.CpuEngineeringBinding));
					var binding = (Hadron.Bindings.CpuEngineeringBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, plc)).First();
					Func<string, string> message = property => adapter.Verifier(binding, property)?.Text;
					(binding.Input, binding.Engineering) = ("GVL.flag", "GVL.n");
					Assert.Equal(("Input data type verifier attribute message.", "Engineering data type verifier message."), (message("Input"), message("Engineering")));
					(binding.Input, binding.Engineering) = ("GVL.raw", "GVL.engs");
					Assert.Equal((null, "Engeneering verifier should be single var."), (message("Input"), message("Engineering")));
					binding.Input = "GVL.raws";
					Assert.Equal("Engineering data size verifier message.", message("Engineering"));
					(binding.Input, binding.Engineering) = ("GVL.raw", "GVL.eng");
					Assert.Null(message("Engineering"));
					(binding.InputMin, binding.InputMax, binding.EngMin, binding.EngMax) = (10, 0, 5, 1);
					Assert.Equal(("Input min verifier attribute message.", "Eng min verifier attribute message."), (message("InputMin"), message("EngMin")));
					(binding.InputMax, binding.EngMax) = (10, 5);
					Assert.Equal(((string)null, (string)null), (message("InputMin"), message("EngMin")));
				}
				finally
				{
					TakeBackContexts(application);
				}
			});
		}

		// The CPU parameters page asks for the message of each property edited: the second SNTP server may not repeat the first, and hot
		// swap may not be off while CPU redundancy is on.
		[Fact]
		public void CpuParameters_SntpServersAndHotSwap_AreReportedByTheirRules()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				var description = System.Xml.Linq.XElement.Parse(BindingDevices.Description(4096, new[] { typeof(Hadron.Bindings.CpuBinding) }, new string[0]));
				// The CPU redundancy switch, off.
				description.Descendants("HostParameterSet").First().Add(System.Xml.Linq.XElement.Parse("<Parameter ParameterId='2231369739' type='std:BOOL'><Default>FALSE</Default></Parameter>"));
				HostDeviceXml.Expand(description);
				var cpu = (HostDeviceObject)Objects.GetObjectToRead(handle, plc).Object;
				cpu.Description = description;
				var adapter = Adapter(typeof(Hadron.Bindings.CpuBinding));
				var binding = (Hadron.Bindings.CpuBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, plc)).Single();
				Func<string, string> message = property => adapter.Verifier(binding, property)?.Text;
				binding.EnableSntp = true;
				(binding.SntpIPAddressFirstServer, binding.SntpIPAddressSecondServer) = ("[192, 168, 0, 5]", "[192, 168, 0, 5]");
				Assert.Equal("Ipaddress sntp server verifier sntp servers same ip address.", message("SntpIPAddressSecondServer"));
				binding.SntpIPAddressSecondServer = "[192, 168, 0, 6]";
				Assert.Null(message("SntpIPAddressSecondServer"));
				binding.HotSwap = 0;
				Assert.Null(message("HotSwap"));
				((IDeviceObject)cpu).Connectors.Cast<IConnector>().Select(c => c.HostParameterSet.GetParameter(2231369739)).First(p => p != null).Value = "TRUE";
				Assert.Equal("Hot swap verifier message.", message("HotSwap"));
				binding.HotSwap = 1;
				Assert.Null(message("HotSwap"));
			});
		}

		// The CPU's check of the build: SNTP's Ethernet interface is a NET interface that is on. The host adds the CPU with a child object for
		// each explicit connector of its description, named after its interface name, whose host parameter 16 switches it on.
		[Fact]
		public void CpuVerifier_SntpOnANetInterfaceThatIsOff_IsReported()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
				var description = System.Xml.Linq.XElement.Parse(BindingDevices.Description(40065, new[] { typeof(Hadron.Bindings.CpuBinding) }, new string[0]));
				description.Element("Device").Add(new[] { 1, 2 }.Select(n => System.Xml.Linq.XElement.Parse($"<Connector moduleType='60000' interface='Common.Ethernet' role='parent' explicit='true' connectorId='{n + 1}'>" +
					$"<InterfaceName>NET {n}</InterfaceName><HostParameterSet><Parameter ParameterId='16' type='std:BOOL'><Default>TRUE</Default></Parameter></HostParameterSet></Connector>")));
				IDeviceIdentification id = repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(description.ToString())), repository.Sources[0], "", false);
				try
				{
					ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"))
						.ExecuteBatch(handle.ToString(), plc.ToString(), "-1", "40065", "074B HX3040", "1.0", "HX3040");
					var adapter = Adapter(typeof(Hadron.Bindings.CpuBinding));
					var binding = (Hadron.Bindings.CpuBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, Objects.GetAllObjects(handle, "HX3040").Single())).Single();
					// SNTP on NET 2; PTP (off) keeps NET 1, as its interface is checked too.
					(binding.EnableSntp, binding.SntpEthernetInterface, binding.PtpEthernetInterface) = (true, 2, 1);
					Func<string[]> reported = () =>
					{
						CompilationMessageStore.ClearMessages();
						adapter.Verifier(binding);
						return CompilationMessageStore.GetMessages().Select(m => m.Text).Where(t => t.StartsWith("Sntp ethernet")).ToArray();
					};
					Assert.Empty(reported());
					((IExplicitConnector)Objects.GetObjectToRead(handle, Objects.GetAllObjects(handle, "NET 2").Single()).Object).HostParameterSet.GetParameter(16).Value = "FALSE";
					Assert.Equal(new[] { "Sntp ethernet interface verifier message." }, reported());
				}
				finally
				{
					CompilationMessageStore.ClearMessages();
					repository.RemoveDevice(id, repository.Sources[0], false);
				}
			});
		}

		// The events pages ask for the message of each property edited, once a build has given the language model the variables: a routing
		// maps single variables of one type among the accepted ones; a grouping's variable is a single BIT or BOOL, and it has inputs; the
		// groupings' alarm needs a variable while there are groupings, and without them a variable given is a single BIT or BOOL.
		[Fact]
		public void EventsPages_EditedProperties_AreReportedByTheirRules()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Guid cpu;
				(cpu, application) = EventRoutingCpu(handle, plc, "VAR_GLOBAL\n\ta, b : BOOL;\n\tw : WORD;\n\tt, u : TIME;\n\tbits : ARRAY[1..2] OF BOOL;\nEND_VAR\n");
				try
				{
					Build();
					var adapter = Adapter(typeof(Hadron.Bindings.CpuEventsGroupingBinding), typeof(Hadron.Bindings.CpuEventsRoutingBinding), typeof(Hadron.Bindings.CpuBinding), typeof(Hadron.Bindings.CpuEventsGroupingAlarmBinding));
					var bindings = adapter.LoadDevices(Objects.GetMetaObjectStub(handle, cpu)).ToArray();
					var routing = bindings.OfType<Hadron.Bindings.CpuEventsRoutingBinding>().Single();
					var grouping = bindings.OfType<Hadron.Bindings.CpuEventsGroupingBinding>().Single();
					Func<DeviceBinding.IDeviceBinding, string, string> message = (binding, property) => adapter.Verifier(binding, property)?.Text;
					Func<(string, string)> routingMessages = () => (message(routing, "InputVariableName"), message(routing, "OutputVariableName"));
					(routing.InputVariableName, routing.OutputVariableName) = ("GVL.a", "GVL.w");
					Assert.Equal((null, "Event routing same type verifier attribute message."), routingMessages());
					(routing.InputVariableName, routing.OutputVariableName) = ("GVL.bits", "GVL.bits");
					Assert.Equal(("Event routing variable name verifier attribute message.", "Event routing variable name verifier attribute message."), routingMessages());
					(routing.InputVariableName, routing.OutputVariableName) = ("GVL.t", "GVL.u");
					Assert.Equal(("Data type verifier message.", "Data type verifier message."), routingMessages());
					(routing.InputVariableName, routing.OutputVariableName) = ("GVL.a", "GVL.b");
					Assert.Equal(((string)null, (string)null), routingMessages());
					grouping.VariableName = "GVL.w";
					Assert.Equal("Input verifier data type.", message(grouping, "VariableName"));
					grouping.VariableName = "GVL.a";
					Assert.Null(message(grouping, "VariableName"));
					grouping.Inputs = new string[0];
					Assert.Equal("Input verifier empty.", message(grouping, "Inputs"));
					// An input is a BIT, a BOOL or a DBP, so a WORD is not; the class-level check reports each such input, the CPU binding's check an input given twice.
					var messager = (CdsObjectsHelper.Messages.IMessager)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Messages.IMessager)).First());
					Func<string[]> reported = () =>
					{
						CompilationMessageStore.ClearMessages();
						adapter.MasterVerifier.Verify(adapter.MasterVerifier.CreateMasterContext(Objects.GetMetaObjectStub(handle, cpu), bindings), messager);
						return CompilationMessageStore.GetMessages().Select(m => m.Text).Where(t => t.StartsWith("Input verifier") || t.StartsWith("Repeated")).ToArray();
					};
					grouping.Inputs = new[] { "GVL.a", "GVL.b" };
					Assert.Null(message(grouping, "Inputs"));
					Assert.Empty(reported());
					grouping.Inputs = new[] { "GVL.a", "GVL.w", "GVL.a" };
					Assert.Equal("Input verifier invalid variable full message.", message(grouping, "Inputs"));
					Assert.Equal(new[] { "Input verifier multi data type.", "Input verifier invalid variable full message.", "Repeated input variable verifier message." }, reported());
					var alarm = bindings.OfType<Hadron.Bindings.CpuEventsGroupingAlarmBinding>().Single();
					Assert.Equal("Cpu events group alarm need variable message.", message(alarm, "AlarmExcessiveDelay"));
					// The page's grid, emptied, cleans the groupings' list.
					adapter.CleanParametersList(typeof(Hadron.Bindings.CpuEventsGroupingBinding), Objects.GetObjectToRead(handle, cpu));
					alarm.AlarmExcessiveDelay = "GVL.w";
					Assert.Equal("Input verifier data type.", message(alarm, "AlarmExcessiveDelay"));
					alarm.AlarmExcessiveDelay = "GVL.a";
					Assert.Null(message(alarm, "AlarmExcessiveDelay"));
				}
				finally
				{
					CompilationMessageStore.ClearMessages();
					TakeBackContexts(application);
				}
			});
		}

		// The IEC 61850 server's mapping page asks for the message of each variable edited, once a build has given the language model the
		// variables: no array, an origin of a supported type, an IEC variable of a type that takes the origin's and of a known attribute.
		[Fact]
		public void Iec61850Mapping_EditedVariables_AreReportedByTheirRules()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				var description = System.Xml.Linq.XElement.Parse(BindingDevices.Description(40065, new[] { typeof(Hadron.Bindings.Iec61850ServerMappingBinding) }, new string[0]));
				// The variables are kept as data locations.
				foreach (var component in description.Element("Types").Descendants("Component").Where(c => ((string)c.Attribute("identifier")).EndsWith("VariableName")))
					component.SetAttributeValue("type", "local:Location");
				description.Element("Types").Add(System.Xml.Linq.XElement.Parse("<StructType name='Location'><Component identifier='Address' type='std:STRING'/></StructType>"));
				HostDeviceXml.Expand(description);
				HostDeviceObject server = Device(40065, "160E 0001");
				server.Description = description;
				Guid serverGuid = Add(handle, plc, server, "IEC_61850_Server");
				Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tstVal : BOOL;\n\tf : REAL;\nEND_VAR\n" }, "Ind1");
				Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tx : BOOL;\n\tt : TIME;\n\tbits : ARRAY[1..2] OF BOOL;\nEND_VAR\n" }, "GVL");
				try
				{
					Build();
					var adapter = Adapter(typeof(Hadron.Bindings.Iec61850ServerMappingBinding));
					var binding = (Hadron.Bindings.Iec61850ServerMappingBinding)adapter.LoadDevices(Objects.GetMetaObjectStub(handle, serverGuid)).Single();
					Func<string, string, (string, string)> messages = (iec, origin) =>
					{
						(binding.Iec61850Variable, binding.OriginVariable) = (iec, origin);
						return (adapter.Verifier(binding, "Iec61850Variable")?.Text, adapter.Verifier(binding, "OriginVariable")?.Text);
					};
					Assert.Equal(((string)null, (string)null), messages("Ind1.stVal", "GVL.x"));
					Assert.Equal(("Mappings verifier invalid attribute message: x.", (string)null), messages("GVL.x", "Ind1.stVal"));
					Assert.Equal(("Mapping verifier incompatible type: REAL, BOOL.", (string)null), messages("Ind1.f", "GVL.x"));
					Assert.Equal(((string)null, "Mapping verifier origin type invalid: GVL.t, TIME."), messages("Ind1.stVal", "GVL.t"));
					Assert.Equal(((string)null, "Iec61850 mapping not array verifier attribute can not be array: GVL.bits."), messages("Ind1.stVal", "GVL.bits"));
				}
				finally
				{
					TakeBackContexts(application);
				}
			});
		}

		// The event manager forwards the host's compile events to the plug-ins, as at the program's start; the forwarding it adds to the host's
		// language model and projects while the test runs is taken off after.
		private static void WithCompileEventsForwarded(Action test)
		{
			object languageModel = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>(), projects = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var events = ComponentManager.Singleton.GetSystemInstance<CodeBase.CommonInterfaces.IEventManager>();
			var fields = new[] { languageModel, projects }.SelectMany(o => o.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).Select(f => (Object: o, Field: f, Value: f.GetValue(o)))).ToArray();
			try
			{
				test();
			}
			finally
			{
				// Only the forwarding set up here is taken back: what a part subscribed meanwhile (e.g. a cache's first use) stays.
				foreach (var field in fields)
					field.Field.SetValue(field.Object, ((Delegate)field.Field.GetValue(field.Object))?.GetInvocationList()
						.Where(handler => handler.Target != events || ((Delegate)field.Value)?.GetInvocationList().Contains(handler) == true).Aggregate((Delegate)null, Delegate.Combine));
			}
		}

		[Fact]
		public void Iec61850_LoginWithTheUnlicensedServer_IsRefusedByTheBuildAndSendsNoConfigurationFile()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				var online = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Online.IOnlineManager>();
				HostDeviceObject server = Device(512, "160E 0001");
				server.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device><Connector moduleType='512' interface='Nexto.IEC61850' role='child' connectorId='1'>" +
					"<Custom><IEC61850ProjectDescription><Server><LogicalDevice><DeviceName>LD0</DeviceName><LogicalNode><NodeName>GGIO</NodeName><NodeText>Inputs</NodeText><sLNIndex>1</sLNIndex></LogicalNode>" +
					"</LogicalDevice></Server></IEC61850ProjectDescription></Custom></Connector></Device></DeviceDescription>");
				Add(handle, Add(handle, plc, Device(60000, "NET 1"), "NET1"), server, "IEC_61850_Server");
				string sent = System.IO.Path.Combine(((PELTELOR.ElreVia.Core.Online.HostOnlineDevice)online.GetOnlineDevice(plc)).FileFolder, "elrevia/NextoApp/IEC61850.cid");
				WithCompileEventsForwarded(() => Assert.Throws<PELTELOR.ElreVia.Core.Commands.BatchExecutionException>(() =>
					((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "PLC.Application")));
				Assert.Contains("Project constraints verifier iec61850 server not allowed.", ComponentManager.Singleton.GetSystemInstance<IMessageStorage>()
					.GetMessages(new HostCompileMessageCategory(), Severity.Error).Select(m => m.Text));
				Assert.False(System.IO.File.Exists(sent));
			});
		}

		// The host's build reads the GVLs' declarations; the mappings verifier refuses an IEC 61850 variable outside the generated GVL.
		[Fact]
		public void Iec61850Mappings_AtBuild_AnIecVariableOutsideTheGeneratedGvlIsReported()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\ta : BOOL;\nEND_VAR\n" }, "IEC61850_Generated_GVL");
				Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tx, y : BOOL; (* plant *)\nEND_VAR\n" }, "GVL");
				HostDeviceObject server = Device(40065, "160E 0001");
				Add(handle, plc, server, "IEC_61850_Server");
				// The host creates the verifier, which is told at once that all system instances are created (its handler is removed after).
				var events = ComponentManager.Singleton.GetSystemInstance<CodeBase.CommonInterfaces.IEventManager>();
				var field = events.GetType().GetField("BeforeCompile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				object before = field.GetValue(events);
				ComponentManager.Singleton.GetSystemInstance<Hadron.Iec61850.MappingsVerifier>();
				Func<string, string[]> build = iecVariable =>
				{
					// The list header and one mapping, whose variables are kept as data locations ("ADR(GVL.x)").
					Func<string, string, string> component = (name, type) => $"<Component identifier='{name}' type='{type}'/>";
					Func<string, string, string> element = (name, value) => $"<Element name='{name}'>{value}</Element>";
					var description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Types namespace='local'><StructType name='Header'>" + component("Count", "std:UINT") + component("MaxCount", "std:UINT") +
						component("DefaultParameterId", "std:UDINT") + component("FirstParameterId", "std:UDINT") +
						"</StructType><StructType name='Location'>" + component("Address", "std:STRING") + "</StructType><StructType name='Mapping'>" + component("IecVariableName", "local:Location") +
						component("OriginVariableName", "local:Location") + "</StructType></Types><Device><Connector moduleType='1' interface='Nexto.ETH' role='parent' connectorId='1'><HostParameterSet>" +
						"<Parameter ParameterId='10000' type='local:Header'><Default>" + element("Count", "1") + element("MaxCount", "10") + element("DefaultParameterId", "10001") + element("FirstParameterId", "10002") + "</Default></Parameter><Parameter ParameterId='10002' type='local:Mapping'><Default>" +
						element("IecVariableName", element("Address", $"ADR({iecVariable})")) + element("OriginVariableName", element("Address", "ADR(GVL.y)")) + "</Default></Parameter></HostParameterSet></Connector></Device></DeviceDescription>");
					HostDeviceXml.Expand(description);
					server.Description = description;
					CompilationMessageStore.ClearMessages();
					((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}"));
					return CompilationMessageStore.GetMessages().Where(m => m.ProjectHandle == handle && m.Text.StartsWith("Mappings verifier")).Select(m => m.Text).ToArray();
				};
				try
				{
					WithCompileEventsForwarded(() =>
					{
						Assert.Empty(build("IEC61850_Generated_GVL.a"));
						Assert.Equal(new[] { "Mappings verifier must be iec61850: GVL.x." }, build("GVL.x"));
					});
				}
				finally
				{
					field.SetValue(events, before);
				}
			});
		}

		// After the host's build lays out the GVLs' variables, a routing whose input lies where another routing's output lies is reported.
		[Fact]
		public void EventsRouting_AtBuild_AnInputAtAnotherRoutingsOutputIsReported()
		{
			WithProject("074B HX3040", (handle, plc, application) =>
			{
				Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\ta, b, c : BOOL;\nEND_VAR\n" }, "GVL");
				// A CPU module whose firmware routes events, with its list of routings (header, default entry, entries).
				const long header = 0x80018C12;
				Func<string, string, string> element = (name, value) => $"<Element name='{name}'>{value}</Element>";
				Func<long, string, string, string> parameter = (id, type, value) => $"<Parameter ParameterId='{id}' type='{type}'><Default>{value}</Default></Parameter>";
				// The variables are kept as data locations ("ADR(GVL.a)"); a routing to an undeclared variable is no error of the build.
				Func<string, string, string> routing = (input, output) => element("InputVariableName", element("Address", $"ADR({input})")) + element("OutputVariableName", element("Address", $"ADR({output})"));
				var cpu = new HostDeviceObject(new HostDeviceIdentification(40065, "074B HX3040", "1.0.0.165"));
				cpu.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Types namespace='local'><StructType name='Header'>" +
					string.Concat(new[] { "Count", "MaxCount", "DefaultParameterId", "FirstParameterId" }.Select(c => $"<Component identifier='{c}' type='std:UDINT'/>")) +
					"</StructType><StructType name='Location'><Component identifier='Address' type='std:STRING'/></StructType>" +
					"<StructType name='Routing'><Component identifier='InputVariableName' type='local:Location'/><Component identifier='OutputVariableName' type='local:Location'/></StructType></Types>" +
					"<Device><Connector moduleType='4096' interface='Nexto.HX3040' role='parent' connectorId='1'><HostParameterSet>" +
					parameter(header, "local:Header", element("Count", "3") + element("MaxCount", "10") + element("DefaultParameterId", (header + 1).ToString()) + element("FirstParameterId", (header + 2).ToString())) +
					parameter(header + 1, "local:Routing", routing("", "")) + parameter(header + 2, "local:Routing", routing("GVL.a", "GVL.b")) + parameter(header + 3, "local:Routing", routing("GVL.b", "GVL.c")) + parameter(header + 4, "local:Routing", routing("GVL.c", "GVL.d")) +
					"</HostParameterSet></Connector></Device></DeviceDescription>");
				HostDeviceXml.Expand(cpu.Description);
				Add(handle, plc, cpu, "HX3040");
				Compile();
				Assert.Equal(new[] { "Event rounting cross setting verifier error message same variable name." },
					CompilationMessageStore.GetMessages().Where(m => m.ProjectHandle == handle).Select(m => m.Text));
			});
		}

		// The host's build types the GVL's double points by the DBP type of the LibDataTypes library that the application references (the
		// repository holds it). On an HX module an OFF on bit 0 with its ON on bit 1 is a double point, written into the module's first
		// double-point slot (the others get their defaults); an OFF on an odd bit is reported.
		[Fact]
		public void DoublePoints_AtBuild_AnOffOnAnOddBitIsReportedAndAPairIsNot()
		{
			Assert.True(Started.Value);
			string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "dbp064_" + Guid.NewGuid().ToString("N"));
			System.IO.Directory.CreateDirectory(folder);
			IProject library = ((IProjects5)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects).CreateProject(folder, "LibDataTypes" + Guid.NewGuid().ToString("N") + ".library");
			var info = new PELTELOR.ElreVia.ProjectInfoObject.HostProjectInfoObject();
			info.PutValue("Title", "LibDataTypes");
			info.PutValue("Version", "3.0.0.0");
			info.PutValue("Company", "Manufacturer");
			Objects.AddObject(library.Handle, Guid.Empty, Guid.NewGuid(), info, "Project Information", -1);
			Objects.AddObject(library.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.DUTObject.HostDUTObject { DeclarationText = "TYPE DBP :\nSTRUCT\n\tOFF : BOOL;\n\tON : BOOL;\nEND_STRUCT\nEND_TYPE\n" }, "DBP", -1);
			library.Save();
			library.Close();
			var libraries = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager>();
			libraries.InstallLibrary(libraries.GetRepository(0), library.Path, true);
			var events = ComponentManager.Singleton.GetSystemInstance<CodeBase.CommonInterfaces.IEventManager>();
			var fields = new[] { "BeforeCompile", "AfterCompile" }.Select(name => events.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)).ToArray();
			object[] before = fields.Select(field => field.GetValue(events)).ToArray();
			try
			{
				WithProject("074B HX3040", (handle, plc, application) =>
				{
					((HostDeviceObject)Objects.GetObjectToRead(handle, plc).Object).Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device/></DeviceDescription>");
					Guid libMan = Add(handle, application, new PELTELOR.ElreVia.LibManObject.HostLibManObject(), "Library Manager");
					ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.LibManObject.ILibraryLoader>().LoadLibrary("LibDataTypes, 3.0.0.0 (Manufacturer)", handle, libMan, false);
					Add(handle, application, new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tdp1, dp2 : DBP;\nEND_VAR\n" }, "GVL");
					Func<int, string, string> bit = (n, variable) => $"<SubElement identifier='Bit{n}' type='std:BIT'><Mapping>{(variable == null ? "" : $"<VariableMapping Id='0' Variable='{variable}'/>")}</Mapping></SubElement>";
					HostDeviceObject module = Device(40065, "074B HX1100");
					module.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device><Connector moduleType='40065' interface='Nexto.WHSB' role='child' connectorId='1'><HostParameterSet>" +
						"<Parameter ParameterId='1' type='std:BYTE'><Attributes channel='input'/><Name>%IB0</Name>" + bit(0, "GVL.dp1.OFF") + bit(1, "GVL.dp1.ON") + bit(2, null) + bit(3, "GVL.dp2.OFF") +
						"</Parameter><Parameter ParameterId='1627394047' type='std:UINT'><Default>2</Default></Parameter>" +
						string.Concat(new[] { 1627394048, 1627394049 }.Select(id => $"<Parameter ParameterId='{id}' type='std:UINT'><SubElement identifier='Value' type='std:UINT'/></Parameter>")) +
						"</HostParameterSet></Connector></Device></DeviceDescription>");
					Guid hx1100 = Add(handle, plc, module, "HX1100");
					// As at the program's start, the verifier is created and subscribes at once (its handlers are removed after).
					ComponentManager.Singleton.GetSystemInstance<Hadron.DoublePointVerifier>();
					Compile();
					Assert.Equal(new[] { (hx1100, "Double point verifier element off.") },
						CompilationMessageStore.GetMessages().Where(m => m.ProjectHandle == handle && m.Text.StartsWith("Double point")).Select(m => (m.ObjectGuid, m.Text)));
					IParameterSet slots = CodeBase.Extensions.ConnectorCollectionExtension.GetConnector(((IDeviceObject)Objects.GetObjectToRead(handle, hx1100).Object).Connectors, "Nexto.WHSB", ConnectorRole.Child).HostParameterSet;
					Assert.Equal(new[] { "32769", "515" }, new[] { 1627394048L, 1627394049L }.Select(id => ((IDataElement)slots.GetParameter(id)).SubElements["Value"].Value));
				});
			}
			finally
			{
				for (int i = 0; i < fields.Length; i++)
					fields[i].SetValue(events, before[i]);
				System.IO.File.Delete(System.IO.Path.Combine(((PELTELOR.ElreVia.LibManObject.HostLibraryRepository)libraries.GetRepository(0)).Folder, System.IO.Path.GetFileName(library.Path)));
				System.IO.Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void Iec61850Verifier_ReportsALogicalNodeIndexUsedTwiceAndIndexZero()
		{
			Assert.True(Started.Value);
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			int handle = ++s_handle;
			var project = new HostProject { Handle = handle };
			Guid plc = Add(handle, Guid.Empty, Device(4096, "074B HX3040"), "PLC");
			project.ActiveApplication = Add(handle, plc, new HostApplicationObject(), "Application");
			Guid eth = Add(handle, plc, Device(60000, "NET 1"), "NET1");
			HostDeviceObject server = Device(512, "160E 0001");
			Func<string, string, string> node = (name, index) => $"<LogicalNode><NodeName>{name}</NodeName><NodeText>{name} node</NodeText><sLNIndex>{index}</sLNIndex></LogicalNode>";
			server.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device><Connector moduleType='512' interface='Nexto.IEC61850' role='child' connectorId='1'>" +
				"<Custom><IEC61850ProjectDescription><Server><LogicalDevice><DeviceName>LD0</DeviceName>" + node("GGIO", "1") + node("GGIO", "1") + node("MMXU", "0") + node("MMXU", "2") +
				"</LogicalDevice></Server></IEC61850ProjectDescription></Custom></Connector></Device></DeviceDescription>");
			Guid serverGuid = Add(handle, eth, server, "IEC_61850_Server");
			IProject old = projects.PrimaryProject;
			projects.PrimaryProject = project;
			try
			{
				Compile();
				var messages = CompilationMessageStore.GetMessages().Where(m => m.ProjectHandle == handle && m.ObjectGuid == serverGuid).Select(m => m.Text).ToArray();
				Assert.Equal(new[] { "Duplicated logical node index: 1, GGIO, GGIO node.", "Message index zero not allowed: MMXU node, 0." }, messages.OrderBy(m => m));
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}
	}

	[Collection("ScriptEngine")]
	public class HadronEditorTests
	{
		// The device editor frame opens the CPU's editor, with the events routing page from firmware 1.0.0.165 on, and the IEC 61850 server's
		// (its advanced settings page is off by default, and shown once the local machine's configuration turns it on).
		[Fact]
		public void DeviceEditorFrame_OpensTheCpuAndIec61850ServerEditorsWithTheirPages()
		{
			var server = (512, new[] { typeof(Hadron.Bindings.Iec61850ServerMappingBinding), typeof(Hadron.Bindings.Iec61850ServerAdvancedSettingsBinding) });
			Assert.Equal(new[] { "CpuDeviceEditor: CpuParametersPage, CpuSynchronismPage, CpuAlarmsPage, CpuEngineeringPage, CpuEventsGroupingPage, CpuEventsRoutingPage",
				"Iec61850ServerDeviceEditor: Iec61850ServerMappingPage" },
				BindingDevices.OpenEditorsOfVersion("1.0.0.165", new string[0], (40065, new[] { typeof(Hadron.Bindings.CpuBinding), typeof(Hadron.Bindings.CpuAlarmsBinding), typeof(Hadron.Bindings.CpuEngineeringBinding), typeof(Hadron.Bindings.CpuEventsGroupingAlarmBinding), typeof(Hadron.Bindings.CpuEventsGroupingBinding), typeof(Hadron.Bindings.CpuEventsRoutingBinding) }),
				server));
			// As at the program's start, the options are read under the product's company and name; all is taken back after.
			var names = (Utility.ConfigurationOptions.CompanyName, Utility.ConfigurationOptions.ProductName);
			(Utility.ConfigurationOptions.CompanyName, Utility.ConfigurationOptions.ProductName) = (MasterTool.MasterToolOEMCustomization.Options.CompanyName, MasterTool.MasterToolOEMCustomization.Options.ProductName);
			string subKey = $@"SOFTWARE\{Utility.ConfigurationOptions.CompanyName}\{Utility.ConfigurationOptions.ProductName}\Configuration";
			try
			{
				using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(subKey))
					key.SetValue("ShowPageIec61850ServerAdvancedSettings", 1, Microsoft.Win32.RegistryValueKind.DWord);
				Assert.Equal(new[] { "Iec61850ServerDeviceEditor: Iec61850ServerMappingPage, Iec61850ServerAdvancedSettingsPage" }, BindingDevices.OpenEditorsOfVersion("1.0.0.165", new string[0], server));
			}
			finally
			{
				using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey, true))
					key?.DeleteValue("ShowPageIec61850ServerAdvancedSettings", false);
				(Utility.ConfigurationOptions.CompanyName, Utility.ConfigurationOptions.ProductName) = names;
			}
		}

		// Scripts (as the device catalogue) ask the host's device repository for a category by its number: 070's IEC 61850 server and
		// 079's MMS client categories hang under 064's IEC 61850 category.
		[Fact]
		public void DeviceRepository_GivesScriptsTheHadronIec61850CategoryAsParentOfTheServerAndClientOnes()
		{
			ScriptHost.Run(() =>
			{
				using (var executor = (PELTELOR.ElreVia.ScriptEngine.IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ExecuteSource("parents = [device_repository.get_device_category(device_repository.get_device_category(c).parent_category) for c in (43300, 43320)]\n" +
						"ids, name = [p.category_id for p in parents], parents[0].name\n");
					Assert.Equal(new object[] { 43330, 43330 }, executor.ScriptScope.GetVariable<System.Collections.Generic.IList<object>>("ids"));
					Assert.Equal("Device category iec61850.", executor.ScriptScope.GetVariable<string>("name"));
				}
			});
		}
	}
}
