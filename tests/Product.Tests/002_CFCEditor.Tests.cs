using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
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
			WithProject(project =>
			{
				ComponentManager.Singleton.TryGetSystemInstance(ComponentManager.Singleton.GetTypeFromGuid(new Guid("{69C0FFF0-F1BD-49CF-9BA9-22556A9AE870}")));
				IOptionKey options = CFCOptions(OptionRoot.HKUserProject);
				options["CollapsedMonitoringItems"] = new List<string> { Guid.NewGuid() + "_7" };

				((HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).RaiseProjectClosing(project.Handle);

				Assert.Empty((IList<string>)options["CollapsedMonitoringItems"]);
			});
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

		private static ICommand Cfc(params string[] stCommand)
		{
			return ((HostCommandManager)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).GetBatchCommand(stCommand);
		}

		// Runs the CFC command on the editor, which holds the focus as the user's editor would.
		private static void Run(CFCEditor cfc, params string[] stCommand)
		{
			cfc.Focus();
			Cfc(stCommand).ExecuteBatch(new string[0]);
		}

		private static void Select(CFCEditor cfc, params ICFCItem[] items)
		{
			cfc.Select(items.Select(item => new SourceRange(PositionHelper.CombinePosition(item.Id, 0), 0)));
			cfc.Focus();
		}

		// Wires the output to the input by "connect selected pins".
		private static void Connect(CFCEditor cfc, ICFCItem output, ICFCItem input)
		{
			Select(cfc, output, input);
			Run(cfc, "cfc", "connectselectedpins");
		}

		// Wires the boxes into a loop: 0 and 1 feed each other, 0 feeds 2.
		private static void ConnectLoop(CFCEditor cfc, ICFCElement[] boxes)
		{
			foreach (int[] wire in new[] { new[] { 0, 1 }, new[] { 1, 0 }, new[] { 0, 2 } })
				Connect(cfc, boxes[wire[0]].Outputs[0], boxes[wire[1]].Inputs[0]);
		}

		// The languages of the host's POU factory: free CFC, and CFC drawn on pages.
		private const string CFCLanguage = "{a4e3bc72-255d-4cf1-93a5-3d12da67b2e1}";
		private const string PagedCFCLanguage = "{13c55f2e-a820-4b3a-8a86-f42bd395d87f}";

		// A new project is the primary project while the job runs; the host's primary project and
		// frame are given back, and the project removed, after it.
		private static void WithProject(Action<IProject> job)
		{
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			var engine = (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();
			IProject old = projects.PrimaryProject;
			IFrame oldFrame = engine.Frame;
			IProject project = projects.CreateProject(Path.GetTempPath(), "Cfc" + Guid.NewGuid().ToString("N"));
			projects.PrimaryProject = project;
			try
			{
				job(project);
			}
			finally
			{
				engine.Frame = oldFrame;
				projects.PrimaryProject = old;
				projects.Remove(project);
			}
		}

		// Adds below the parent a POU that the host's POU factory makes in the language, of the kind
		// and name that its declaration begins with.
		private static Guid AddPOU(int nProjectHandle, Guid parent, string stLanguage, string stDeclaration)
		{
			var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{39c4ed2b-903c-464c-9041-7df4ecee9609}"));
			string[] words = stDeclaration.Split();
			return ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(nProjectHandle, parent, Guid.NewGuid(), factory.Create("", stLanguage, "", stDeclaration, words[0]), words[1], -1);
		}

		// Adds a controller with an application to the project; returns the application.
		private static Guid AddApplication(int nProjectHandle)
		{
			IObjectManager objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IDeviceIdentification ident = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(4096, "PLC-002", "1.0.0.0");
			return objects.AddObject(nProjectHandle, objects.AddObject(nProjectHandle, Guid.Empty, Guid.NewGuid(), new HostDeviceObject(ident), "PLC", -1), Guid.NewGuid(), new HostApplicationObject(), "App", -1);
		}

		// The CFC body of the POU, as the object manager reads it.
		private static ICFCImplementationObject Body(int nProjectHandle, Guid guid)
		{
			return (ICFCImplementationObject)((HostPOUObject)ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(nProjectHandle, guid).Object).Implementation;
		}

		// The host's frame opens the editor of the POU, shown in a form while the job runs and closed
		// after it.
		private static void InEditor(int nProjectHandle, Guid guid, Action<CFCEditor, Form> job)
		{
			var engine = (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();
			engine.Frame = new HostFrame();
			IEditorView view = engine.Frame.OpenEditorView(ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(nProjectHandle, guid), Guid.Empty, null);
			var cfc = Assert.IsType<CFCEditor>(((HostImplementationEditorFrame)view).ImplementationEditor);
			using (Form form = new Form())
			{
				form.Controls.Add(view.Control);
				form.Show();
				form.Activate();
				Application.DoEvents();
				job(cfc, form);
			}
			engine.Frame.CloseView(view);
		}

		// The project is saved and opened a second time while the job runs; the second one is
		// removed, and the file deleted, after it.
		private static void Reopened(IProject project, Action<IProject> job)
		{
			project.Save();
			var projects = (HostProjects)ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;
			IProject reopened = projects.OpenProject(((HostProject)project).Path);
			try
			{
				job(reopened);
			}
			finally
			{
				projects.Remove(reopened);
				File.Delete(((HostProject)project).Path);
			}
		}

		// A new project holds a program whose body the host's POU factory makes in CFC; the host
		// opens its editor (the one factory that takes a free CFC body), where "cfc insert emptybox"
		// puts three boxes into the program's body.
		private static void WithThreeBoxes(Action<CFCEditor, ICFCImplementationObject, ICFCElement[]> job, Action<IProject, Guid> then = null)
		{
			WithProject(project =>
			{
				Guid guid = AddPOU(project.Handle, Guid.Empty, CFCLanguage, "PROGRAM CFC_PRG\nVAR\nEND_VAR");
				InEditor(project.Handle, guid, (cfc, form) =>
				{
					for (int i = 0; i < 3; i++)
						Run(cfc, "cfc", "insert", "emptybox");
					ICFCImplementationObject body = Body(project.Handle, guid);
					ICFCElement[] boxes = body.Items.OfType<ICFCElement>().ToArray();
					Assert.Equal(3, boxes.Length);
					job(cfc, body, boxes);
				});
				then?.Invoke(project, guid);
			});
		}

		// A program created in the page-oriented CFC language is opened by the host in the
		// page-oriented editor, whose body is drawn on pages.
		[Fact]
		public void PageOrientedBody_OpensInThePageOrientedEditor()
		{
			WithProject(project =>
			{
				IMetaObjectStub stub = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(project.Handle, AddPOU(project.Handle, Guid.Empty, PagedCFCLanguage, "PROGRAM CFC_PAGES\nVAR\nEND_VAR"));

				Assert.True(Factory("{71A7DCFE-D44F-44AF-82AB-495CFA7E3845}").AcceptsObjectType(stub.ObjectType, stub.EmbeddedObjectTypes));
				Assert.False(Factory("{0439A81C-EDBD-4420-993B-1D9B73027C74}").AcceptsObjectType(stub.ObjectType, stub.EmbeddedObjectTypes));
				InEditor(project.Handle, stub.ObjectGuid, (cfc, form) => Assert.IsAssignableFrom<ICFCSupportsPages>(Body(project.Handle, stub.ObjectGuid)));
			});
		}

		// Each insert command puts its kind of element after the boxes; all but the input run, and
		// the box with EN/ENO has them switched on.
		[Fact]
		public void InsertCommands_AddEachKindOfElement()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				string[] kinds = { "input", "output", "jump", "return", "BoxWithEnEno" };
				foreach (string stKind in kinds)
					Run(cfc, "cfc", "insert", stKind);

				ICFCElement[] added = body.Items.OfType<ICFCElement>().Skip(3).ToArray();
				Assert.Equal(new[] { typeof(CFCInputElement), typeof(CFCOutputElement), typeof(CFCJumpElement), typeof(CFCReturnElement), typeof(CFCBoxElement) }, added.Select(element => element.GetType()));
				Assert.Equal(new[] { -1, 3, 4, 5, 6 }, added.Select(body.GetExecutionOrder));
				Assert.True(added[4].EnEno);
				Assert.False(boxes[0].EnEno);
			});
		}

		// The editor opens the host's toolbox, which offers the editor's items; the composer picked
		// there and dropped onto the editor is inserted, and the toolbox goes back to the pointer.
		[Fact]
		public void ToolBox_OffersTheEditorsItems_AndAComposerDroppedFromItIsInserted()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				IToolBoxView toolbox = ComponentManager.Singleton.GetSystemInstance<IEngine>().Frame.GetViews().OfType<IToolBoxView>().Last();
				ListBox list = (ListBox)((IView)toolbox).Control;
				Assert.Equal(cfc.ToolBoxItems, list.Items.Cast<IToolBoxItem>());
				toolbox.SelectedItem = cfc.ToolBoxItems.Single(item => item.GetType().Name == "CFCComposerToolBoxItem");
				Assert.Equal(ItemType.Composer, cfc.SelectedToolBoxItem);

				GfxEdControl control = cfc.GetEdControl();
				Point point = control.PointToScreen(new Point(300, 300));
				typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new DragEventArgs(new DataObject(toolbox.SelectedItem), 0, point.X, point.Y, DragDropEffects.Copy, DragDropEffects.Copy) });

				Assert.Single(body.Items.OfType<CFCComposerElement>());
				Assert.Equal(ItemType.Pointer, cfc.SelectedToolBoxItem);
			});
		}

		// "Connect selected pins" wires the selected output of one box to the selected input of the
		// next; with nothing selected it is disabled and wires nothing.
		[Fact]
		public void InsertedBoxes_AreWiredThroughTheConnectCommand()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				ICommand connect = Cfc("cfc", "connectselectedpins");
				for (int i = 0; i < 2; i++)
				{
					Select(cfc, boxes[i].Outputs[0], boxes[i + 1].Inputs[0]);
					Assert.True(connect.Enabled);
					connect.ExecuteBatch(new string[0]);
				}
				Select(cfc);
				Assert.False(connect.Enabled);
				connect.ExecuteBatch(new string[0]);

				ICFCConnection[] wires = body.Items.OfType<ICFCConnection>().ToArray();
				Assert.Equal(2, wires.Length);
				for (int i = 0; i < 2; i++)
				{
					Assert.Same(boxes[i].Outputs[0], wires[i].SourcePin);
					Assert.Same(boxes[i + 1].Inputs[0], wires[i].DestinationPin);
				}
				Assert.Equal(-1, body.GetExecutionOrder(wires[0]));

				// "Select connected pins" on an input selects the output that feeds it.
				Select(cfc, boxes[1].Inputs[0]);
				Run(cfc, "cfc", "selectconnectedpins");
				Assert.Equal(new[] { boxes[0].Outputs[0].Id }, cfc.GetSelection().Select(range => range.Position));
			}, (project, guid) => Reopened(project, reopened =>
			{
				// The body is saved with the project and read back with its wires between the same pins.
				ICFCImplementationObject body = Body(reopened.Handle, guid);
				ICFCElement[] boxes = body.Items.OfType<ICFCElement>().ToArray();
				ICFCConnection[] wires = body.Items.OfType<ICFCConnection>().ToArray();
				Assert.Equal(2, wires.Length);
				Assert.Same(boxes[0].Outputs[0], wires[0].SourcePin);
				Assert.Same(boxes[2].Inputs[0], wires[1].DestinationPin);
			}));
		}

		// "Route all connections" gives each wire a path of its own in the body's routing table.
		[Fact]
		public void RouteAll_GivesEachWireAPathInTheBody()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				for (int i = 0; i < 2; i++)
					Connect(cfc, boxes[i].Outputs[0], boxes[i + 1].Inputs[0]);
				Run(cfc, "cfc", "routeallconnections");

				var paths = (ICFCConnectionPathTable3)((ICFCRoutingImplementationObject)body).RoutingPaths;
				foreach (ICFCConnection wire in body.Items.OfType<ICFCConnection>())
				{
					ICFCPoint[] points = paths.GetPoints(paths.GetConnection(wire.Id));
					Assert.True(points.Length >= 2);
					Assert.NotEqual(points.First().ToPoint(), points.Last().ToPoint());
				}
			});
		}

		// "Route all connections" on one page of a page-oriented program routes the wires of that
		// page and keeps the paths of the wires on the other pages.
		[Fact]
		public void RouteAll_OnAPage_KeepsThePathsOfTheOtherPages()
		{
			WithProject(project =>
			{
				Guid guid = AddPOU(project.Handle, Guid.Empty, PagedCFCLanguage, "PROGRAM CFC_PAGES\nVAR\nEND_VAR");
				InEditor(project.Handle, guid, (cfc, form) =>
				{
					ICFCImplementationObject body = Body(project.Handle, guid);
					IUniqueIdGenerator ids = ((IEmbeddedObject)body).OwnerObject.UniqueIdGenerator;
					ICFCPage first = body.Items.OfType<ICFCPage>().Single();
					var second = new CFCPage { Id = ids.GetNext(true), Bounds = first.Bounds, MarginWidth = first.MarginWidth };
					second.Name.Id = ids.GetNext(true);
					second.Description.Id = ids.GetNext(true);
					body.Items.Add(second);

					// Two boxes on the page, wired and routed there; returns the wire.
					Func<ICFCPage, ICFCConnection> routedWire = page =>
					{
						cfc.SelectedPageIds = new[] { page.Id };
						for (int i = 0; i < 2; i++)
							Run(cfc, "cfc", "insert", "emptybox");
						ICFCElement[] boxes = body.Items.OfType<ICFCElement>().Where(box => ((ICFCElement2)box).OwningPageId == page.Id).ToArray();
						Assert.Equal(2, boxes.Length);
						Connect(cfc, boxes[0].Outputs[0], boxes[1].Inputs[0]);
						Run(cfc, "cfc", "routeallconnections");
						return body.Items.OfType<ICFCConnection>().Single(wire => wire.SourcePin == boxes[0].Outputs[0]);
					};
					Func<ICFCConnection, ICFCPoint[]> path = wire =>
					{
						var paths = (ICFCConnectionPathTable3)((ICFCRoutingImplementationObject)body).RoutingPaths;
						ICFCRoutingConnection routed = paths.GetConnection(wire.Id);
						return routed == null ? new ICFCPoint[0] : paths.GetPoints(routed);
					};
					ICFCConnection onSecond = routedWire(second);
					ICFCPoint[] secondPath = path(onSecond);
					Assert.True(secondPath.Length >= 2);

					ICFCConnection onFirst = routedWire(first);
					Assert.True(path(onFirst).Length >= 2);
					Assert.Equal(secondPath.Select(point => point.ToPoint()), path(onSecond).Select(point => point.ToPoint()));
				});
			});
		}

		// The host's undo, passed on by the POU editor, takes the wire away again, and redo puts it
		// back between the same pins.
		[Fact]
		public void UndoAndRedo_OfAWire_ThroughTheHostEditor()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				Connect(cfc, boxes[0].Outputs[0], boxes[1].Inputs[0]);
				var editor = (IEditorView)cfc.Parent;

				editor.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
				Assert.Empty(body.Items.OfType<ICFCConnection>());
				Assert.Equal(3, body.Items.Count);

				editor.ExecuteStandardCommand(new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}"));
				ICFCConnection wire = body.Items.OfType<ICFCConnection>().Single();
				Assert.Same(boxes[0].Outputs[0], wire.SourcePin);
				Assert.Same(boxes[1].Inputs[0], wire.DestinationPin);
			});
		}

		// "Negate" on two pins of which one is negated already negates both; the host's undo gives
		// each pin the state it had before.
		[Fact]
		public void Negate_UndoGivesEachPinItsOwnStateBack()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				ICFCItem input = boxes[0].Inputs[0], output = boxes[0].Outputs[0];
				Func<ICFCItem, bool> negated = pin => ((ICFCPin)body.Find(pin.Id)).Negated;
				Select(cfc, input);
				Assert.True(((ICFCEditorTester)cfc).CmdNegate());
				Select(cfc, input, output);
				Assert.True(((ICFCEditorTester)cfc).CmdNegate());
				Assert.True(negated(input) && negated(output));

				((IEditorView)cfc.Parent).ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
				Assert.True(negated(input));
				Assert.False(negated(output));
			});
		}

		// EN/ENO taken from a box whose EN is wired takes the wire away; the host's undo brings
		// both back, and its redo takes them away again.
		[Fact]
		public void EnEno_RemovedFromAWiredBox_UndoAndRedo()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				var editor = (IEditorView)cfc.Parent;
				Run(cfc, "cfc", "insert", "BoxWithEnEno");
				ICFCElement enBox = body.Items.OfType<ICFCElement>().Last();
				Connect(cfc, boxes[0].Outputs[0], enBox.Inputs[0]);
				cfc.GetViewModel().EnEno(new[] { enBox.Id });
				Assert.Empty(body.Items.OfType<ICFCConnection>());

				editor.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
				Assert.Single(body.Items.OfType<ICFCConnection>());
				Assert.True(((ICFCElement)body.Find(enBox.Id)).EnEno);
				editor.ExecuteStandardCommand(new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}"));
				Assert.Empty(body.Items.OfType<ICFCConnection>());
				Assert.False(((ICFCElement)body.Find(enBox.Id)).EnEno);
			});
		}

		// The boxes run in the order they were inserted; "move down" and "move up" shift the
		// selected box one place in the run.
		[Fact]
		public void ExecutionOrder_MovesTheSelectedBoxDownAndUp()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				Assert.Equal(new[] { 0, 1, 2 }, boxes.Select(body.GetExecutionOrder));
				Select(cfc, boxes[0]);
				Run(cfc, "cfc", "movedown");
				Assert.Equal(new[] { 1, 0, 2 }, boxes.Select(body.GetExecutionOrder));
				Select(cfc, boxes[2]);
				Run(cfc, "cfc", "moveup");
				Assert.Equal(new[] { 2, 0, 1 }, boxes.Select(body.GetExecutionOrder));
			});
		}

		// "Ungroup elements" frees the boxes of the selected group, and the host's undo groups them
		// again.
		[Fact]
		public void UngroupElements_IsUndoneThroughTheHostEditor()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				Select(cfc, boxes[0], boxes[1]);
				Run(cfc, "cfc", "createelementgroup");
				Guid? group = ((ICFCItem5)boxes[0]).ElementGroupId;
				Assert.True(group.HasValue);
				Run(cfc, "cfc", "ungroupelements");
				Assert.False(((ICFCItem5)body.Find(boxes[0].Id)).ElementGroupId.HasValue);

				((IEditorView)cfc.Parent).ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
				Assert.Equal(group, ((ICFCItem5)body.Find(boxes[0].Id)).ElementGroupId);
				Assert.Equal(group, ((ICFCItem5)body.Find(boxes[1].Id)).ElementGroupId);
				Assert.False(((ICFCItem5)body.Find(boxes[2].Id)).ElementGroupId.HasValue);
			});
		}

		// "Order by data flow" runs each box after the boxes that feed it: wired 2 -> 1 -> 0, the
		// boxes run in the order 2, 1, 0.
		[Fact]
		public void OrderByDataFlow_RunsEachBoxAfterTheBoxesFeedingIt()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				for (int i = 2; i > 0; i--)
					Connect(cfc, boxes[i].Outputs[0], boxes[i - 1].Inputs[0]);
				Run(cfc, "cfc", "order", "dataflow");
				Assert.Equal(new[] { 2, 1, 0 }, boxes.Select(body.GetExecutionOrder));
			});
		}

		// Of the boxes that may run next, the leftmost runs first, though another lies above it.
		[Fact]
		public void OrderByDataFlow_RunsTheLeftmostOfTheReadyBoxesFirst()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				boxes[0].Bounds = new System.Drawing.Rectangle(300, 10, 40, 40);
				boxes[1].Bounds = new System.Drawing.Rectangle(10, 200, 40, 40);
				boxes[2].Bounds = new System.Drawing.Rectangle(150, 100, 40, 40);
				for (int i = 0; i < 2; i++)
					Connect(cfc, boxes[2].Outputs[0], boxes[i].Inputs[0]);
				Run(cfc, "cfc", "order", "dataflow");
				Assert.Equal(new[] { 2, 1, 0 }, boxes.Select(body.GetExecutionOrder));
			});
		}

		// The data-flow service of the CFC object finds the loop a box lies in (0 and 1 feed each
		// other, 0 feeds 2), and orders the body with the loop broken at its marked feedback start.
		[Fact]
		public void DataFlowService_FindsTheLoopAndBreaksItAtTheFeedbackStart()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				ConnectLoop(cfc, boxes);
				var service = ComponentManager.Singleton.CreateInstance<ICFCOrderByDataFlowService>(new Guid("{C4A7E1F8-2B63-4D95-8E0A-7F3B9D2C6A14}"));
				service.Initialize(body, null);
				IEnumerable<long> loop;
				Assert.True(service.IsWithinFeedback(boxes[1], out loop));
				Assert.Equal(new[] { boxes[0].Id, boxes[1].Id }, loop.OrderBy(id => id));
				Assert.False(service.IsWithinFeedback(boxes[2], out loop));

				((ICFCElement7)boxes[1]).IsFeedbackStart = true;
				ICFCImplementationObject before = (ICFCImplementationObject)body.Clone();
				service.OrderByDataFlow();
				Assert.Equal(new[] { 1, 0, 2 }, boxes.Select(body.GetExecutionOrder));
				Assert.False(service.ExecutionOrdersAreEqual(before, body));
			});
		}

		// "Order by data flow" breaks a loop (0 and 1 feed each other, 0 feeds 2) at the box the
		// user marked as the start of the feedback.
		[Fact]
		public void OrderByDataFlow_BreaksALoopAtTheMarkedFeedbackStart()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				ConnectLoop(cfc, boxes);
				Select(cfc, boxes[1]);
				Run(cfc, "cfc", "set_start_feedback");
				Run(cfc, "cfc", "order", "dataflow");
				Assert.Equal(new[] { 1, 0, 2 }, boxes.Select(body.GetExecutionOrder));
			});
		}

		// Compare of a CFC program with an older version of it where one box is gone: the host's
		// compare opens the CFC viewer that the POU factory hands it, which shows the box as
		// deleted; accepting takes it out of the program.
		[Fact]
		public void ProjectCompare_ShowsAndAcceptsADeletedBox()
		{
			WithThreeBoxes((cfc, body, boxes) => { }, (project, guid) => Reopened(project, older =>
			{
				Modify(older.Handle, guid, body => body.Items.Remove(body.Items.OfType<ICFCElement>().Last()));
				CFCEmbeddedDiffViewer viewer = CompareViewer(project, older, guid);
				Assert.Equal(new[] { 0, 1, 0 }, new[] { viewer.AdditionsCount, viewer.DeletionsCount, viewer.ChangesCount });

				viewer.SetAllAcceptStates(AcceptState.Accepted);
				viewer.Finish(true);
				Assert.Equal(Body(older.Handle, guid).Items.OfType<ICFCElement>().Select(box => box.Id), Body(project.Handle, guid).Items.OfType<ICFCElement>().Select(box => box.Id));
			}));
		}

		// The job changes the body of the program in the project, which is stored after it.
		private static void Modify(int nProjectHandle, Guid guid, Action<ICFCImplementationObject> job)
		{
			IObjectManager objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObject mo = objects.GetObjectToModify(nProjectHandle, guid);
			job((ICFCImplementationObject)((HostPOUObject)mo.Object).Implementation);
			objects.SetObject(mo, true, null);
		}

		// The host's compare of the program with the one in the older project, in the CFC viewer
		// that the POU factory hands it.
		private static CFCEmbeddedDiffViewer CompareViewer(IProject project, IProject older, Guid guid)
		{
			var diffs = (HostProjectDiffService)ComponentManager.Singleton.GetSystemInstance<IProjectDiffService>();
			var pouViewer = Assert.IsType<HostPOUEmbeddedDiffViewer>(diffs.CreateEmbeddedDiffViewer(project.Handle, guid, older.Handle, guid, diffs.CreateDiffOptions()));
			var viewer = Assert.IsType<CFCEmbeddedDiffViewer>(pouViewer.ImplementationViewer);
			viewer.UpdateContents(false);
			return viewer;
		}

		// A box that only the older version holds is taken into the program by accepting it.
		[Fact]
		public void ProjectCompare_AcceptsAnAddedBox()
		{
			WithThreeBoxes((cfc, body, boxes) => { }, (project, guid) => Reopened(project, older =>
			{
				Modify(project.Handle, guid, body => body.Items.Remove(body.Items.OfType<ICFCElement>().Last()));
				CFCEmbeddedDiffViewer viewer = CompareViewer(project, older, guid);
				Assert.Equal(1, viewer.AdditionsCount);

				viewer.SetAllAcceptStates(AcceptState.Accepted);
				viewer.Finish(true);
				Assert.Equal(3, Body(project.Handle, guid).Items.OfType<ICFCElement>().Count());
			}));
		}

		// Compare with an older version where a wired box is gone: set to not accepted, the box and its
		// wire stay in (or, accepted before, come back to) the body that the compare writes back, at
		// their places.
		[Fact]
		public void ProjectCompare_NotAcceptedDeletedBoxStaysInTheBody()
		{
			WithThreeBoxes((cfc, body, boxes) => Connect(cfc, boxes[1].Outputs[0], boxes[2].Inputs[0]), (project, guid) => Reopened(project, older =>
			{
				Modify(older.Handle, guid, body =>
				{
					body.Items.Remove(body.Items.OfType<ICFCConnection>().Single());
					body.Items.Remove(body.Items.OfType<ICFCElement>().Last());
				});
				CFCEmbeddedDiffViewer viewer = CompareViewer(project, older, guid);
				Func<IEnumerable<long>> left = () => ((CFCEditor)((CFCViewer)viewer.Panes[0]).Editor).ImplementationObject.Items.Cast<ICFCItem>().Select(item => item.Id);
				long[] all = Body(project.Handle, guid).Items.Cast<ICFCItem>().Select(item => item.Id).ToArray();
				foreach (AcceptState state in new[] { AcceptState.NotAccepted, AcceptState.Accepted, AcceptState.NotAccepted })
				{
					viewer.SetAllAcceptStates(state);
					Assert.Equal(state == AcceptState.Accepted ? all.Take(2) : all, left());
				}
			}));
		}

		// Compare with an older version where a box lies elsewhere: set to not accepted, the box stays
		// as it is in the body that the compare writes back.
		[Fact]
		public void ProjectCompare_NotAcceptedChangedBoxStaysAsItIs()
		{
			WithThreeBoxes((cfc, body, boxes) => { }, (project, guid) => Reopened(project, older =>
			{
				Modify(older.Handle, guid, body => body.Items.OfType<ICFCElement>().Last().Bounds = new Rectangle(20, 20, 4, 4));
				CFCEmbeddedDiffViewer viewer = CompareViewer(project, older, guid);
				Assert.Equal(1, viewer.ChangesCount);

				viewer.SetAllAcceptStates(AcceptState.NotAccepted);
				Func<ICFCImplementationObject, IEnumerable<string>> items = body => body.Items.Cast<ICFCItem>().Select(item => item.Id + "@" + item.Bounds);
				Assert.Equal(items(Body(project.Handle, guid)), items(((CFCEditor)((CFCViewer)viewer.Panes[0]).Editor).ImplementationObject));
			}));
		}

		// The host prints the editor through its IPrintableEx: divided into pages or as a poster,
		// the boxes are painted onto the sheet.
		[Fact]
		public void Print_AsPagesAndAsPoster_PaintsTheChart()
		{
			IOptionKey options = CFCOptions(OptionRoot.HKCU);
			object oldFit = options.HasValue("PrintFitMethod", typeof(int)) ? options["PrintFitMethod"] : null;
			try
			{
				WithThreeBoxes((cfc, body, boxes) =>
				{
					foreach (int nFit in new[] { 1, 0 })
					{
						options["PrintFitMethod"] = nFit;
						IPrintPainterEx painter = ((IPrintableEx)cfc).CreatePrintPainter(0, 0);
						using (Bitmap sheet = new Bitmap(400, 500))
						using (Graphics graphics = Graphics.FromImage(sheet))
						{
							graphics.Clear(Color.White);
							Rectangle page = new Rectangle(0, 0, 400, 500);
							int nConsumed, nSheets = 1;
							while (painter.PrintPage(new HostPrintContext(graphics, page, page), out nConsumed))
								Assert.True(++nSheets < 10);
							Assert.Contains(Enumerable.Range(0, 400 * 500).Select(i => sheet.GetPixel(i % 400, i / 400).ToArgb()), argb => argb != Color.White.ToArgb());
						}
					}
				});
			}
			finally
			{
				if (oldFit != null)
					options["PrintFitMethod"] = oldFit;
				else
					options.DeleteValue("PrintFitMethod");
			}
		}

		// A new page-oriented program starts with one page; "cfc editpagesize" sizes it, and
		// "cfc editworkingsheet" moves what lies on it.
		[Fact]
		public void PageOrientedBody_PageSizeAndWorkingSheet()
		{
			WithProject(project =>
			{
				Guid guid = AddPOU(project.Handle, Guid.Empty, PagedCFCLanguage, "PROGRAM CFC_PAGES\nVAR\nEND_VAR");
				InEditor(project.Handle, guid, (cfc, form) =>
				{
					Run(cfc, "cfc", "insert", "emptybox");
					cfc.Focus();
					Cfc("cfc", "editpagesize").ExecuteBatch(new[] { "60", "40", "3", "False" });
					ICFCImplementationObject body = Body(project.Handle, guid);
					ICFCPage page = body.Items.OfType<ICFCPage>().Single();
					Assert.Equal(new Size(60, 40), page.Bounds.Size);
					Assert.Equal(3, page.MarginWidth);

					ICFCElement box = body.Items.OfType<ICFCElement>().Single();
					Point at = box.Bounds.Location;
					cfc.Focus();
					Cfc("cfc", "editworkingsheet").ExecuteBatch(new[] { "0", "0", "2", "3" });
					Assert.Equal(new Point(at.X + 2, at.Y + 3), box.Bounds.Location);
				});
			});
		}

		// Values prepared online for a box's parameter are taken into the program: by "incur
		// parameter values" from the prepared parameters the box holds, and by "... for all
		// objects" from the values still pending.
		[Fact]
		public void BoxParameters_PreparedValuesAreIncurred()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				IUniqueIdGenerator ids = ((IEmbeddedObject)body).OwnerObject.UniqueIdGenerator;
				var parameter = new CFCParameter { Identifier = "Gain", Value = "1", Origin = ParameterOrigin.DataFlowIn, Id = ids.GetNext(true) };
				boxes[0].Parameters.Add(parameter);
				((ICFCElement4)boxes[0]).PreparedParameters.Add(new CFCParameter { Identifier = "Gain", Value = "3", Origin = ParameterOrigin.PreparedParameter, Id = ids.GetNext(true) });
				var prepared = (ICFCPreparedParameterHandler)ComponentManager.Singleton.GetShared(typeof(CFCPreparedParameterHandler));
				IPendingPreparedParameters pending = prepared.GetOrAddParameter(((IEmbeddedObject)body).OwnerObject.MetaObject.ObjectGuid);
				pending.AddValue(parameter.Id, "3", boxes[0].Id);

				Run(cfc, "cfc", "incurparametervalues");
				Assert.Equal("3", ((ICFCParameter)body.Find(parameter.Id)).Value);
				Assert.Equal(0, ((ICFCElement4)body.Find(boxes[0].Id)).PreparedParameters.Count);
				Assert.False(pending.PreparedValuesPending);

				ICommand incur = Cfc("cfc", "incurparametervaluesallobjects");
				Assert.False(incur.Enabled);
				pending.AddValue(parameter.Id, "7", boxes[0].Id);
				Assert.True(incur.Enabled);
				incur.ExecuteBatch(new string[0]);
				Assert.Equal("7", ((ICFCParameter)body.Find(parameter.Id)).Value);
				Assert.False(incur.Enabled);
			});
		}

		// "Remove unused pins" takes the inputs of a composer that nothing is wired to and keeps the
		// wired one.
		[Fact]
		public void RemoveUnusedPins_KeepsOnlyTheWiredInputsOfAComposer()
		{
			WithThreeBoxes((cfc, body, boxes) =>
			{
				((ICFCEditorTester)cfc).CmdInsertItemByCommand(ItemType.Composer);
				ICFCElement composer = body.Items.OfType<CFCComposerElement>().Single();
				Select(cfc, composer);
				for (int i = 0; i < 3; i++)
					Run(cfc, "cfc", "addinputpin");
				composer = (ICFCElement)body.Find(composer.Id);
				Assert.True(composer.Inputs.Count >= 3);
				ICFCItem wired = composer.Inputs[1];
				Connect(cfc, boxes[0].Outputs[0], wired);

				Select(cfc, composer);
				Run(cfc, "cfc", "removeunusedpins");
				composer = (ICFCElement)body.Find(composer.Id);
				Assert.Equal(new[] { wired.Id }, composer.Inputs.Cast<ICFCItem>().Select(pin => pin.Id));
			});
		}

		// The POUs of the declarations are built below the application of a controller added to the primary project, so that the
		// open editor finds their signatures; the job gets the application, whose build is dropped after it.
		private static void WithPOUsBuilt(Action<Guid> job, params string[] declarations)
		{
			int handle = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject.Handle;
			Guid app = AddApplication(handle);
			foreach (string stDeclaration in declarations)
				AddPOU(handle, app, CFCLanguage, stDeclaration);
			WithBuild(handle, app, languageModel => job(app));
		}

		// The host's language model builds the application, and the job runs on the build, which is
		// dropped after it.
		private static void WithBuild(int nProjectHandle, Guid app, Action<HostLanguageModelManager> job)
		{
			var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			try
			{
				Assert.True(languageModel.Build(nProjectHandle, app));
				job(languageModel);
			}
			finally
			{
				languageModel.PrecompileContexts.Remove(app);
				languageModel.CompileContexts.Remove(app);
			}
		}

		// A box typed as a function block gets the block's inputs and outputs, which the build reads
		// from its declaration; "reset pins" gives them back after pins were renamed.
		[Fact]
		public void ResetPins_GivesABoxThePinsOfItsFunctionBlock()
		{
			WithThreeBoxes((cfc, body, boxes) => WithPOUsBuilt(app =>
			{
				Func<string[]> pins = () =>
				{
					var box = (ICFCElement)body.Find(boxes[0].Id);
					return box.Texts.Cast<ICFCText>().Take(box.Inputs.Count + box.Outputs.Count).Select(text => text.Text).ToArray();
				};
				cfc.GetViewModel().ChangeText(boxes[0].Id, false, "FB_Pins", true);
				Assert.Equal(new[] { "In1", "In2", "Out1" }, pins());

				cfc.GetViewModel().ChangeText(boxes[0].Id, 0, true, "Gone", true);
				cfc.GetViewModel().ChangeText(boxes[0].Id, 0, false, "Old", true);
				Assert.Equal(new[] { "Gone", "In2", "Old" }, pins());
				Select(cfc, body.Find(boxes[0].Id));
				Run(cfc, "cfc", "resetpins");
				Assert.Equal(new[] { "In1", "In2", "Out1" }, pins());
			}, "FUNCTION_BLOCK FB_Pins\nVAR_INPUT\n\tIn1 : INT;\n\tIn2 : BOOL;\nEND_VAR\nVAR_OUTPUT\n\tOut1 : INT;\nEND_VAR\nVAR\n\tn : INT;\nEND_VAR"));
		}

		// A function block's name typed into a box of a program below the application, ended by Enter (which WinForms types as a
		// carriage return), proposes an instance name, whose edit the editor opens; Enter accepts it, and the program declares it.
		[Fact]
		public void FunctionBlockBox_EnterAcceptsTheProposedInstanceName_WhichIsDeclared()
		{
			WithProject(project => WithPOUsBuilt(app =>
			{
				IObjectManager objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				Guid guid = objects.GetMetaObjectStub(project.Handle, app).SubObjectGuids.Single(sub => objects.GetMetaObjectStub(project.Handle, sub).Name == "CFC_PRG");
				InEditor(project.Handle, guid, (cfc, form) =>
				{
					Run(cfc, "cfc", "insert", "emptybox");
					ICFCElement box = Body(project.Handle, guid).Items.OfType<ICFCElement>().Single();
					Func<Control, IEnumerable<Control>> all = null;
					all = control => control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(all(child)));
					Func<TextBox> editor = () => all(form).OfType<TextBox>().Single();
					Action enter = () => typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor(), new object[] { new KeyPressEventArgs('\r') });
					object typeCell = cfc.GetViewModel().GetCellForItem(((ICFCItem)box.Texts[box.Inputs.Count + box.Outputs.Count]).Id);
					typeCell.GetType().GetMethod("BeginEdit", Type.EmptyTypes).Invoke(typeCell, null);
					editor().Text = "FB_Cnt";
					enter();
					Assert.Equal("FB_Cnt_0", editor().Text);
					enter();

					Assert.Empty(all(form).OfType<TextBox>());
					Assert.Contains("FB_Cnt_0 : FB_Cnt;", ((HostTextObject)objects.GetObjectToRead(project.Handle, guid).Object).DeclarationText);
				});
			}, "FUNCTION_BLOCK FB_Cnt\nVAR_INPUT\n\ti : INT;\nEND_VAR\nVAR_OUTPUT\n\tq : INT;\nEND_VAR", "PROGRAM CFC_PRG\nVAR\nEND_VAR"));
		}

		// Typing a program's name into a box makes it a call of the program, with the program's inputs and outputs as its pins
		// and no instance.
		[Fact]
		public void ProgramBox_IsACallOfTheProgramWithItsPins()
		{
			WithThreeBoxes((cfc, body, boxes) => WithPOUsBuilt(app =>
			{
				cfc.GetViewModel().ChangeText(boxes[0].Id, false, "Other", true);

				Assert.Equal(new[] { "i", "q", "Other", "" }, ((ICFCElement)body.Find(boxes[0].Id)).Texts.Cast<ICFCText>().Select(text => text.Text));
			}, "PROGRAM Other\nVAR_INPUT\n\ti : INT;\nEND_VAR\nVAR_OUTPUT\n\tq : INT;\nEND_VAR"));
		}

		// The application's build reads the ST of a CFC program's body as it reads an ST body: the
		// input x feeds the box of the function Twice, whose value is written to y; x and y are
		// used by the program, which calls Twice.
		[Fact]
		public void Build_RecordsTheVariablesAndCallsOfTheBody()
		{
			WithProject(project =>
			{
				Guid app = AddApplication(project.Handle);
				AddPOU(project.Handle, app, "", "FUNCTION Twice : INT\nVAR_INPUT\n\ti : INT;\nEND_VAR");
				Guid guid = AddPOU(project.Handle, app, CFCLanguage, "PROGRAM CFC_PRG\nVAR\n\tx : INT;\n\ty : INT;\nEND_VAR");
				InEditor(project.Handle, guid, (cfc, form) =>
				{
					foreach (string stKind in new[] { "input", "emptybox", "output" })
						Run(cfc, "cfc", "insert", stKind);
					ICFCImplementationObject body = Body(project.Handle, guid);
					ICFCElement[] elements = body.Items.OfType<ICFCElement>().ToArray();
					cfc.GetViewModel().ChangeText(((ICFCItem)elements[0].Texts[0]).Id, "x", true);
					cfc.GetViewModel().ChangeText(elements[1].Id, false, "Twice", true);
					cfc.GetViewModel().ChangeText(((ICFCItem)elements[2].Texts[0]).Id, "y", true);
					for (int i = 0; i < 2; i++)
					{
						elements = body.Items.OfType<ICFCElement>().ToArray();
						Connect(cfc, elements[i].Outputs[0], elements[i + 1].Inputs[0]);
					}
				});

				WithBuild(project.Handle, app, languageModel =>
				{
					ISignature[] signatures = languageModel.GetCompileContext(app).AllSignatures;
					ISignature program = signatures.Single(s => s.OrgName == "CFC_PRG");
					Assert.All(program.All, variable => Assert.Contains(program.Id, ((HostVariable)variable).CrossReferences.Select(c => c.CodeId)));
					Assert.Equal(new[] { program.Id }, ((HostSignature)signatures.Single(s => s.OrgName == "Twice")).CallerIds);
				});
			});
		}

		// The watch box that the editor's inline monitoring shows for an item.
		private static WatchBox WatchBoxOf(CFCEditor cfc, ICFCItem item)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			object uial = typeof(CFCEditor).GetField("_uial", any).GetValue(cfc);
			object adapter = uial.GetType().GetProperty("GfxEdAdapter", any).GetValue(uial);
			object monitoring = adapter.GetType().GetProperty("InlineMonitoring", any).GetValue(adapter);
			return monitoring == null ? null : (WatchBox)monitoring.GetType().GetMethod("GetWatchBox").Invoke(monitoring, new object[] { item });
		}

		// Logged in by the host's login command and shown online by its online UI (as a script's
		// login does), the open editor of a program below the application monitors its input and
		// output with the simulated controller's values (the watch boxes collapse by command); a
		// double click on the BOOL input prepares its toggled value on the controller's watch,
		// which then shows the value the host forced; the logout takes the editor offline.
		[Fact]
		public void Online_WatchBoxesShowTheControllersValuesAndADoubleClickPreparesTheInput()
		{
			WithProject(project =>
			{
				Guid app = AddApplication(project.Handle);
				Guid guid = AddPOU(project.Handle, app, CFCLanguage, "PROGRAM CFC_PRG\nVAR\nEND_VAR");
				IOnlineApplication online = null;
				try
				{
					InEditor(project.Handle, guid, (cfc, form) =>
					{
						Run(cfc, "cfc", "insert", "input");
						Run(cfc, "cfc", "insert", "output");
						ICFCImplementationObject body = Body(project.Handle, guid);
						ICFCElement input = body.Items.OfType<CFCInputElement>().Single();
						ICFCElement output = body.Items.OfType<CFCOutputElement>().Single();
						cfc.GetViewModel().ChangeText(((ICFCItem)input.Texts[0]).Id, "x", true);
						cfc.GetViewModel().ChangeText(((ICFCItem)output.Texts[0]).Id, "y", true);
						Connect(cfc, input.Outputs[0], output.Inputs[0]);
						online = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(app);
						((HostOnlineApplication)online).Values["CFC_PRG.x"] = true;
						((HostOnlineApplication)online).Values["CFC_PRG.y"] = 7;

						((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "PLC.App", "stay-logged-in");
						ComponentManager.Singleton.GetSystemInstance<IOnlineUIServices3>().Login(app);

						Assert.Equal(app, cfc.OnlineState.OnlineApplication);
						Assert.Equal("TRUE", WatchBoxOf(cfc, cfc.ImplementationObject.Find(input.Id)).ValueString);
						Assert.Equal("7", WatchBoxOf(cfc, cfc.ImplementationObject.Find(output.Id)).ValueString);
						Assert.True(WatchBoxOf(cfc, cfc.ImplementationObject.Find(output.Id)).IsExpanded);
						Run(cfc, "cfc", "collapseallwatches");
						Assert.False(WatchBoxOf(cfc, cfc.ImplementationObject.Find(output.Id)).IsExpanded);
						Run(cfc, "cfc", "expandallwatches");

						var cell = (GfxCell)cfc.GetViewModel().GetCellForItem(input.Id);
						GfxEdControl control = cfc.GetEdControl();
						Point point = control.PointToControl(new Point(cell.AbsoluteBounds.X + cell.AbsoluteBounds.Width / 2, cell.AbsoluteBounds.Y + cell.AbsoluteBounds.Height / 2));
						typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0) });
						IOnlineVarRef prepared = Assert.Single(online.PreparedVarRefs);
						Assert.Equal("CFC_PRG.x", prepared.Expression.ToString());
						Assert.Equal(false, prepared.PreparedValue);
						online.ForceVariables(online.PreparedVarRefs);
						Assert.Equal("FALSE", WatchBoxOf(cfc, cfc.ImplementationObject.Find(input.Id)).ValueString);

						online.Logout();
						Assert.Equal(Guid.Empty, cfc.OnlineState.OnlineApplication);
						Assert.Null(WatchBoxOf(cfc, cfc.ImplementationObject.Find(input.Id)));
					});
				}
				finally
				{
					online?.Logout();
				}
			});
		}
	}
}
