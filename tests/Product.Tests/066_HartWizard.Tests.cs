/*
 * Covers the HART wizard object factory and the parts it uses to build a program. The tests cover
 * the factory's Create and parent checks, its private Poupulate step on a real project, the
 * declaration text generator and the grid of the configuration form. Object-manager tests work
 * under fixed project handles and remove what they added in finally blocks. The project test also
 * swaps the primary project and imports a CPU description, and undoes both afterwards. It calls
 * Poupulate only after adding the POU and calling ObjectCreated with its GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeObject;
using HartWizard;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// A bare application object, so tests can place applications under a device or at the root.
	/// </summary>
	public class HartWizardApplication : HostObject, IApplicationObject { }

	public class HartWizardTests
	{
		/// <summary>
		/// Component GUID from which the HART factory is created in every test.
		/// </summary>
		private static readonly Guid HartFactoryGuid = new Guid("AEBFA533-ACB8-42E5-9ABA-8EAF391BCBA4");

		[Fact]
		public void Factory_CreatesTheNamedProgramThroughThePouFactoryAndRefusesForeignBatchArguments()
		{
			var factory = (HartObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(HartFactoryGuid);
			{
				// The name typed into the factory's name control becomes the program name.
				factory.ObjectNameControl.Text = "HartRead";
				var pou = Assert.IsType<HostPOUObject>(factory.Create());
				// Create gives a POU whose declaration is an empty PROGRAM block with \n line ends
				// and whose implementation uses the ST factory.
				Assert.Equal("PROGRAM HartRead\nVAR\nEND_VAR\n", pou.DeclarationText);
				Assert.Equal(CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid, pou.ImplementationFactoryGuid);

				// Four batch arguments are too few. With five, the second must be the ST
				// implementation factory GUID, or BatchExecutionException is thrown. The fifth
				// must be a number, so "four" fails as a wrong type.
				Assert.Throws<BatchTooFewArgumentsException>(() => factory.Create(new string[4]));
				Assert.Throws<BatchExecutionException>(() => factory.Create(new[] { "", Guid.NewGuid().ToString(), "", "", "4" }));
				Assert.Throws<BatchWrongArgumentTypeException>(() => factory.Create(new[] { "", CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid.ToString(), "", "", "four" }));
			}
		}

		[Fact]
		public void Factory_IsOfferedOnlyUnderAnApplicationOfAController()
		{
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			const int handle = 9066;
			// The PLC and the lone application sit at the root of handle 9066, while the other
			// application sits under the PLC.
			Guid plc = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new HostDeviceObject(new HostDeviceIdentification(4096, "9066 0001", "1.0")), "PLC", -1);
			Guid app = mgr.AddObject(handle, plc, Guid.NewGuid(), new HartWizardApplication(), "Application", -1);
			Guid loneApp = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new HartWizardApplication(), "LoneApplication", -1);
			try
			{
				var factory = (HartObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(HartFactoryGuid);
				{
					// Only the application under the PLC is accepted; an application with no
					// device parent, the device itself and null are all refused.
					Assert.True(factory.AcceptsParentObject(mgr.GetObjectToRead(handle, app).Object));
					Assert.False(factory.AcceptsParentObject(mgr.GetObjectToRead(handle, loneApp).Object));
					Assert.False(factory.AcceptsParentObject(mgr.GetObjectToRead(handle, plc).Object));
					Assert.False(factory.AcceptsParentObject(null));
				}
			}
			finally
			{
				// Only the two root objects are removed here; the application under the PLC is not
				// removed on its own.
				mgr.RemoveObject(handle, plc);
				mgr.RemoveObject(handle, loneApp);
			}
		}

		[Fact]
		public void Populate_WritesTheProgramIntoTheNewPouReferencesTheLibraryAndAddsItToTheMainTask()
		{
			const int handle = 9068;
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var projects = (PELTELOR.ElreVia.Core.HostProjects)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects;
			var primary = projects.PrimaryProject;
			IDeviceRepository5 repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// A minimal CPU description is imported so the add-device service can place the
			// device; it is removed in the finally block.
			IDeviceIdentification cpu = repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>"
				+ "<Id>9068 0001</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>CPU</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			// The primary project is pointed at handle 9068 for the test and put back afterwards.
			projects.PrimaryProject = new PELTELOR.ElreVia.Core.HostProject { Handle = handle };
			try
			{
				// Takes the first registered implementation of the add-device service and adds the
				// CPU at the project root.
				var addDevice = (CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)).First());
				IMetaObjectStub plc = Stubber.ToStub(handle, addDevice.Execute(new ObjectRef(handle, Guid.Empty), null, 4096, "9068 0001").ObjectGuid);
				// The application is found under the device's PLC logic object; the task
				// configuration and MainTask are added under it, and the last assertion reads
				// MainTask's POUs.
				Guid app = plc.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>().GetChild<IApplicationObject>().ObjectGuid;
				Func<Guid, IObject> create = guid => ComponentManager.Singleton.CreateInstance<IObjectFactory>(guid).Create();
				Guid taskConfig = mgr.AddObject(handle, app, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskConfigurationFactoryGuid), "Task Configuration", -1);
				Guid task = mgr.AddObject(handle, taskConfig, Guid.NewGuid(), create(CodeBase.Guids.ObjectGuids.TaskObjectFactoryGuid), "MainTask", -1);

				var factory = (HartObjectFactory)ComponentManager.Singleton.CreateInstance<IObjectFactory>(HartFactoryGuid);
				factory.ObjectNameControl.Text = "HartRead";
				// ObjectCreated is given the handle and GUID of the added POU, and then the
				// private Poupulate is called through reflection with one device.
				Guid pou = mgr.AddObject(handle, app, Guid.NewGuid(), factory.Create(), "HartRead", -1);
				factory.ObjectCreated(handle, pou);
				typeof(HartObjectFactory).GetMethod("Poupulate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
					.Invoke(factory, new object[] { new List<HartParameters> { new HartParameters { Index = 0, HartDevice = "FT101", Slot = "3", Channel = "5" } } });

				// Afterwards the declaration names FT101, the ST body is not empty, the
				// application's library manager lists #LibHART and MainTask calls HartRead alone.
				var read = (HostPOUObject)mgr.GetObjectToRead(handle, pou).Object;
				Assert.Contains("FT101", read.DeclarationText);
				Assert.NotEmpty(((PELTELOR.ElreVia.STObject.ISTImplementationObject)read.Implementation).TextDocument.Text);
				Guid libMan = plc.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>().GetChild<IApplicationObject>().GetChild<PELTELOR.ElreVia.LibManObject.ILibManObject>().ObjectGuid;
				Assert.Contains(((PELTELOR.ElreVia.LibManObject.ILibManObject)mgr.GetObjectToRead(handle, libMan).Object).GetAllLibraries(false), library => library.Name == "#LibHART");
				Assert.Equal(new[] { "HartRead" }, ((PELTELOR.ElreVia.TaskConfig.ITaskObject)mgr.GetObjectToRead(handle, task).Object).POUs.Select(called => called.Name));
			}
			finally
			{
				projects.PrimaryProject = primary;
				repository.RemoveDevice(cpu, repository.Sources[0], false);
			}
		}

		[Fact]
		public void DeclarationGenerator_FillsTheProfibusTemplateForEachDeviceAndPointsAtThemAll()
		{
			IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			const int handle = 9067;
			Guid pou = mgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new HostPOUObject(), "HartRead", -1);
			try
			{
				var devices = new List<HartParameters>
				{
					new HartParameters { Index = 0, HartDevice = "FT101", MasterSlot = "2", ProfibusAddress = "17", Slot = "3", Channel = "5" },
					new HartParameters { Index = 1, MasterSlot = "2", ProfibusAddress = "18", Slot = "4", Channel = "0" }
				};
				// Generate takes the devices, a stub of the POU under handle 9067 and the PROFIBUS
				// I/O type.
				string text = DeclarationGenerator.Generate(devices, handle.ToStub(pou), IoType.PROFIBUS);

				Assert.StartsWith("PROGRAM HartRead", text);
				Assert.Contains("fbReadHart : Profibus_ReadHartDynamicVariables;", text);
				// MAX_INDEX is the device count, which is 2 here.
				Assert.Contains("MAX_INDEX : INT := 2;", text);
				Assert.Contains("FT101 : T_HART_PROFIBUS_PARAMETERS := (byMasterSlot := 2, byRemoteAddress := 17, bySlot := 3, byChannel := 5);", text);
				// A device without a name is named HartDevice_ plus its Index, so Index 1 gives
				// HartDevice_1.
				Assert.Contains("HartDevice_1 : T_HART_PROFIBUS_PARAMETERS := (byMasterSlot := 2, byRemoteAddress := 18, bySlot := 4, byChannel := 0);", text);
				Assert.Contains("OF POINTER TO T_HART_PROFIBUS_PARAMETERS", text);
				// The pointer list puts a comma and Environment.NewLine between entries and ends
				// the last one with a bare \n.
				Assert.Contains("\t\tADR(FT101)," + Environment.NewLine + "\t\tADR(HartDevice_1)\n", text);
				// No braces remain in the text once the template is filled.
				Assert.DoesNotContain("{", text);
			}
			finally
			{
				mgr.RemoveObject(handle, pou);
			}
		}

		[Fact]
		public void ConfigurationForm_ReadsTheEnteredDevicesAndHidesProfibusColumnsForLocalModules()
		{
			using (var form = new HartWizardConfigurationPageForm(IoType.Local))
			{
				var grid = (System.Windows.Forms.DataGridView)form.Controls.Find("dataGridView", true).Single();
				// For local I/O the second and third columns are hidden, and an empty grid still
				// yields one default device, HartDevice_0.
				Assert.Equal(new[] { true, false, false, true, true }, grid.Columns.Cast<System.Windows.Forms.DataGridViewColumn>().Select(c => c.Visible));
				Assert.Equal(new[] { "HartDevice_0" }, form.GetHartParameters().Select(p => p.HartDevice));

				// A row whose second and third cells are null reads back with an empty MasterSlot
				// rather than null.
				grid.Rows.Add("TT200", null, null, "7", "1");
				var device = form.GetHartParameters().Single();
				Assert.Equal(new[] { "TT200", "", "7", "1" }, new[] { device.HartDevice, device.MasterSlot, device.Slot, device.Channel });
			}
		}
	}
}
