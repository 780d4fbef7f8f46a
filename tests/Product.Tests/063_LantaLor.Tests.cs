using System;
using System.Linq;
using CodeBase.CommonInterfaces;
using CodeBase.Messages;
using Evsatro.Devices.DeviceData;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.DiagramEditor.Verifications;
using Key;
using LantaLor.DeviceData.Modules.Cpu;
using LantaLor.DeviceData.Modules.PowerSupply;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests.LantaLorTests
{
	public class LantaLorApplication : IObject, IApplicationObject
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

	public class LantaLorTests
	{
		private static readonly Lazy<bool> Started = new Lazy<bool>(() =>
		{
			// As at the program's start: the products are known, no licence key is made (the unlicensed Lite product).
			ProductInformation.SetProducts("Lite", new[] { new ProductInformation("P-LITE", "Product Lite", "Lite", null) });
			LicenseKey.SetDefaultProduct(ProductInformation.Lite);
			// The host creates the diagram editor and the device verification (in this order, as at start), which finish their set-up at once.
			ComponentManager.Singleton.GetSystemInstance<Evsatro.DiagramEditor.HostDiagramEditor>();
			ComponentManager.Singleton.GetSystemInstance<DeviceVerification>();
			return true;
		});

		private static readonly IObjectManager Objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static int s_handle = 6300;

		// A primary project whose active application is under a PLC, with one rack, which the diagram editor puts into the configuration.
		private static void WithProject(Action<int, Guid, Configuration, RackDataBase> test)
		{
			Assert.True(Started.Value);
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			int handle = ++s_handle;
			var project = new HostProject { Handle = handle };
			projects.PrimaryProject = project;
			try
			{
				Guid plc = Objects.AddObject(handle, Guid.Empty, Guid.NewGuid(), Device(4096, "PLC"), "PLC", -1);
				project.ActiveApplication = Objects.AddObject(handle, plc, Guid.NewGuid(), new LantaLorApplication(), "Application", -1);
				var configuration = Configuration.GetConfiguration(handle);
				Objects.AddObject(handle, plc, Guid.NewGuid(), Device(8, "074B HX9001"), "Rack0", -1);
				test(handle, plc, configuration, configuration.GetRacks().Single());
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		private static IObject Device(int type, string id) => new HostDeviceObject(new HostDeviceIdentification(type, id, "1.0"));

		// A module added to the project; the diagram editor puts it into the rack at the slot it expects.
		private static T Module<T>(int handle, Guid plc, Configuration configuration, RackDataBase rack, int slot, IObject device = null) where T : ModuleDataBase, new()
		{
			Guid guid = Objects.AddObject(handle, plc, Guid.NewGuid(), device ?? Device(8, "074B " + typeof(T).Name.Replace("Data", "")), typeof(T).Name.Replace("Data", "_") + slot, -1);
			var module = (T)configuration.GetDevice(guid);
			Assert.Equal((rack, slot), (module.Rack, module.RackSlot));
			return module;
		}

		// A module whose bus connector's position parameter names its slot in rack 0.
		private static IObject Positioned(string id, int slot)
		{
			var device = (HostDeviceObject)Device(8, id);
			device.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Device><Connector moduleType='8' interface='Hadron.Bus' role='child' connectorId='1'><HostParameterSet>" +
				"<Parameter ParameterId='1074855936' type='std:DINT'><Value>" + slot + "</Value></Parameter></HostParameterSet></Connector></Device></DeviceDescription>");
			return device;
		}

		private static string[] Compile(Guid application)
		{
			CompilationMessageStore.ClearMessages();
			// The event manager forwards the language model's BeforeCompile; it is raised as it would forward it.
			var events = ComponentManager.Singleton.GetSystemInstance<IEventManager>();
			((CompileEventHandler)events.GetType().GetField("BeforeCompile", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.GetValue(events))?.Invoke(events, new CompileEventArgs(application));
			return CompilationMessageStore.GetMessages().Select(message => message.Text).Distinct().ToArray();
		}

		// From the program's start (no licence key): the HX3040 controller (whose bus position is slot 2), a rack and two power supplies
		// added by the add-device command; the diagram editor puts the power supplies into slots 0 and 1, so the CPU's slot passes; the
		// second rack needs the licence.
		[Fact]
		public void Build_FromTheProgramsStart_ACpuAfterTwoPowerSuppliesPasses_ASecondRackNeedsTheLicence()
		{
			string stFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "t063-build");
			System.IO.Directory.CreateDirectory(stFolder);
			string stResult = System.IO.Path.Combine(stFolder, "messages.txt"), stScript = System.IO.Path.Combine(stFolder, "build.py");
			var descriptions = new[] { (4096, "074B HX3040", "<Connector moduleType='8' interface='Hadron.Bus' role='child' connectorId='1'><HostParameterSet>" +
				"<Parameter ParameterId='1074855936' type='std:DINT'><Value>2</Value></Parameter></HostParameterSet></Connector>"), (8, "074B HX9001", ""), (8, "074B HX8300", ""), (8, "074B HX8305", "") }.Select(d =>
			{
				string stPath = System.IO.Path.Combine(stFolder, d.Item2 + ".devdesc.xml");
				System.IO.File.WriteAllText(stPath, "<DeviceDescription><Device><DeviceIdentification><Type>" + d.Item1 + "</Type><Id>" + d.Item2 + "</Id><Version>1.0</Version>" +
					"</DeviceIdentification><DeviceInfo><Name>" + d.Item2 + "</Name></DeviceInfo>" + d.Item3 + "</Device></DeviceDescription>");
				return "r'" + stPath + "'";
			});
			System.IO.File.WriteAllText(stScript,
				"for f in (" + string.Join(", ", descriptions) + "): device_repository.import_device(f, device_repository.sources[0])\n" +
				"p = projects.create(r'" + System.IO.Path.Combine(stFolder, "Hx.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, '074B HX3040', '1.0'))\n" +
				"plc = p.find('PLC')[0]\n" +
				"for name, id in (('Rack0', 'HX9001'), ('PS0', 'HX8300'), ('PS1', 'HX8305')): plc.add(name, DeviceID(8, '074B ' + id, '1.0'), None)\n" +
				"def build():\n" +
				"\tsystem.commands['build'].execute()\n" +
				"\treturn '|'.join(system.get_messages('" + CodeBase.Guids.ComponentGuids.CompileMessageCategoryGuid + "'))\n" +
				"first = build()\n" +
				"plc.add('Rack1', DeviceID(8, '074B HX9001', '1.0'), None)\n" +
				"out = open(r'" + stResult + "', 'w')\n" +
				"out.write(first + '\\n' + build())\n" +
				"out.close()\n");
			System.IO.File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");
			string[] messages = System.IO.File.Exists(stResult) ? System.IO.File.ReadAllLines(stResult) : new string[0];
			System.IO.Directory.Delete(stFolder, true);

			Assert.True(run.exitCode == 0, run.error);
			Assert.DoesNotContain("slot", messages[0]);
			Assert.Contains("More than one rack needs a licence that allows the bus expansion.", messages[1].Split('|'));
		}

		[Fact]
		public void Compile_RefusesAPowerSupplyPastTheSecondSlotAndACpuInTheWrongSlot()
		{
			WithProject((handle, plc, configuration, rack) =>
			{
				Module<HX8320Data>(handle, plc, configuration, rack, 0);
				Module<HX3040RData>(handle, plc, configuration, rack, 1, Device(8, "HX3040R"));
				Module<HX8325Data>(handle, plc, configuration, rack, 3, Positioned("074B HX8325", 3));

				var messages = Compile(ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject.ActiveApplication);

				Assert.Contains("The power supply HX8325_3 must be in slot 1 of rack 0.", messages);
				Assert.Contains("The CPU HX3040R_1 must be in slot 2 of its rack.", messages);
				Assert.Equal(2, messages.Length);
				// The power supply at slot 3 is the redundant one, and reads its consumption negated.
				Assert.True(((HadronPowerSupplyDataBase)configuration.GetDevice(rack.GetDeviceList()[3])).IsRedundantPowerSupply);
				Assert.False(((HadronPowerSupplyDataBase)configuration.GetDevice(rack.GetDeviceList()[0])).IsRedundantPowerSupply);
			});
		}

		// A bus-expansion power supply whose cable-type parameter (an enumeration) holds the given value.
		private static IObject BusExpansion(string cableValue)
		{
			var device = (HostDeviceObject)Device(8, "074B HX8300");
			device.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Types><EnumType name='CableType' basetype='std:USINT'>" +
				"<Enum identifier='NC'><VisibleName>Not connected</VisibleName><Value>0</Value></Enum><Enum identifier='C1'><VisibleName>Cable 1</VisibleName><Value>1</Value></Enum>" +
				"</EnumType></Types><Device><Connector moduleType='8' interface='Hadron.Bus' role='child' connectorId='1'><HostParameterSet>" +
				"<Parameter ParameterId='1627394049' type='std:STRUCT'><SubElement identifier='Value' type='local:CableType'><Value>" + cableValue + "</Value></SubElement></Parameter>" +
				"</HostParameterSet></Connector></Device></DeviceDescription>");
			return device;
		}

		[Fact]
		public void Compile_TheMainBusExpansionOfSeveralRacksNeedsItsCable()
		{
			WithProject((handle, plc, configuration, rack) =>
			{
				var main = Module<HX8300Data>(handle, plc, configuration, rack, 0, BusExpansion("0"));
				Module<HX8305Data>(handle, plc, configuration, rack, 1);
				Objects.AddObject(handle, plc, Guid.NewGuid(), Device(8, "074B HX9001"), "Rack1", -1);
				Guid application = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject.ActiveApplication;

				Assert.Equal("Not connected", main.CableType);
				Assert.Equal(new[] { "The bus expansion of rack 0 has no cable connected." }, Compile(application));

				// With a cable connected the check passes.
				Objects.RemoveObject(handle, main.UniqueId);
				Objects.AddObject(handle, plc, main.UniqueId, BusExpansion("1"), "HX8300_0", -1);
				Assert.Equal("Cable 1", main.CableType);
				Assert.Empty(Compile(application));
			});
		}

		[Fact]
		public void AddingTheCpu_BlocksTheOtherCpusOfTheLibrary()
		{
			WithProject((handle, plc, configuration, rack) =>
			{
				// The diagram editor puts the CPU into the configuration before the device-add rules run.
				Objects.AddObject(handle, plc, Guid.NewGuid(), Device(8, "074B HX3040"), "CPU", -1);

				var layout = DeviceVerification.GetLibraryLayout(handle);
				Assert.Equal(new[] { 43000 }, layout.BlockedBands);
				Assert.Empty(layout.BlockedDevices);
			});
		}
	}
}
