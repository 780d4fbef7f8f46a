using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;

namespace Product.Tests
{
	public class CFCEditorTests
	{
		// The option key of the CFC editor under each option root.
		private static IOptionKey CFCOptions(OptionRoot root)
		{
			return ComponentManager.Singleton.GetSystemInstance<IOptionStorage>().GetRootKey(root).CreateSubKey("{43AE06BC-C226-4d9e-B428-430794D7E20E}");
		}

		// A CFC body whose implementation object is drawn on pages.
		public interface IPagedCFCImplementationObject : ICFCImplementationObject, ICFCSupportsPages
		{
		}

		private static IModelessEditorViewFactory Factory(string stGuid)
		{
			return ComponentManager.Singleton.CreateInstance<IModelessEditorViewFactory>(new Guid(stGuid));
		}

		// The host picks the editor of a POU by asking each factory: a CFC body goes to the free
		// factory, a body on pages to the page-oriented one, and a POU without a declaration to none.
		[Fact]
		public void POUEditorFactories_TakeTheCFCBodyTheyDrawAndNoOther()
		{
			IModelessEditorViewFactory free = Factory("{0439A81C-EDBD-4420-993B-1D9B73027C74}");
			IModelessEditorViewFactory paged = Factory("{71A7DCFE-D44F-44AF-82AB-495CFA7E3845}");
			Type[] freeBody = { typeof(IVarDeclObject), typeof(ICFCImplementationObject) };
			Type[] pagedBody = { typeof(IVarDeclObject), typeof(IPagedCFCImplementationObject) };

			Assert.True(free.AcceptsObjectType(typeof(IPOUObject), freeBody));
			Assert.False(paged.AcceptsObjectType(typeof(IPOUObject), freeBody));
			Assert.True(paged.AcceptsObjectType(typeof(IPOUObject), pagedBody));
			Assert.False(free.AcceptsObjectType(typeof(IPOUObject), pagedBody));
			Assert.False(free.AcceptsObjectType(typeof(IPOUObject), new[] { typeof(ICFCImplementationObject) }));
		}

		// The factory's editor is the host's POU editor showing a CFC editor as its implementation part.
		[Fact]
		public void POUEditorFactory_CreatesTheHostPOUEditorAroundACFCEditor()
		{
			IEditorView view = Factory("{0439A81C-EDBD-4420-993B-1D9B73027C74}").Create();

			var frame = Assert.IsAssignableFrom<HostImplementationEditorFrame>(Assert.IsAssignableFrom<IPOUEditor>(view));
			var cfc = Assert.IsType<CFCEditor>(frame.ImplementationEditor);
			Assert.Same(frame, cfc.Parent);
		}

		// The host's command manager finds the CFC commands and runs them by their batch names; a
		// command that needs a focused CFC editor is disabled without one and refuses wrong arguments.
		[Fact]
		public void Commands_AreFoundByTheirCfcBatchNames()
		{
			var commands = (HostCommandManager)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager;
			ICommand pageSize = commands.GetBatchCommand(new EditPageSizeCommand().BatchCommand);

			Assert.IsType<EditPageSizeCommand>(pageSize);
			Assert.Equal("cfc", pageSize.BatchCommand[0], StringComparer.OrdinalIgnoreCase);
			Assert.False(pageSize.Enabled);
			Assert.Throws<BatchTooFewArgumentsException>(() => pageSize.ExecuteBatch(new[] { "800", "600" }));
			Assert.Throws<BatchWrongArgumentTypeException>(() => pageSize.ExecuteBatch(new[] { "wide", "600", "20", "True" }));
		}
	
		// The host's options dialog shows the CFC page and saves it: a box the user unticks is
		// stored (auto connect as 2, "off"); what was not touched keeps its stored value.
		[Fact]
		public void OptionPage_StoresWhatTheUserChanged()
		{
			IOptionKey options = CFCOptions(OptionRoot.HKCU);
			options["AutoConnect"] = 1;
			options["ShowBoxIcon"] = true;
			var editor = ComponentManager.Singleton.CreateInstance<IOptionEditor>(new Guid("{81F76C90-BDAD-4f44-A345-2C4EB9A3AA68}"));
			Control page = editor.CreateControl();
			using (Form form = new Form())
			{
				form.Controls.Add(page);
				form.Show();
				((CheckBox)page.Controls.Find("_enableAutoConnectCheckBox", true).Single()).Checked = false;
				string stMessage = null;
				Control failed = null;
				Assert.True(editor.Save(page, ref stMessage, ref failed));
			}

			Assert.Equal(2, options["AutoConnect"]);
			Assert.Equal(true, options["ShowBoxIcon"]);
		}

		// When the primary project closes, the service forgets the collapsed monitoring items of
		// CFC objects that the project no longer holds.
		[Fact]
		public void EditorService_DropsCollapsedMonitoringOfObjectsGoneFromTheClosingProject()
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject old = projects.PrimaryProject;
			IProject project = projects.CreateProject(Path.GetTempPath(), "Cfc" + Guid.NewGuid().ToString("N"));
			projects.PrimaryProject = project;
			try
			{
				((ISystemInstanceRequiresInitialization)ComponentManager.Singleton.CreateInstance(new Guid("{69C0FFF0-F1BD-49CF-9BA9-22556A9AE870}"))).OnAllSystemInstancesAvailable();
				IOptionKey options = CFCOptions(OptionRoot.HKUserProject);
				options["CollapsedMonitoringItems"] = new List<string> { Guid.NewGuid() + "_7" };

				((HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).RaiseProjectClosing(project.Handle);

				Assert.Empty((IList<string>)options["CollapsedMonitoringItems"]);
			}
			finally
			{
				projects.PrimaryProject = old;
				projects.Remove(project);
			}
		}
	
		// A connection mark routed across editors is kept as a global constant of the hidden GVL,
		// named after the mark and its editor's object; the mark is read back from the declared
		// name (with its dashes made underscores, as identifiers need).
		[Fact]
		public void RoutedConnectionMark_IsAGlobalConstantNamedAfterTheMarkAndItsObject()
		{
			string stHost = Guid.NewGuid().ToString();
			var declaration = new GvlVarDecl(stHost, "Speed-1", "INT");

			Assert.Equal("Speed_1_edt_" + stHost.Replace('-', '_'), declaration.Name);
			Assert.Equal(VarDeclarationScope.CONST, declaration.Scope & VarDeclarationScope.CONST);
			Assert.Equal("Speed_1", new GvlVarDecl(declaration.QualifiedName, "INT").ConnMarkName);
		}
	}
}

