/*
 * Tests the redundancy object, its factory, its settings, the language model it generates and the
 * memory allocation callback against the host's shared singletons. Several tests build a
 * RedundancyTestProject and read its redundancy object. Tests that depend on the primary project
 * swap in a HostProject with the test's handle and restore the previous one in finally. The
 * language model test also changes the compiler version and an application's precompile context,
 * and restores both. Two tests start the whole program through RedundancyProgram and check only
 * the lines its script writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Redundancy;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// xUnit runs tests of one collection one after another, so sharing "Redundancy" with the
	/// service contract tests keeps these changes to the primary project and compiler version from
	/// overlapping.
	/// </summary>
	[Collection("Redundancy")]
	public class RedundancyObjectTests
	{
		[Fact]
		public void Factory_CreatesTheObjectWithItsWizardPage_OnlyOncePerApplication()
		{
			RedundancyTestProject project = new RedundancyTestProject();
			RedundancyObjectFactory factory = ComponentManager.Singleton.CreateInstance<RedundancyObjectFactory>(RedundancyTestProject.FactoryGuid);

			Assert.Equal("Redundancy Configuration", factory.Name);
			Assert.NotNull(factory.SmallIcon);
			Assert.IsType<TextBox>(((RedundancyObjectWizard)factory.WizardPage).ObjectNameControl);
			// The project's constructor already put a redundancy object under this application, so
			// it is refused; the PLC logic is refused as well.
			Assert.False(factory.AcceptsParentObject(project.ObjectOf<IObject>(project.Application)));
			Assert.False(factory.AcceptsParentObject(project.ObjectOf<IObject>(project.PlcLogic)));
			Guid otherApplication = Guid.NewGuid();
			// A second application without a redundancy object is the one parent the factory is
			// expected to accept.
			project.ObjectMgr.AddObject(project.Handle, project.PlcLogic, otherApplication, new TestApplication(), "Other", -1);
			Assert.True(factory.AcceptsParentObject(project.ObjectOf<IObject>(otherApplication)));
		}

		[Fact]
		public void AddingTheObjectToTheApplicationOfTheRunningProgram_PutsTheRedundancyLibrariesIntoItsLibraryManager()
		{
			// A fixed handle, used with the device id "6060 0001" that the imported description
			// below gives the CPU.
			const int handle = 6060;
			var projects = (PELTELOR.ElreVia.Core.HostProjects)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects;
			var old = projects.PrimaryProject;
			var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			// The description is imported from memory so that the add-device service can find type
			// 4096 with that id; finally removes it again.
			var cpu = repository.ImportDevice(new System.IO.MemoryStream(Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>4096</Type>"
				+ "<Id>6060 0001</Id><Version>1.0.0.0</Version></DeviceIdentification><DeviceInfo><Name>CPU</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			try
			{
				// Making this handle the primary project puts the application into the running
				// program, which the library entries depend on.
				projects.PrimaryProject = new PELTELOR.ElreVia.Core.HostProject { Handle = handle };
				IObjectManager mgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				var addDevice = (CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(CdsObjectsHelper.Devices.Services.IAddNewDeviceToProject)).First());
				// An empty parent guid adds the CPU at the top of the project; the returned
				// object's guid is turned into a stub for walking its children.
				IMetaObjectStub plc = CodeObject.Stubber.ToStub(handle, addDevice.Execute(new CodeObject.ObjectRef(handle, Guid.Empty), null, 4096, "6060 0001").ObjectGuid);
				IMetaObjectStub app = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.PlcLogicObject.IPlcLogicObject>(plc));
				IObjectFactory factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(RedundancyTestProject.FactoryGuid);
				// The application is accepted before the object is added and refused after it, so
				// only one redundancy object fits each application.
				Assert.True(factory.AcceptsParentObject(mgr.GetObjectToRead(handle, app.ObjectGuid).Object));
				mgr.AddObject(handle, app.ObjectGuid, Guid.NewGuid(), factory.Create(), factory.Name, -1);

				Assert.False(factory.AcceptsParentObject(mgr.GetObjectToRead(handle, app.ObjectGuid).Object));
				IMetaObjectStub libMan = CodeObject.MetaObjectStubExtension.GetChild<PELTELOR.ElreVia.LibManObject.ILibManObject>(CodeObject.Stubber.ToStub(handle, app.ObjectGuid));
				// Only placeholder entries are kept, and they are compared by their placeholder
				// names.
				var libraries = ((PELTELOR.ElreVia.LibManObject.ILibManObject)mgr.GetObjectToRead(handle, libMan.ObjectGuid).Object).GetAllLibraries(false)
					.OfType<PELTELOR.ElreVia.LibManObject.IPlaceholderLibManItem>().Select(item => item.PlaceholderName);
				Assert.Contains("Redundancy", libraries);
				Assert.Contains("CmpEventMgr", libraries);
			}
			finally
			{
				projects.PrimaryProject = old;
				repository.RemoveDevice(cpu, repository.Sources[0], false);
			}
		}

		[Fact]
		public void StoredObject_RegistersAreasAndNonRedundantObjects()
		{
			RedundancyTestProject project = new RedundancyTestProject();
			IRedundancyObject5 ro = project.Read();
			TestGvl gvl = project.ObjectOf<TestGvl>(project.Gvl);

			// The flag is written only in the primary project.
			PELTELOR.ElreVia.Core.HostProjects projects = (PELTELOR.ElreVia.Core.HostProjects)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects;
			PELTELOR.ElreVia.Core.IProject old = projects.PrimaryProject;
			try
			{
				// The flag is written only in the primary project, so this handle has to be
				// primary while areas are registered.
				projects.PrimaryProject = new PELTELOR.ElreVia.Core.HostProject { Handle = project.Handle };
				long nId = ro.RegisterRedundantArea("%MB0", 8);
				// Registering the same address and size again returns the existing id rather than
				// a new one.
				Assert.Equal(nId, ro.RegisterRedundantArea("%MB0", 8));
				long nDefaultId = ro.RegisterDefaultRedundantArea("%MB100", 4);
				Assert.NotEqual(nId, nDefaultId);
				Assert.Equal(4, ro.GetDefaultRedundantArea(nDefaultId).Size);
				Assert.True(ro.UnregisterRedundantArea(nId));
				// A second unregister of the same id reports false because nothing is left to
				// remove.
				Assert.False(ro.UnregisterRedundantArea(nId));

				ro.RegisterNonRedundantArea(project.Gvl);
				// Registering the GVL as non-redundant clears its AddAttributeSubsequent flag, and
				// unregistering it sets the flag back to true.
				Assert.False(gvl.AddAttributeSubsequent);
				Assert.Equal(project.Gvl, ro.NonRedundantAreas.Single().ObjectGuid);
				Assert.True(ro.UnregisterNonRedundantArea(project.Gvl));
				Assert.True(gvl.AddAttributeSubsequent);

				ro.RegisterDefaultNonRedundantArea("GVL_Safe", ObjectType.GVL);
				Assert.True(ro.IsDefaultNonRedundantArea("GVL_Safe", ObjectType.GVL));
				// A default non-redundant area matches on both name and object type, so the same
				// name as a POU does not match.
				Assert.False(ro.IsDefaultNonRedundantArea("GVL_Safe", ObjectType.POU));
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		[Fact]
		public void LanguageModel_GeneratesRegisterRedundancyAreasByCompilerVersion_WithTheChecksumOfEachObjectArea()
		{
			RedundancyTestProject project = new RedundancyTestProject();
			IRedundancyObject5 ro = project.Read();
			ro.RegisterRedundantArea("%MB0", 8);
			HostCompilerVersionManager versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager>();
			HostLanguageModelManager languageModels = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			Version old = versions.CompilerVersion;
			try
			{
				versions.CompilerVersion = new Version(3, 5, 4, 0);
				string stModel = ro.GetLanguageModel();
				Assert.Contains("name=\"RegisterRedundancyAreas\"", stModel);
				Assert.Contains("Result : UDINT;", stModel);
				Assert.Contains("RDCY.AreaRegister(ADR(%MB0), 8, RDCY.AREA_TYPE.AREA_INPUT);", stModel);
				versions.CompilerVersion = new Version(3, 5, 0, 0);
				Assert.Contains("hEvent : UDINT;", ro.GetLanguageModel());

				// Each registered object is one area from its first to its last variable; templates
				// are left out, and the checksum covers the object's guid and its variables.
				IVariable3 a = Variable("a", false), template = Variable("t", true), b = Variable("b", false);
				// The GVL's signature lists three variables, the middle one a template, which must
				// not show up in the area or the checksum.
				ISignature signature = Fake<ISignature>.Of("All", new IVariable[] { a, template, b });
				// The scope finds a signature only for the name "GVL"; every other name gets null.
				IPrecompileScope2 scope = Fake<IPrecompileScope2>.Of("FindSignatureGlobal", (Func<string, ISignature>)(stName => stName == "GVL" ? signature : null));
				// This replaces the application's precompile context until finally removes it.
				languageModels.PrecompileContexts[project.Application] = Fake<IPreCompileContext5>.Of("CreatePrecompileScope", (Func<Guid, IPrecompileScope>)(guid => scope));
				ro.LibraryName = "RedundancyLib";
				ro.OrderedRegisteredAreas = new List<Guid> { project.Gvl };
				versions.CompilerVersion = new Version(3, 5, 8, 0);
				// The checksum covers the GVL's guid bytes, then each non-template variable's name
				// and its OriginalType text. Fake's ToString gives that text as "IType", the
				// interface name.
				uint uiCrc = Crc32(project.Gvl.ToByteArray(), Encoding.UTF8.GetBytes("a"), Encoding.UTF8.GetBytes("IType"), Encoding.UTF8.GetBytes("b"), Encoding.UTF8.GetBytes("IType"));
				// The area starts at the first variable. Its size runs to the end of the last one:
				// ADR(b) plus SIZEOF(b) minus ADR(a).
				Assert.Contains(string.Format("RDCYLIB.AreaRegister2(ADR(GVL.a), ADR(GVL.b) + ANY_TO_UDINT(SIZEOF(GVL.b)) - ADR(GVL.a), RDCYLIB.AREA_TYPE.AREA_INPUT, {0});", uiCrc), ro.GetLanguageModel());
			}
			finally
			{
				versions.CompilerVersion = old;
				languageModels.PrecompileContexts.Remove(project.Application);
			}
		}

		[Fact]
		public void Settings_CloneAsStoredAndCompareByValue()
		{
			IRedundancySettings3 settings = ComponentManager.Singleton.CreateInstance<IRedundancySettings3>(new Guid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}"));
			settings.IpAddressPlc1FirstLink = "192.168.1.1";
			// Services are keyed by both numbers: removing (3, 2) leaves only the service with id
			// 4.
			settings.AddSynchService(3, 2);
			settings.AddSynchService(3, 4);
			settings.RemoveSynchService(3, 2);
			Assert.Equal((ushort)4, settings.SynchServices.Single().ServiceId);

			// Each comparison below starts from a fresh clone, so exactly one field differs from
			// the original when IsEqual is checked.
			IRedundancySettings3 copy = (IRedundancySettings3)((GenericObject2)settings).Clone();
			Assert.True(settings.IsEqual(copy));
			// The clone carries the stored value itself, read back under the property's name.
			Assert.Equal("192.168.1.1", ((GenericObject2)copy).GetSerializableValue("IpAddressPlc1FirstLink", null, null));
			copy.MacAddressPlc2 = "00-11-22-33-44-55";
			Assert.False(settings.IsEqual(copy));
			copy = (IRedundancySettings3)((GenericObject2)settings).Clone();
			copy.TransmitSynchServices = true;
			Assert.False(settings.IsEqual(copy));
			copy = (IRedundancySettings3)((GenericObject2)settings).Clone();
			copy.IpAddressPlc2SecondLink = "192.168.2.2";
			Assert.False(settings.IsEqual(copy));
		}

		// Without an application (a negative project handle or an empty application guid) there is no task to look up: the lock
		// timeout is 0, as for an application without a task configuration.
		[Fact]
		public void Settings_LockTimeoutWithoutAnApplication_IsZero()
		{
			RedundancyTestProject project = new RedundancyTestProject();
			IRedundancySettings settings = project.Read().Settings;
			Assert.Equal(0u, settings.GetLockTimeout(project.Handle, project.Application));
			Assert.Equal(0u, settings.GetLockTimeout(-1, project.Application));
			Assert.Equal(0u, settings.GetLockTimeout(project.Handle, Guid.Empty));
		}

		[Fact]
		public void MemoryAllocationCallback_PutsOnlyTheRegisteredObjectsIntoTheExclusiveSegment()
		{
			RedundancyTestProject project = new RedundancyTestProject();
			IRedundancyObject5 ro = project.Read();
			// Only the GVL is registered, so only variables whose signature carries its guid are
			// candidates for the exclusive segment.
			ro.OrderedRegisteredAreas = new List<Guid> { project.Gvl };
			IMemoryAllocationCallback callback = ComponentManager.Singleton.CreateInstance<IMemoryAllocationCallback>(new Guid("{06AEDF43-5D0B-4D83-9B43-BEEC766E4CC4}"));
			// The compile context reports only the application guid; every other member returns
			// its default.
			ICompileContext6 comcon = Fake<ICompileContext6>.Of("ApplicationGuid", project.Application);
			PELTELOR.ElreVia.Core.HostProjects projects = (PELTELOR.ElreVia.Core.HostProjects)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects;
			PELTELOR.ElreVia.Core.IProject old = projects.PrimaryProject;
			try
			{
				projects.PrimaryProject = new PELTELOR.ElreVia.Core.HostProject { Handle = project.Handle };
				Assert.Equal(DataSegmentFlags.CD_Exclusive, callback.GetDataSegmentFlagForVariable(null, Fake<ISignature3>.Of("ObjectGuid", project.Gvl), comcon, DataSegmentFlags.None));
				// A signature with the application's guid is not a registered area, so the
				// incoming flag comes back unchanged.
				Assert.Equal(DataSegmentFlags.None, callback.GetDataSegmentFlagForGVLSubsequent(Fake<ISignature3>.Of("ObjectGuid", project.Application), comcon, DataSegmentFlags.None));
				ro.LibraryName = "RedundancyLib";
				// Once LibraryName is set, the test expects the registered GVL's variable to get
				// None as well.
				Assert.Equal(DataSegmentFlags.None, callback.GetDataSegmentFlagForVariable(null, Fake<ISignature3>.Of("ObjectGuid", project.Gvl), comcon, DataSegmentFlags.None));
			}
			finally
			{
				projects.PrimaryProject = old;
			}
		}

		/// <summary>
		/// From the program's start: the variables tab of the editor's register areas page lists the application's program
		/// (and no function block).
		/// </summary>
		[Fact]
		public void VariablesTab_FromTheProgramsStart_ListsTheApplicationsProgram()
		{
			// No custom items go into the description. The script creates one program and one POU
			// with create_pou's default type, then reads the node count of the register areas
			// page's variables view.
			string[] output = RedundancyProgram.Run("",
				"p.active_application.create_pou('Prg', PouType.Program)",
				"p.active_application.create_pou('Fb')",
				"areas = [page for page in editor().Pages if page.PageName == 'Register Areas'][0]",
				"out.write(str(field(field(areas, '_variablesPage'), '_areasView').Nodes.Count))");

			// One node: only the program is listed.
			Assert.Equal(new[] { "1" }, output);
		}

		private static IVariable3 Variable(string stName, bool bTemplate)
		{
			// The fake variable reports a name, a fake IType as its original type and T_INT as its
			// compiled class. GetFlag is true only for VAR_IS_TEMPLATE, and only when bTemplate is
			// set.
			return Fake<IVariable3>.Of("OrgName", stName, "OriginalType", Fake<IType>.Of(), "Type", Fake<ICompiledType>.Of("Class", TypeClass.T_INT),
				"GetFlag", (Func<VarFlag, bool>)(flag => bTemplate && flag == VarFlag.VAR_IS_TEMPLATE));
		}

		/// <summary>
		/// This is the reflected CRC-32 with polynomial 0xEDB88320, an all-ones start and a final
		/// inversion, run over all parts as one byte stream. For example, "123456789" gives
		/// 0xCBF43926.
		/// </summary>
		private static uint Crc32(params byte[][] parts)
		{
			uint uiCrc = 0xFFFFFFFF;
			foreach (byte b in parts.SelectMany(p => p))
			{
				uiCrc ^= b;
				// Each bit shifts the register right and XORs in the polynomial when the bit
				// shifted out was 1.
				for (int i = 0; i < 8; i++)
					uiCrc = (uiCrc & 1) != 0 ? (uiCrc >> 1) ^ 0xEDB88320 : uiCrc >> 1;
			}
			return ~uiCrc;
		}
	}
}
