using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave;
using PELTELOR.ElreVia.DeviceObject;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	public class ProfibusSlaveTests
	{
		private static int Project;

		private static IParameterSet2 Parameters(Dictionary<long, string> values, long bitSizeId = 0)
		{
			return Fake<IParameterSet2>.Of(
				"GetParameter", (Func<object[], object>)(args => values.ContainsKey((long)args[0]) ? Fake<IParameter>.Of("Id", (long)args[0], "Value", values[(long)args[0]], "GetBitSize", (long)args[0] == bitSizeId ? 32L : 0L) : null),
				"GetEnumerator", (Func<object[], object>)(args => new object[0].GetEnumerator()));
		}

		// A device whose connectors are of the given module types and roles, each used by a module.
		private static IDeviceObject Device(Guid guid, params IConnector[] connectors)
		{
			return Fake<IDeviceObject>.Of(
				"DeviceIdentification", Fake<IDeviceIdentification>.Of("Type", 0),
				"MetaObject", Fake<IMetaObject>.Of("ProjectHandle", Project, "ObjectGuid", guid),
				"Connectors", Fake<IConnectorCollection>.Of("GetEnumerator", (Func<object[], object>)(args => connectors.GetEnumerator())));
		}

		private static IConnector Connector(int nModuleType, ConnectorRole role, IParameterSet2 parameters, Func<IDeviceObject> device = null)
		{
			IAdapter used = Fake<ISlotAdapter>.Of("Modules", new[] { Guid.NewGuid() });
			return Fake<IConnector>.Of("ModuleType", nModuleType, "ConnectorRole", role, "Interface", "Profibus.Module", "HostParameterSet", parameters,
				"Adapters", Fake<IAdapterList>.Of("GetEnumerator", (Func<object[], object>)(args => new[] { used }.GetEnumerator())),
				"GetDeviceObject", (Func<object[], object>)(args => device?.Invoke()));
		}

		[Fact]
		public void CompileCheck_ReportsASlaveWhoseModulesExceedItsInputLength()
		{
			var controller = (ISystemInstanceRequiresInitialization)ComponentManager.Singleton.GetSystemInstance<IDPDeviceConfigController>();
			controller.OnAllSystemInstancesAvailable();
			IObjectManager objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			HostLanguageModelManager languageModels = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			HostProjects projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			IProject project = projects.CreateProject(System.IO.Path.GetTempPath(), "Profibus" + Guid.NewGuid().ToString("N"));
			Project = project.Handle;
			Guid plc = Guid.NewGuid(), app = Guid.NewGuid(), slave = Guid.NewGuid(), module = Guid.NewGuid();
			IDeviceObject slaveDevice = null;
			slaveDevice = Device(slave,
				Connector(34, ConnectorRole.Child, Parameters(new Dictionary<long, string> { [102L] = "2", [103L] = "200", [106L] = "TRUE" })),
				Connector(37, ConnectorRole.Parent, Parameters(new Dictionary<long, string>()), () => slaveDevice));
			try
			{
				projects.PrimaryProject = project;
				objects.AddObject(Project, Guid.Empty, plc, Device(plc), "PLC", -1);
				objects.AddObject(Project, plc, app, Fake<IObject>.Of(), "Application", -1);
				objects.AddObject(Project, plc, slave, slaveDevice, "Slave", -1);
				objects.AddObject(Project, slave, module, Device(module, Connector(37, ConnectorRole.Child, Parameters(new Dictionary<long, string> { [0x1000L] = "0" }, 0x1000L))), "Module", -1);

				languageModels.RaiseBeforeCompile(app);

				string model = ((ILanguageModelProvider)controller).GetLanguageModel();
				Assert.Contains(languageModels.LanguageModels, provider => provider == controller);
				Assert.Contains("Profibus_Errors", model);
				Assert.Contains(slave.ToString(), model);
				Assert.Contains("more than 2 bytes of inputs", model);
				Assert.DoesNotContain("bytes of outputs", model);
			}
			finally
			{
				languageModels.LanguageModels.Remove((ILanguageModelProvider)controller);
				projects.PrimaryProject = old;
				projects.Remove(project);
			}
		}
	}
}
