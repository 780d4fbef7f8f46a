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
			// The host creates the device verification, which finishes its set-up at once.
			ComponentManager.Singleton.GetSystemInstance<DeviceVerification>();
			return true;
		});

		private static readonly IObjectManager Objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static int s_handle = 6300;

		// A primary project whose active application is under a PLC, with a configuration of one rack.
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
				test(handle, plc, configuration, new RackDataBase(Guid.NewGuid(), configuration) { Number = 0 });
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		private static IObject Device(int type, string id) => new HostDeviceObject(new HostDeviceIdentification(type, id, "1.0"));

		private static T Module<T>(int handle, Guid plc, Configuration configuration, RackDataBase rack, int slot, IObject device = null) where T : ModuleDataBase, new()
		{
			Guid guid = Objects.AddObject(handle, plc, Guid.NewGuid(), device ?? Device(8, typeof(T).Name), typeof(T).Name.Replace("Data", "_") + slot, -1);
			var module = new T { UniqueId = guid, Configuration = configuration, Rack = rack, RackSlot = slot };
			configuration.Add(module);
			return module;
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

		[Fact]
		public void Compile_ARackWithTheCpuAfterTwoPowerSuppliesPasses_ASecondRackNeedsTheLicence()
		{
			WithProject((handle, plc, configuration, rack) =>
			{
				Module<HX8300Data>(handle, plc, configuration, rack, 0);
				Module<HX8305Data>(handle, plc, configuration, rack, 1);
				Module<HX3040Data>(handle, plc, configuration, rack, 2);
				Guid application = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject.ActiveApplication;
				Assert.Empty(Compile(application));

				// No licence key: the bus expansion is not allowed, so a second rack is an error.
				new RackDataBase(Guid.NewGuid(), configuration) { Number = 1 };
				Assert.Equal(new[] { "More than one rack needs a licence that allows the bus expansion." }, Compile(application));
			});
		}

		[Fact]
		public void Compile_RefusesAPowerSupplyPastTheSecondSlotAndACpuInTheWrongSlot()
		{
			WithProject((handle, plc, configuration, rack) =>
			{
				Module<HX8320Data>(handle, plc, configuration, rack, 0);
				Module<HX3040RData>(handle, plc, configuration, rack, 1);
				Module<HX8325Data>(handle, plc, configuration, rack, 3);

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
			var device = (HostDeviceObject)Device(8, "HX8300");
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
				new RackDataBase(Guid.NewGuid(), configuration) { Number = 1 };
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
				var cpu = new HX3040Data(Guid.NewGuid(), configuration) { Rack = rack, RackSlot = 0 };
				// The diagram adds the device object of the CPU after its data: the device-add rules run.
				Objects.AddObject(handle, plc, cpu.UniqueId, Device(8, "HX3040"), "CPU", -1);

				var layout = DeviceVerification.GetLibraryLayout(handle);
				Assert.Equal(new[] { 43000 }, layout.BlockedBands);
				Assert.Empty(layout.BlockedDevices);
			});
		}
	}
}
