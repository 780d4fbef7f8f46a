using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CodeBase.CommonInterfaces;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using SafetySupport;
using Xunit;

namespace Product.Tests
{
	public class SafetySupport099Tests
	{
		private static readonly IObjectManager Objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static readonly Lazy<bool> VerifierStarted = new Lazy<bool>(() =>
		{
			// The host lets the system instance finish its set-up once all of them exist.
			((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstance<ProjectConstraintsVerifier>()).OnAllSystemInstancesAvailable();
			return true;
		});

		private static void WithProject(int handle, Action test)
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			projects.PrimaryProject = new HostProject { Handle = handle };
			try
			{
				test();
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		private static HostDeviceObject Device(int type, string id, XElement connector = null)
		{
			var device = new HostDeviceObject(new HostDeviceIdentification(type, id, "1.0"));
			if (connector != null)
				device.Description = new XElement("DeviceDescription", new XElement("Device", connector));
			return device;
		}

		// A PROFIsafe receiver: its logical I/O connector holds the F-parameters, entries 8 and 9 the destination address.
		private static HostDeviceObject Receiver(int high, int low) => Device(151, "F-Device", new XElement("Connector", new XAttribute("moduleType", 151),
			new XAttribute("interface", "Common.LogicalIO"), new XAttribute("role", "parent"), new XAttribute("connectorId", 1),
			new XElement("HostParameterSet", new XElement("Parameter", new XAttribute("ParameterId", 0x50001), new XAttribute("type", "FData"),
				new XElement("SubElement", new XAttribute("identifier", "FParameter"), new XElement("Value", $"[0,0,0,0,0,0,0,0,{high},{low}]"))))));

		[Fact]
		public void BeforeCompile_ReportsADuplicatePROFIsafeDestinationAddress()
		{
			Assert.True(VerifierStarted.Value);
			WithProject(9901, () =>
			{
				Guid first = Objects.AddObject(9901, Guid.Empty, Guid.NewGuid(), Receiver(1, 44), "Receiver1", -1);
				Guid second = Objects.AddObject(9901, Guid.Empty, Guid.NewGuid(), Receiver(1, 44), "Receiver2", -1);
				Objects.AddObject(9901, Guid.Empty, Guid.NewGuid(), Receiver(1, 45), "Receiver3", -1);
				CompilationMessageStore.ClearMessages();
				// The event manager forwards the language model's BeforeCompile; it is raised as it would forward it.
				var events = ComponentManager.Singleton.GetSystemInstance<IEventManager>();
				((CompileEventHandler)events.GetType().GetField("BeforeCompile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.GetValue(events))?.Invoke(events, new CompileEventArgs(Guid.NewGuid()));

				var errors = CompilationMessageStore.GetMessages().Where(m => m.ProjectHandle == 9901).Select(m => m.ObjectGuid).Distinct();
				Assert.Equal(new[] { second }, errors);
				Assert.Contains("300", CompilationMessageStore.GetMessages().First(m => m.ProjectHandle == 9901).Text);
			});
		}

		[Fact]
		public void ImportedObjects_AreKeptInTheAuxiliaryFile_Locked_HiddenFromTheCatalogue_AndDeleted()
		{
			WithProject(9902, () =>
			{
				var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
				Guid plc = Objects.AddObject(9902, Guid.Empty, Guid.NewGuid(), Device(4096, "PLC"), "PLC", -1);
				Guid safetyCpu = Objects.AddObject(9902, plc, Guid.NewGuid(), Device(8, "NX3810"), "SafetyCpu", -1);
				Guid imported = Objects.AddObject(9902, plc, Guid.NewGuid(), Device(8, "IO"), "SafetyIO", -1);
				manager.AddObject(imported);
				manager.Save(9902, new FileInfo(Path.Combine(Path.GetTempPath(), "safety.project")));

				var aux = new MemoryStream();
				Objects.GetAuxiliaryFileEntry(9902, "ObjectsImported_4562eda7", aux);
				aux.Position = 0;
				Assert.Contains(XDocument.Load(aux).Descendants("Object"), e => (string)e.Attribute("Guid") == imported.ToString());
				Assert.True(manager.IsObjectImported(9902, imported));
				Assert.False(manager.IsObjectImported(9902, plc));

				// The navigator draws the imported object locked and hides the safety CPU.
				var navigator = ComponentManager.Singleton.CreateInstance<INavigatorControlExtension2>(new Guid("{5a32b138-bf59-4d5b-830c-5b9f0938bb7e}"));
				Image icon = null, plain = null;
				navigator.GetAdditionalIconCallback(null)(null, Objects.GetMetaObjectStub(9902, imported), null, ref icon);
				navigator.GetAdditionalIconCallback(null)(null, Objects.GetMetaObjectStub(9902, plc), null, ref plain);
				Assert.NotNull(icon);
				Assert.Null(plain);
				Assert.False(navigator.GetAdditionalFilterCallback(null)(null, Objects.GetMetaObjectStub(9902, safetyCpu), null));
				Assert.True(navigator.GetAdditionalFilterCallback(null)(null, Objects.GetMetaObjectStub(9902, plc), null));

				// The catalogue offers nothing under an imported object, and never the safety CPU.
				var catalogue = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory2>(new Guid("{8dc6e373-3b51-445a-80b8-d138ab972057}"));
				Func<string, IMetaObjectStub, bool> hidden = (id, under) =>
				{
					catalogue.Match(under, new HostDeviceDescription(new HostDeviceIdentification(8, id, "1.0"), new HostDeviceInfo()), null, out bool hide, default(AddDeviceContext));
					return hide;
				};
				Assert.True(hidden("NX3810", null));
				Assert.True(hidden("IO2", Objects.GetMetaObjectStub(9902, imported)));
				Assert.False(hidden("IO2", Objects.GetMetaObjectStub(9902, plc)));

				// "Delete imported safety objects" removes them from the project.
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("0cb0dda7-749a-4943-a451-be1e7bdfb4d3")).ExecuteBatch(new string[0]);
				Assert.False(Objects.ExistsObject(9902, imported));
				Assert.True(Objects.ExistsObject(9902, safetyCpu));
				Assert.False(manager.AreObjectsImported);
			});
		}

		[Fact]
		public void ImportSafetyProject_RefusesAProjectOfAnotherProfile_AndImportsNothingFromOneWithoutMappedDevices()
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
			Func<string, bool, string> safetyFile = (profile, withSafetyInfo) =>
			{
				IProject safety = projects.CreateProject(Path.GetTempPath(), "safety" + Guid.NewGuid().ToString("N"));
				HostDeviceObject plc = Device(4096, "PLC");
				plc.Description = new XElement("DeviceDescription", new XElement("Device"));
				Objects.AddObject(safety.Handle, Guid.Empty, Guid.NewGuid(), plc, "SafetyPLC", -1);
				if (withSafetyInfo)
					Objects.PutAuxiliaryFileEntry(safety.Handle, "6469fae4-f183-44eb-a4f4-67fc7fc3cfbc", new MemoryStream(new byte[] { 1 }));
				((HostProject)safety).Save(null, profile);
				safety.Close();
				return safety.Path;
			};
			WithProject(9903, () =>
			{
				var project = (HostProject)projects.PrimaryProject;
				Guid plc = Objects.AddObject(9903, Guid.Empty, Guid.NewGuid(), Device(4096, "PLC"), "PLC", -1);
				project.ActiveApplication = Objects.AddObject(9903, plc, Guid.NewGuid(), new PELTELOR.ElreVia.ApplicationObject.HostApplicationObject(), "Application", -1);
				var configuration = Evsatro.Devices.DeviceData.Configuration.GetConfiguration(9903);
				new LantaLor.DeviceData.Modules.Cpu.HX3040Data(plc, configuration) { Rack = new Evsatro.Devices.DeviceData.DevicesBase.RackDataBase(Guid.NewGuid(), configuration) };
				var import = (IStandardCommand)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager.GetBatchCommand(new[] { "project", "importsafety" });

				var refused = Assert.ThrowsAny<Exception>(() => import.ExecuteBatch(new[] { safetyFile("Other", true) }));
				Assert.Equal("The project was not saved by the safety programming tool.", refused.Message);
				Assert.False(manager.IsImportingSafetyProject);

				var messages = ((HostMessageService)ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService).Messages;
				string file = safetyFile("MasterTool Safety", true);
				import.ExecuteBatch(new[] { file });
				Assert.Equal("Nothing was imported.", messages.Last().Value);
				Assert.Equal(file, manager.SafetyProjectFile.FullName);
			});
		}
	}
}
