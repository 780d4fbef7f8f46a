/*
 * Exercises the import/export module: the store of exportable device binding types, typed extra
 * parameters, CSV export and import of POU signatures built from faked language model data, and
 * the import and export commands run in batch mode. Each signature test makes a fresh project and
 * registers a fake precompile context for its active application. It removes both in finally so
 * the host's shared state is put back. The DNP3 test writes device descriptions as XML, builds a
 * project through the script engine, edits and saves one outstation binding, and checks the rows
 * the export command writes.
 */
using System;
using System.IO;
using System.Linq;
using ImportExport;
using ImportExport.Attributes;
using ImportExport.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	public class ImportExportTests
	{
		/// <summary>
		/// FirstBinding and SameTableBinding claim the same table name IE_Table, and PlainBinding
		/// has no attribute, which gives the store one valid type and two it must refuse.
		/// </summary>
		[DeviceExportable("IE_Table")]
		private class FirstBinding
		{
		}

		[DeviceExportable("IE_Table", true)]
		private class SameTableBinding
		{
		}

		private class PlainBinding
		{
		}

		[Fact]
		public void StoreExportableDeviceBinding_KeepsExportableTypesOnceWithUniqueTableNames()
		{
			Assert.IsType<StoreExportableDeviceBinding>(ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>());
			// A fresh instance created by class GUID, so adds here don't touch the system store
			// checked on the line above.
			var store = ComponentManager.Singleton.CreateInstance<IStoreExportableDeviceBinding>(new Guid("{2deb923d-5530-4b44-9eba-a61904499016}"));
			store.Add(typeof(FirstBinding));
			// Adding the same type twice is not an error, and the type is kept once.
			store.Add(typeof(FirstBinding));
			Assert.Equal(new[] { typeof(FirstBinding) }, store.GetTypes());
			// One add is refused for reusing table name IE_Table, the other for lacking the
			// attribute. Neither failed add changes the list.
			Assert.Throws<ArgumentException>(() => store.Add(typeof(SameTableBinding)));
			Assert.Throws<ArgumentException>(() => store.Add(typeof(PlainBinding)));
			Assert.Single(store.GetTypes());
		}

		[Fact]
		public void ExportableExtraParameters_RefuseAValueThatDoesNotFitTheParameterType()
		{
			var extra = ComponentManager.Singleton.CreateInstance<IExportableExtraParameters>(new Guid("{637975A6-500D-4B75-B8AC-05829B4B226A}"));
			extra.AddParameter("FLASH_MODE", typeof(int), 2, 0xb6);
			// The value is checked before the device is touched, so no device binding is needed.
			var ex = Assert.Throws<InvalidDataException>(() => extra["FLASH_MODE"] = "abc");
			Assert.Equal(Strings.ExportableExtraParameter_InvalidDataException, ex.Message);
			// A second parameter with a name that already exists is refused.
			Assert.Throws<ArgumentException>(() => extra.AddParameter("FLASH_MODE", 2, 0xb7));
		}

		[Fact]
		public void SignatureExport_WritesTheGvlAndItsVariablesAsCsv()
		{
			var engine = ComponentManager.Singleton.GetSystemInstance<IEngine>();
			var lmm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// The name carries a new GUID so runs don't collide in the temp folder.
			IProject project = engine.Projects.CreateProject(Path.GetTempPath(), "ImportExport" + Guid.NewGuid().ToString("N"));
			Guid app = Guid.NewGuid(), gvl = Guid.NewGuid();
			project.ActiveApplication = app;
			// The fake is configured with pairs of member name and value. Members given as
			// delegates answer calls with arguments.
			IVariable counter = Fake<IVariable>.Of(
				"OrgName", "counter",
				"Type", Fake<ICompiledType>.Of("ToString", "INT"),
				"Initial", Fake<IExpression>.Of("ToString", "5"),
				"SourcePosition", Fake<ISourcePosition>.Of("ObjectGuid", gvl),
				"Comment", "items\r\ncounted",
				"Attributes", new[] { "symbol" },
				"GetAttributeValue", (Func<string, string>)(a => a == "symbol" ? "readwrite" : null),
				"GetFlag", (Func<VarFlag, bool>)(f => f == VarFlag.Retain || f == VarFlag.Public));
			ISignature signature = Fake<ISignature>.Of("OrgName", "GVL_A", "Name", "GVL_A", "POUType", Operator.VarGlobal, "ObjectGuid", gvl,
				"Messages", new IMessage[0], "Attributes", new[] { "qualified_only", "subsequent" }, "All", new[] { counter });
			// The fake context returns the signature only for the GVL's guid and null for any
			// other object.
			lmm.PrecompileContexts[app] = Fake<IPreCompileContext>.Of("GetSignature", (Func<object[], object>)(args => Equals(args[0], gvl) ? signature : null));
			try
			{
				// Worked row, reading the expected lines. The folder prefix F1\ goes before GVL_A,
				// and only qualified_only appears as an attribute. Retain plus Public gives the
				// scope "VarRetain PUBLIC". The CR LF in the comment becomes a bare \n inside
				// quotes. The symbol attribute is written with its value.
				string csv = SignatureRoutines.Export(project.Handle, gvl, "F1\\", true);
				Assert.Equal(new[]
				{
					"#GVL;Attributes;",
					"F1\\GVL_A;\"attribute 'qualified_only'\"",
					"#GVL_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;",
					"GVL_A;VarRetain PUBLIC;counter;;INT;5;\"items\ncounted\";\"attribute 'symbol' := 'readwrite'\"",
				}, csv.Split(new[] { "\r\n" }, StringSplitOptions.None));
			}
			finally
			{
				// The context is keyed by application guid in a shared dictionary, so it is
				// removed before the project goes.
				lmm.PrecompileContexts.Remove(app);
				((HostProjects)engine.Projects).Remove(project);
			}
		}

		// The test is given a POU added to a new primary project, whose active application's precompile context gives the POU's
		// signature.
		private static void WithSignedPou(PELTELOR.ElreVia.POUObject.HostPOUObject pou, string stName, Func<Guid, ISignature> signatureOf, Action<IProject, Guid> test)
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var lmm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// The current primary project is kept so finally can restore it.
			IProject old = projects.PrimaryProject;
			IProject project = projects.CreateProject(Path.GetTempPath(), "ImportExport" + Guid.NewGuid().ToString("N"));
			projects.PrimaryProject = project;
			Guid app = Guid.NewGuid();
			project.ActiveApplication = app;
			// The POU is added at the project root (empty parent guid). Its new guid is passed to
			// signatureOf so the fake signature's ObjectGuid matches it.
			Guid guid = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>().AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), pou, stName, -1);
			ISignature signature = signatureOf(guid);
			lmm.PrecompileContexts[app] = Fake<IPreCompileContext>.Of("GetSignature", (Func<object[], object>)(args => Equals(args[0], guid) ? signature : null));
			try
			{
				test(project, guid);
			}
			finally
			{
				lmm.PrecompileContexts.Remove(app);
				projects.PrimaryProject = old;
				projects.Remove(project);
			}
		}

		[Fact]
		public void SignatureExport_WritesTheVariablesDeclaredInTheFunctionItself()
		{
			// The function has an output F_A and an input count. In the expected rows, the
			// output's type BOOL fills the Return column and only count gets a variable row, as
			// VarInput.
			WithSignedPou(new PELTELOR.ElreVia.POUObject.HostPOUObject(), "F_A", function =>
			{
				// The return value and the input are declared in the function's own source.
				Func<string, string, VarFlag, IVariable> variable = (stName, stType, flag) => Fake<IVariable>.Of("OrgName", stName, "Type", Fake<ICompiledType>.Of("ToString", stType),
					"SourcePosition", Fake<ISourcePosition>.Of("ObjectGuid", function), "Attributes", new string[0], "GetFlag", (Func<VarFlag, bool>)(f => f == flag));
				IVariable result = variable("F_A", "BOOL", VarFlag.Output), count = variable("count", "INT", VarFlag.Input);
				IVariable[] none = new IVariable[0];
				return Fake<ISignature>.Of("OrgName", "F_A", "Name", "F_A", "POUType", Operator.Function, "ObjectGuid", function, "Messages", new IMessage[0], "Attributes", new string[0],
					"All", new[] { result, count }, "Outputs", new[] { result }, "Inputs", new[] { count }, "InOuts", none, "Statics", none, "Temps", none, "Locals", none);
			}, (project, function) =>
			{
				Assert.Equal(new[]
				{
					"#FUNCTION;Attributes;Return;Code;",
					"F_A;;BOOL;\"\"",
					"#FUNCTION_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;",
					"F_A;VarInput;count;;INT;;;",
				}, SignatureRoutines.Export(project.Handle, function, string.Empty, true).Split(new[] { "\r\n" }, StringSplitOptions.None));
			});
		}

		[Fact]
		public void SignatureExport_ThenImport_KeepsTheDoubleQuotesOfTheProgramsCode()
		{
			var program = new PELTELOR.ElreVia.POUObject.HostPOUObject();
			((PELTELOR.ElreVia.STObject.ISTImplementationObject)program.Implementation).TextDocument.Text = "s := \"ab\";\r\nx := 1;";
			// The program's code holds double quotes and a CR LF line break.
			WithSignedPou(program, "P_A", pou => Fake<ISignature>.Of("OrgName", "P_A", "Name", "P_A", "POUType", Operator.Program, "ObjectGuid", pou, "Messages", new IMessage[0], "Attributes", new string[0], "All", new IVariable[0]), (project, pou) =>
			{
				string csv = SignatureRoutines.Export(project.Handle, pou, string.Empty, true);
				// Import returns an empty string here, and the test takes that as success.
				Assert.Equal(string.Empty, SignatureRoutines.Import("p.csv", csv, project.Handle, pou, string.Empty, true));
				var imported = (PELTELOR.ElreVia.POUObject.IPOUObject)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>().GetObjectToRead(project.Handle, pou).Object;
				// After the round trip the inner quotes are kept and the CR LF has become a bare
				// LF.
				Assert.Equal("s := \"ab\";\nx := 1;", ((PELTELOR.ElreVia.STObject.ISTImplementationObject)imported.Implementation).TextDocument.Text);
			});
		}

		[Fact]
		public void ImportMainMenuCommand_ReadsTheFileIntoThePrimaryProjectAndReportsARowWithoutDevice()
		{
			var engine = ComponentManager.Singleton.GetSystemInstance<IEngine>();
			var projects = (HostProjects)engine.Projects;
			IProject old = projects.PrimaryProject;
			IProject project = projects.CreateProject(Path.GetTempPath(), "ImportExport" + Guid.NewGuid().ToString("N"));
			projects.PrimaryProject = project;
			string file = Path.Combine(Path.GetTempPath(), "t037-import.csv");
			// A header for table IE_Table, then one row whose first column, the device, is empty.
			File.WriteAllText(file, "#IE_Table;Name;\r\n;x;\r\n");
			var messages = (HostMessageService)engine.MessageService;
			try
			{
				var command = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.IStandardCommand>(new Guid("{89ff3723-f506-45f3-832b-ec13d57e20c3}"));
				Assert.True(command.Enabled);
				command.ExecuteBatch(new[] { file });
				Assert.Contains(messages.Messages, m => m.Value == "Line 2 of 't037-import.csv': no device given in column 1.");
			}
			finally
			{
				projects.PrimaryProject = old;
				projects.Remove(project);
				File.Delete(file);
			}
		}
	}

	[Collection("ScriptEngine")]
	public class ImportExportDnp3Tests
	{
		/// <summary>
		/// Builds a Parameter element. For example, P(3, "std:UINT", "20000") gives id 3, that
		/// type, default 20000 and the name P3.
		/// </summary>
		private static string P(long id, string type, string def) =>
			"<Parameter ParameterId='" + id + "' type='" + type + "'><Attributes channel='none'/><Default>" + def + "</Default><Name>P" + id + "</Name></Parameter>";

		/// <summary>
		/// The values are "name:value" pairs split on commas. For example, S(10001, "Point",
		/// "StaticGroup:1") gives a local:Point parameter whose default is one Element named
		/// StaticGroup holding 1.
		/// </summary>
		private static string S(long id, string type, string values) => P(id, "local:" + type,
			string.Concat(values.Split(',').Select(v => "<Element name='" + v.Split(':')[0] + "'>" + v.Split(':')[1] + "</Element>")));

		/// <summary>
		/// Components are "identifier:type" pairs, each type prefixed with std:.
		/// </summary>
		private static string T(string name, string components) =>
			"<StructType name='" + name + "'>" + string.Concat(components.Split(',').Select(c => "<Component identifier='" + c.Split(':')[0] + "' type='std:" + c.Split(':')[1] + "'/>")) + "</StructType>";

		// A DNP3 client (027) whose outstation module has the parameters its binding reads: the connection, the polling (group 1), one point
		// in its list of mappings and an empty list of custom requests, each list with its header.
		internal static string Dnp3Client()
		{
			// Enumerable.Range(100, 8) adds ids 100 to 107. The mapping list header 10000 has
			// Count 1 and points at 10002, which has DnpIndex 7. The request list header 40000 has
			// Count 0.
			string outstation = P(1, "local:Addr", "1") + P(2, "std:STRING", "192.168.0.2") + P(3, "std:UINT", "20000") + P(5, "std:UDINT", "10000") + P(6, "std:BYTE", "0")
				+ P(7, "std:UDINT", "1000") + P(8, "std:UINT", "3") + P(9, "std:UDINT", "5000") + string.Concat(Enumerable.Range(100, 8).Select(id => P(id, "std:UDINT", "0")))
				+ S(10000, "Header", "Count:1,MaxCount:10,DefaultParameterId:10001,FirstParameterId:10002") + S(10001, "Point", "StaticGroup:1") + S(10002, "Point", "StaticGroup:1,DnpIndex:7")
				+ S(40000, "Header", "Count:0,MaxCount:10,DefaultParameterId:40001,FirstParameterId:40002") + S(40001, "Request", "ObjectVariation:6001");
			// Addr is an INT limited to 0 through 65519, the range the address 70000 later falls
			// outside of.
			string types = "<Types namespace='local'><RangeType name='Addr' basetype='std:INT'><Min>0</Min><Max>65519</Max></RangeType>" + T("Header", "Count:UINT,MaxCount:UINT,DefaultParameterId:UDINT,FirstParameterId:UDINT")
				+ T("Point", "VariableName:STRING,QualityVariableName:STRING,StaticGroup:INT,DnpIndex:INT")
				+ T("Request", "ObjectVariation:INT,Qualifier:INT,Start:INT,Stop:INT,Count:INT,Period:INT,Diagnostic:STRING") + "</Types>";
			// The client device has a parent connector and the module a child connector with the
			// same interface and module type 1026. This lets outstations be added under the
			// client.
			return "<DeviceDescription>" + types + "<Device><DeviceIdentification><Type>1026</Type><Id>1026 8002</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>DNP3 Client</Name></DeviceInfo>" +
				"<Connector moduleType='1026' interface='Pelrito.DNP3_CLIENT' role='parent' connectorId='1' hostpath='-1'><HostParameterSet>" + P(0, "local:Addr", "1") + "</HostParameterSet></Connector></Device>" +
				"<ModuleDevice><DeviceIdentification><Type>1026</Type><Id>1026 8002</Id><Version>1.0</Version><ModuleId>0</ModuleId></DeviceIdentification><DeviceInfo><Name>Outstation</Name></DeviceInfo>" +
				"<Connector moduleType='1027' interface='Pelrito.DNP3_CLIENT' role='child' connectorId='1' hostpath='-1'><HostParameterSet>" + outstation + "</HostParameterSet></Connector></ModuleDevice></DeviceDescription>";
		}

		// The program adds a client with two outstations under a controller; 017 loads the second outstation's binding, refuses an address
		// out of its range and saves another, and the export writes the client, both outstations and their points.
		[Fact]
		public void ExportCommand_WritesTheClientItsOutstationsAndTheirPointsAsTheBindingsSavedThem()
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			// The CSV target starts empty, and any project file left from an earlier run is
			// deleted before the script creates it.
			string stProject = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Dnp3Export.project"), stCsv = ScriptHost.WriteFile("dnp3.csv", "");
			File.Delete(stProject);
			PELTELOR.ElreVia.ScriptEngine.IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (PELTELOR.ElreVia.ScriptEngine.IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("files", new[] { ScriptHost.WriteFile("Dnp3Client.devdesc.xml", Dnp3Client()), ScriptHost.WriteFile("Plc.devdesc.xml",
						"<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>1000 0001</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Plc</Name></DeviceInfo></Device></DeviceDescription>") });
					// The script imports both descriptions, creates the project, and adds Plc. It
					// adds Client under Plc and O1 and O2 under Client, then leaves handle, guid
					// and o2 as scope variables.
					executor.ExecuteSource(
						"for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('Plc', DeviceID(4096, '1000 0001', '1.0'))\n" +
						"p.find('Plc')[0].add('Client', DeviceID(1026, '1026 8002', '1.0'), None)\n" +
						"client = p.find('Client', True)[0]\n" +
						"for name in ('O1', 'O2'): client.add(name, DeviceID(1026, '1026 8002', '1.0'), '0')\n" +
						"handle, guid, o2 = p.handle, client.guid, client.find('O2', False)[0].guid\n");
					scope = executor.ScriptScope;
				}
			});
			// The scope is still read after the executor is disposed, so the variables are taken
			// from it here.
			int handle = scope.GetVariable<int>("handle");
			try
			{
				// Uses the first implementation found of the adapter factory and creates an
				// adapter for outstation bindings.
				var adapter = ((DeviceBinding.IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(DeviceBinding.IDeviceAdapterFactory)).First())).Create<Dnp3.Client.Bindings.OutstationBinding>();
				var outstation = (Dnp3.Client.Bindings.OutstationBinding)adapter.LoadDevices(objectMgr.GetMetaObjectStub(handle, scope.GetVariable<Guid>("o2"))).Single();
				// 70000 is above the Addr maximum of 65519. The test expects Verifier to return
				// true for it.
				outstation.AddressOutstation = 70000;
				Assert.True(adapter.Verifier(outstation));
				// 2 lies within the range and is saved, so O2's row shows 2 while O1 keeps its
				// default 1.
				outstation.AddressOutstation = 2;
				adapter.SaveDevice(outstation);

				ComponentManager.Singleton.GetSystemInstance<Dnp3.Client.ProjectConstraintsVerifier>();
				// The batch arguments are the CSV path, the project handle and the client's guid.
				ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Commands.IStandardCommand>(new Guid("{444ee3df-e25a-487d-9052-c9a900399c1f}"))
					.ExecuteBatch(new[] { stCsv, handle.ToString(), scope.GetVariable<Guid>("guid").ToString() });
				string[] lines = File.ReadAllLines(stCsv);
				// The client row gets parent Plc and AddressMaster 1, the host parameter's
				// default.
				Assert.Equal(new[] { "#DnpClient;Parent;AddressMaster", "\"Client\";\"Plc\";1" }, lines.Take(2));
				// The line at index 2 is skipped. Only the first five fields of each outstation
				// row are compared.
				Assert.Equal(new[] { "\"O1\";\"Client\";1;\"192.168.0.2\";20000", "\"O2\";\"Client\";2;\"192.168.0.2\";20000" }, lines.Skip(3).Take(2).Select(l => string.Join(";", l.Split(';').Take(5))));
				// Both outstations give one mapping row from entry 10002: StaticGroup 1, DnpIndex
				// 7 and empty variable names.
				Assert.Equal(new[] { "#DnpClientOutstationMapping;ValueVariable;StaticGroup;DnpIndex;QualityVariable", "\"O1\";\"\";1;7;\"\"", "\"O2\";\"\";1;7;\"\"" }, lines.Skip(5).Take(3));
			}
			finally
			{
				// Every device in the repository is removed, including both descriptions imported
				// by the script.
				foreach (PELTELOR.ElreVia.DeviceObject.IDeviceDescription description in repository.GetAllDevices().Cast<PELTELOR.ElreVia.DeviceObject.IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				// Closes the project the script created, matched by its handle.
				foreach (IProject project in ((HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}
	}
}
