/*
 * Integration tests of the safety support inside the in-process host. They build device trees with
 * the object manager, then drive the verifier, the imported-objects manager, the navigator and
 * catalogue extensions, the safety-project import command and the safety CPU editor. Each test
 * works under its own project handle, which WithProject installs as the primary project and
 * restores afterwards. Shared system instances are brought up once through lazy fields, so their
 * start-up runs before objects are added. The import tests save a second project to disk and
 * install device descriptions in the repository, removing them in finally.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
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
		/// <summary>
		/// Process-wide object manager; every call names its project handle explicitly.
		/// </summary>
		private static readonly IObjectManager Objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		/// <summary>
		/// Lazy, so the system instance is created once per process, on first use. Value is always
		/// true, so asserting it only forces the creation.
		/// </summary>
		private static readonly Lazy<bool> VerifierStarted = new Lazy<bool>(() =>
		{
			// The host creates the system instance, which finishes its set-up at once.
			ComponentManager.Singleton.GetSystemInstance<ProjectConstraintsVerifier>();
			return true;
		});

		/// <summary>
		/// Forced by every WithProject call, so both instances exist before a test adds its
		/// objects.
		/// </summary>
		private static readonly Lazy<bool> ManagerStarted = new Lazy<bool>(() =>
		{
			// The host creates the manager and the diagram editor, which are told at once that all system instances are created; they then watch the objects.
			ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
			ComponentManager.Singleton.GetSystemInstance<Evsatro.DiagramEditor.HostDiagramEditor>();
			return true;
		});

		/// <summary>
		/// Handles 9901 to 9906 are each used by one test only, so object trees of different tests
		/// never share a handle.
		/// </summary>
		private static void WithProject(int handle, Action test)
		{
			Assert.True(ManagerStarted.Value);
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			// The new project carries only its handle; the test then adds objects under that
			// handle through Objects.
			projects.PrimaryProject = new HostProject { Handle = handle };
			try
			{
				test();
			}
			finally
			{
				// Runs even when the test throws, so later tests see the previous primary project
				// again.
				projects.PrimaryProject = old;
			}
		}

		// The HX3040 controller with a rack below it, which the diagram editor puts into the project's configuration.
		private static Guid HxController(int handle)
		{
			// The controller is a root object (parent Guid.Empty) and the rack its child; only the
			// controller's Guid is returned.
			Guid plc = Objects.AddObject(handle, Guid.Empty, Guid.NewGuid(), Device(4096, "074B HX3040"), "PLC", -1);
			Objects.AddObject(handle, plc, Guid.NewGuid(), Device(8, "074B HX9001"), "Rack", -1);
			return plc;
		}

		private static HostDeviceObject Device(int type, string id, XElement connector = null)
		{
			// The version is always 1.0. Without a connector, the object keeps the description the
			// constructor gives it.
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
			// Created first, so the verifier exists when BeforeCompile is raised below.
			Assert.True(VerifierStarted.Value);
			WithProject(9901, () =>
			{
				// Receiver1 and Receiver2 share the destination address entries 1 and 44;
				// Receiver3 differs in the low entry (45), so only the first pair clashes.
				Guid first = Objects.AddObject(9901, Guid.Empty, Guid.NewGuid(), Receiver(1, 44), "Receiver1", -1);
				Guid second = Objects.AddObject(9901, Guid.Empty, Guid.NewGuid(), Receiver(1, 44), "Receiver2", -1);
				Objects.AddObject(9901, Guid.Empty, Guid.NewGuid(), Receiver(1, 45), "Receiver3", -1);
				// The message store is shared, so old messages are cleared, and the checks below
				// also filter by this handle. The event is raised by reading the private
				// BeforeCompile field through reflection. The ?. makes the call a no-op when no
				// handler is attached, which would fail the checks.
				CompilationMessageStore.ClearMessages();
				// The event manager forwards the language model's BeforeCompile; it is raised as it would forward it.
				var events = ComponentManager.Singleton.GetSystemInstance<IEventManager>();
				((CompileEventHandler)events.GetType().GetField("BeforeCompile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.GetValue(events))?.Invoke(events, new CompileEventArgs(Guid.NewGuid()));

				// Only the second holder of the shared address is reported, not the first one
				// added.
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
				// Uses the existing singleton, or else creates the system instance and casts it to
				// the concrete type; later tests repeat this pattern.
				var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
				Guid plc = Objects.AddObject(9902, Guid.Empty, Guid.NewGuid(), Device(4096, "PLC"), "PLC", -1);
				Guid safetyCpu = Objects.AddObject(9902, plc, Guid.NewGuid(), Device(8, "NX3810"), "SafetyCpu", -1);
				Guid imported = Objects.AddObject(9902, plc, Guid.NewGuid(), Device(8, "IO"), "SafetyIO", -1);
				// Only this object is registered as imported; the controller and the safety CPU
				// stay ordinary objects.
				manager.AddObject(imported);
				// Save writes the imported list, which the next lines read back from the project's
				// auxiliary entry.
				manager.Save(9902, new FileInfo(Path.Combine(Path.GetTempPath(), "safety.project")));

				var aux = new MemoryStream();
				Objects.GetAuxiliaryFileEntry(9902, "ObjectsImported_4562eda7", aux);
				// Rewound so XDocument.Load reads the entry from its start.
				aux.Position = 0;
				Assert.Contains(XDocument.Load(aux).Descendants("Object"), e => (string)e.Attribute("Guid") == imported.ToString());
				Assert.True(manager.IsObjectImported(9902, imported));
				Assert.False(manager.IsObjectImported(9902, plc));
				// An imported object is locked: it can be neither changed nor removed.
				Assert.ThrowsAny<Exception>(() => Objects.GetObjectToModify(9902, imported));
				Assert.ThrowsAny<Exception>(() => Objects.RemoveObject(9902, imported));
				Assert.NotNull(Objects.GetObjectToModify(9902, plc));

				// The navigator draws the imported object locked and hides the safety CPU.
				var navigator = ComponentManager.Singleton.CreateInstance<INavigatorControlExtension2>(new Guid("{5a32b138-bf59-4d5b-830c-5b9f0938bb7e}"));
				Image icon = null, plain = null;
				// The icon callback fills its ref argument for the imported object and leaves it
				// null for the controller.
				navigator.GetAdditionalIconCallback(null)(null, Objects.GetMetaObjectStub(9902, imported), null, ref icon);
				navigator.GetAdditionalIconCallback(null)(null, Objects.GetMetaObjectStub(9902, plc), null, ref plain);
				Assert.NotNull(icon);
				Assert.Null(plain);
				// The filter returns false to hide an object and true to show it.
				Assert.False(navigator.GetAdditionalFilterCallback(null)(null, Objects.GetMetaObjectStub(9902, safetyCpu), null));
				Assert.True(navigator.GetAdditionalFilterCallback(null)(null, Objects.GetMetaObjectStub(9902, plc), null));

				// The catalogue offers nothing under an imported object, and never the safety CPU.
				var catalogue = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory2>(new Guid("{8dc6e373-3b51-445a-80b8-d138ab972057}"));
				// Match reports through its out argument whether the catalogue hides a description
				// when adding under the given parent object.
				Func<string, IMetaObjectStub, bool> hidden = (id, under) =>
				{
					catalogue.Match(under, new HostDeviceDescription(new HostDeviceIdentification(8, id, "1.0"), new HostDeviceInfo()), null, out bool hide, default(AddDeviceContext));
					return hide;
				};
				// Holds with no parent object at all.
				Assert.True(hidden("NX3810", null));
				Assert.True(hidden("IO2", Objects.GetMetaObjectStub(9902, imported)));
				Assert.False(hidden("IO2", Objects.GetMetaObjectStub(9902, plc)));

				// "Delete imported safety objects" removes them from the project.
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("0cb0dda7-749a-4943-a451-be1e7bdfb4d3")).ExecuteBatch(new string[0]);
				// The delete command removes only imported objects: the unregistered safety CPU
				// stays, and the manager ends with none left.
				Assert.False(Objects.ExistsObject(9902, imported));
				Assert.True(Objects.ExistsObject(9902, safetyCpu));
				Assert.False(manager.AreObjectsImported);
			});
		}

		// A device whose description gives its name; a physical one lists the logical devices it is mapped onto (none yet).
		private static HostDeviceObject Named(int type, string id, string name, params XElement[] device)
		{
			HostDeviceObject result = Device(type, id);
			// Replaces any description Device gave. The extra elements come first inside Device,
			// followed by DeviceInfo/Name.
			result.Description = new XElement("DeviceDescription", new XElement("Device", device, new XElement("DeviceInfo", new XElement("Name", name))));
			return result;
		}

		// The WHSB bus connector of a module: its parameter packs rack * 256 + slot.
		private static XElement Whsb(int slot) => new XElement("Connector", new XAttribute("moduleType", 1), new XAttribute("interface", "Nexto.WHSB"),
			new XAttribute("role", "child"), new XAttribute("connectorId", 1), new XElement("HostParameterSet",
				new XElement("Parameter", new XAttribute("ParameterId", 0x40110000), new XAttribute("type", "std:DINT"), new XElement("Value", slot))));

		// A device description; the NX3810 is programmable (its description has target settings), so the host gives it an application.
		private static byte[] Description(int type, string id, string settings) => Encoding.UTF8.GetBytes($"<DeviceDescription>{settings}<Device><DeviceIdentification>" +
			$"<Type>{type}</Type><Id>{id}</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>{id}</Name></DeviceInfo></Device></DeviceDescription>");

		private static byte[] Zip(string name, byte[] content)
		{
			var stream = new MemoryStream();
			// The archive is disposed before ToArray so that its central directory is written.
			// leaveOpen keeps the MemoryStream usable afterwards.
			using (var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, true))
			using (Stream entry = archive.CreateEntry(name).Open())
				entry.Write(content, 0, content.Length);
			return stream.ToArray();
		}

		// A device added by the add-device command from its installed description; a controller gets its PLC logic with an application.
		private static Guid AddDevice(int handle, Guid parent, int type, string id)
		{
			((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"), handle.ToString(), parent.ToString(), "-1", type.ToString(), id, "1.0.0.0", id);
			// The command takes every argument as a string, with the device id repeated as the
			// object name. The new object is then found by that name, which Single requires to be
			// unique in the project.
			return Objects.GetAllObjects(handle, id).Single();
		}

		[Fact]
		public void ImportSafetyProject_AddsTheSafetyCpuAndTheProfibusSlaveWithTheirMappedModules()
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// Installs into the first repository source; each returned identification is kept so
			// finally can remove it.
			Func<int, string, string, IDeviceIdentification> install = (type, id, settings) => repository.ImportDevice(new MemoryStream(Description(type, id, settings)), repository.Sources[0], "", false);
			// The last slot stays null until the test records the description the import installs;
			// the null filter in finally skips it if the test fails before then.
			IDeviceIdentification[] installed = { install(32, "NX5001", ""), install(40065, "NX3810", "<TargetSettings/>"), install(4096, "074B HX3040", ""), install(8, "074B HX9001", ""), null };

			// The safety project: a safety CPU in slot 3 whose logical I/O holds two logical devices, and a PROFIBUS slave in slot 4
			// whose two modules are mapped onto them.
			IProject safety = projects.CreateProject(Path.GetTempPath(), "safety" + Guid.NewGuid().ToString("N"));
			int h = safety.Handle;
			Guid safetyPlc = Objects.AddObject(h, Guid.Empty, Guid.NewGuid(), Named(4096, "PLC", "PLC"), "SafetyPLC", -1);
			// Whsb(3) puts the safety CPU in slot 3 and the slave below in slot 4; the import is
			// checked to place them at rack positions 3 and 4.
			Guid safetyCpu = Objects.AddObject(h, safetyPlc, Guid.NewGuid(), Named(40065, "NX3810", "NX3810", Whsb(3)), "SafetyCpu", -1);
			Guid logicalIo = Objects.AddObject(h, safetyCpu, Guid.NewGuid(), new HostLogicalIOObject(), "Logical I/O", -1);
			Guid slave = Objects.AddObject(h, safetyPlc, Guid.NewGuid(), Named(32, "NX5001", "NX5001", Whsb(4)), "Slave", -1);
			Guid slot = Objects.AddObject(h, slave, Guid.NewGuid(), Named(33, "Slot", "Slot"), "Slot1", -1);
			// The names passed to MappedDevice below tie each _P module to the logical device of
			// that name.
			Guid[] logical = new[] { "SafeIn1", "SafeIn2" }.Select(name => Objects.AddObject(h, logicalIo, Guid.NewGuid(), Named(34, "FDI", "FDI"), name, -1)).ToArray();
			Guid[] modules = new[] { "SafeIn1", "SafeIn2" }.Select(name => Objects.AddObject(h, slot, Guid.NewGuid(),
				Named(35, "FDI-P", "FDI-P", new XElement("MappedDevices", new XElement("MappedDevice", name))), name + "_P", -1)).ToArray();
			// The safety-related entry archives the description of the logical devices, by name, id, version and type.
			Objects.PutAuxiliaryFileEntry(h, "6469fae4-f183-44eb-a4f4-67fc7fc3cfbc", new MemoryStream(Zip("Devices/" + Uri.EscapeDataString("FDI     FDI     1.0     34     .zip"),
				Zip("fdi.xml", Description(34, "FDI", "")))));
			((HostProject)safety).Save(null, "MasterTool Safety");
			// Closed before the import, which gets only its path.
			safety.Close();
			try
			{
				WithProject(9904, () =>
				{
					var project = (HostProject)projects.PrimaryProject;
					// The HX3040 controller and its rack, added by the add-device command.
					Guid plc = AddDevice(9904, Guid.Empty, 4096, "074B HX3040");
					AddDevice(9904, plc, 8, "074B HX9001");
					// The application is added by hand and made the active one before importing.
					project.ActiveApplication = Objects.AddObject(9904, plc, Guid.NewGuid(), new PELTELOR.ElreVia.ApplicationObject.HostApplicationObject(), "Application", -1);
					// The configuration must hold exactly one rack, the one just added.
					var rack = Evsatro.Devices.DeviceData.Configuration.GetConfiguration(9904).GetRacks().Single();

					var import = (IStandardCommand)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager.GetBatchCommand(new[] { "project", "importsafety" });
					import.ExecuteBatch(new[] { safety.Path });

					Assert.Equal("The safety project was imported.", ((HostMessageService)ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService).Messages.Last().Value);
					Guid[] slots = rack.GetDeviceList();
					// Positions 3 and 4 of the rack now hold the imported safety CPU and slave,
					// matching the slots in the safety project.
					Assert.Equal(new[] { "NX3810", "NX5001" }, slots.Skip(3).Take(2).Select(g => ((IDeviceObject)Objects.GetObjectToRead(9904, g).Object).DeviceIdentification.Id));
					// The slave's modules, mapped onto the logical devices under the new safety CPU's logical I/O.
					Assert.Equal(new[] { "Slot1" }, Objects.GetMetaObjectStub(9904, slots[4]).SubObjectGuids.Select(g => Objects.GetMetaObjectStub(9904, g).Name));
					// modules and logical hold Guids from the safety project and are read under
					// 9904, so the import keeps the object Guids.
					Assert.Equal(new[] { "SafeIn1", "SafeIn2" }, modules.Select(g => ((ILogicalDevice)Objects.GetObjectToRead(9904, g).Object).MappedDevices[0].MappedDevice));
					Assert.Equal(logicalIo, Objects.GetMetaObjectStub(9904, logical[0]).ParentObjectGuid);
					Assert.Contains(logicalIo, CodeBase.Extensions.ObjectManagerExtension.GetDescendants(Objects, 9904, slots[3]).Select(stub => stub.ObjectGuid));
					Assert.True(manager.IsObjectImported(9904, modules[1]) && manager.IsObjectImported(9904, slots[3]));
					// The identification is recorded before it is checked, so finally also removes
					// the description the import installed from the archived entry.
					Assert.NotNull(repository.GetDevice(installed[4] = repository.CreateDeviceIdentification(34, "FDI", "1.0.0.0")));
				});
			}
			finally
			{
				// Runs even when an assertion fails, so the repository keeps none of the test
				// descriptions.
				foreach (IDeviceIdentification id in installed.Where(id => id != null))
					repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}

		[Fact]
		public void ImportSafetyProject_RefusesAProjectOfAnotherProfile_AndImportsNothingFromOneWithoutMappedDevices()
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
			// Saves a minimal project under the given profile: one controller with an empty Device
			// element, plus a one-byte safety entry when asked.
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
				Guid plc = HxController(9903);
				project.ActiveApplication = Objects.AddObject(9903, plc, Guid.NewGuid(), new PELTELOR.ElreVia.ApplicationObject.HostApplicationObject(), "Application", -1);
				var import = (IStandardCommand)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager.GetBatchCommand(new[] { "project", "importsafety" });

				// Another profile is refused with this exact message, and the manager is left not
				// importing.
				var refused = Assert.ThrowsAny<Exception>(() => import.ExecuteBatch(new[] { safetyFile("Other", true) }));
				Assert.Equal("The project was not saved by the safety programming tool.", refused.Message);
				Assert.False(manager.IsImportingSafetyProject);

				var messages = ((HostMessageService)ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService).Messages;
				// The right profile with no mapped devices imports nothing, yet the file still
				// becomes the manager's safety project file.
				string file = safetyFile("MasterTool Safety", true);
				import.ExecuteBatch(new[] { file });
				Assert.Equal("Nothing was imported.", messages.Last().Value);
				Assert.Equal(file, manager.SafetyProjectFile.FullName);
			});
		}

		[Fact]
		public void SafetyCpuEditor_ShowsTheImportedSafetyProjectAndTheUsedSafetyDataLengths()
		{
			WithProject(9905, () =>
			{
				var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
				// Builds a SafetyData parameter whose length sub-element holds the value. The CPU
				// gets 12 and 8, which the editor shows as used input and output.
				Func<long, int, XElement> length = (id, value) => new XElement("Parameter", new XAttribute("ParameterId", id), new XAttribute("type", "SafetyData"),
					new XElement("SubElement", new XAttribute("identifier", "length"), new XElement("Value", value)));
				Guid plc = Objects.AddObject(9905, Guid.Empty, Guid.NewGuid(), Device(4096, "PLC"), "PLC", -1);
				Guid safetyCpu = Objects.AddObject(9905, plc, Guid.NewGuid(), Device(40065, "NX3810", new XElement("Connector", new XAttribute("moduleType", 65),
					new XAttribute("interface", "Safety"), new XAttribute("role", "parent"), new XAttribute("connectorId", 2),
					new XElement("HostParameterSet", length(1342177313, 12), length(1342177314, 8)))), "SafetyCpu", -1);
				var file = new FileInfo(Path.Combine(Path.GetTempPath(), "safety.project"));
				// Saving makes the file the safety project, whose full path the editor shows.
				manager.Save(9905, file);
				try
				{
					// The host opens a device's editor frame, which takes the editor of the factory that matches the safety CPU.
					var frame = (PELTELOR.ElreVia.DeviceEditor.HostDeviceEditorFrame)new PELTELOR.ElreVia.Core.Views.HostFrame()
						.OpenEditorView(Objects.GetMetaObjectStub(9905, safetyCpu), Guid.Empty, null);
					// The frame must hold exactly one page.
					var page = Assert.Single(frame.Pages);
					Assert.Equal("Status", page.PageName);
					// Searches the page's whole control tree by name; Single requires each name to
					// occur once.
					Func<string, string> text = name => page.Control.Controls.Find(name, true).Single().Text;
					Assert.Equal(new[] { file.FullName, "12", "8" }, new[] { text("filePathText"), text("usedInputText"), text("usedOutputText") });
				}
				finally
				{
					// The manager is shared, so the imported objects are cleared even when an
					// assertion fails.
					manager.RemoveAllObjectsImported();
				}
			});
		}

		[Fact]
		public void ImportSafetyProject_CopiesAnExchangeGvlIntoTheApplication_AndItsExchangeDeviceUnderTheSafetyCpu()
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var manager = ObjectsImportedManager.Instance ?? (ObjectsImportedManager)ComponentManager.Singleton.GetSystemInstance<IObjectsImportedManager>();
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// Descriptions for the safety CPU, the controller and the rack, removed again in
			// finally.
			IDeviceIdentification[] installed = new[] { (40065, "NX3810", "<TargetSettings/>"), (4096, "074B HX3040", ""), (8, "074B HX9001", "") }
				.Select(d => repository.ImportDevice(new MemoryStream(Description(d.Item1, d.Item2, d.Item3)), repository.Sources[0], "", false)).ToArray();

			// The safety project: a safety CPU whose logical I/O holds an exchange device, and a logical GVL in a folder mapped onto it.
			IProject safety = projects.CreateProject(Path.GetTempPath(), "safety" + Guid.NewGuid().ToString("N"));
			int h = safety.Handle;
			Guid safetyPlc = Objects.AddObject(h, Guid.Empty, Guid.NewGuid(), Named(4096, "PLC", "PLC"), "SafetyPLC", -1);
			Guid safetyCpu = Objects.AddObject(h, safetyPlc, Guid.NewGuid(), Named(40065, "NX3810", "NX3810", Whsb(3)), "SafetyCpu", -1);
			Guid logicalIo = Objects.AddObject(h, safetyCpu, Guid.NewGuid(), new HostLogicalIOObject(), "Logical I/O", -1);
			Guid exchange = Objects.AddObject(h, logicalIo, Guid.NewGuid(), Named(152, "Exchange", "Exchange", new XElement("Connector",
				new XAttribute("moduleType", 152), new XAttribute("interface", "Safety.Exchange"), new XAttribute("role", "parent"), new XAttribute("connectorId", 1))), "SafeExchange", -1);
			Guid folder = Objects.AddObject(h, safetyPlc, Guid.NewGuid(), ComponentManager.Singleton.CreateInstance<IFolderObject>(CodeBase.Guids.ObjectGuids.FolderObjectGuid), "Exchange lists", -1);
			var gvl = new HostLogicalGVLObject();
			// The GVL's first mapping names the exchange device by its object name.
			gvl.MappedDevices[0].MappedDevice = "SafeExchange";
			Guid exchangeGvl = Objects.AddObject(h, folder, Guid.NewGuid(), gvl, "SafeVars", -1);
			// The safety entry holds an archive with a single empty entry.
			Objects.PutAuxiliaryFileEntry(h, "6469fae4-f183-44eb-a4f4-67fc7fc3cfbc", new MemoryStream(Zip("Devices/none", new byte[0])));
			((HostProject)safety).Save(null, "MasterTool Safety");
			safety.Close();
			try
			{
				WithProject(9906, () =>
				{
					// The controller and its rack, added by the add-device command: its application stands at Device / Plc Logic / Application.
					AddDevice(9906, AddDevice(9906, Guid.Empty, 4096, "074B HX3040"), 8, "074B HX9001");
					// Found by name among the objects the add-device commands created; the
					// assignment both sets the active application and captures it.
					Guid application = projects.PrimaryProject.ActiveApplication = Objects.GetAllObjects(9906, "Application").Single();

					((IStandardCommand)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager.GetBatchCommand(new[] { "project", "importsafety" })).ExecuteBatch(new[] { safety.Path });

					Assert.Equal("The safety project was imported.", ((HostMessageService)ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService).Messages.Last().Value);
					// The GVL lies in a folder of the same name under the application, still mapped onto the exchange device.
					IMetaObjectStub gvlFolder = Objects.GetMetaObjectStub(9906, Objects.GetMetaObjectStub(9906, exchangeGvl).ParentObjectGuid);
					// The folder keeps its name and now sits directly under the application.
					Assert.Equal(new object[] { "Exchange lists", application }, new object[] { gvlFolder.Name, gvlFolder.ParentObjectGuid });
					Assert.Equal("SafeExchange", ((ILogicalDevice)Objects.GetObjectToRead(9906, exchangeGvl).Object).MappedDevices[0].MappedDevice);
					// The exchange device is under the new safety CPU's logical I/O, mapped always in the bus cycle.
					Assert.Equal(logicalIo, Objects.GetMetaObjectStub(9906, exchange).ParentObjectGuid);
					// The exchange device must carry exactly one connector, read as IConnector12
					// for its mapping settings.
					var connector = (IConnector12)((IDeviceObject)Objects.GetObjectToRead(9906, exchange).Object).Connectors.Cast<IConnector>().Single();
					Assert.Equal(new object[] { true, AlwaysMappingMode.AlwaysInBusCycle }, new object[] { connector.AlwaysMapping, connector.AlwaysMappingMode });
					Assert.True(manager.IsObjectImported(9906, exchangeGvl));
				});
			}
			finally
			{
				// Runs even when an assertion fails, so the installed descriptions never stay in
				// the repository.
				foreach (IDeviceIdentification id in installed)
					repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}
	}
}
