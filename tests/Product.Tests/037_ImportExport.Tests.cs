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
			var store = ComponentManager.Singleton.CreateInstance<IStoreExportableDeviceBinding>(new Guid("{2deb923d-5530-4b44-9eba-a61904499016}"));
			store.Add(typeof(FirstBinding));
			store.Add(typeof(FirstBinding));
			Assert.Equal(new[] { typeof(FirstBinding) }, store.GetTypes());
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
			Assert.Throws<ArgumentException>(() => extra.AddParameter("FLASH_MODE", 2, 0xb7));
		}

		[Fact]
		public void SignatureExport_WritesTheGvlAndItsVariablesAsCsv()
		{
			var engine = ComponentManager.Singleton.GetSystemInstance<IEngine>();
			var lmm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			IProject project = engine.Projects.CreateProject(Path.GetTempPath(), "ImportExport" + Guid.NewGuid().ToString("N"));
			Guid app = Guid.NewGuid(), gvl = Guid.NewGuid();
			project.ActiveApplication = app;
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
			lmm.PrecompileContexts[app] = Fake<IPreCompileContext>.Of("GetSignature", (Func<object[], object>)(args => Equals(args[0], gvl) ? signature : null));
			try
			{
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
				lmm.PrecompileContexts.Remove(app);
				((HostProjects)engine.Projects).Remove(project);
			}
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
}
