using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.OptionStorage;
using Xunit;

namespace Product.Tests
{
	public class MT9000Tests
	{
		static string WindowNames()
		{
			var info = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
			using (var process = Process.Start(info))
				return process.StandardOutput.ReadToEnd();
		}

		// The window start under Xvfb: the splash ("MasterTool") shows first, then the frame
		// ("MT9000"); on the way the *.import.opt files of the common folder are imported and
		// removed.
		[Fact]
		public void WindowStartShowsTheSplashThenTheFrameAndImportsOptions()
		{
			Directory.CreateDirectory(MT9000Process.CommonApplicationFolder);
			var importFile = Path.Combine(MT9000Process.CommonApplicationFolder, "t081.import.opt");
			using (var stream = File.Create(importFile))
				new OptionStorage().Export(new ExportedOptions(), stream);

			bool splashSeen = false, frameSeen = false;
			using (var process = MT9000Process.Start(string.Empty))
			{
				try
				{
					for (var wait = Stopwatch.StartNew(); !frameSeen && wait.Elapsed < TimeSpan.FromSeconds(90) && !process.HasExited; Thread.Sleep(100))
					{
						var names = WindowNames();
						splashSeen |= names.Contains("\"MasterTool\"");
						frameSeen = splashSeen && names.Contains("\"MT9000\"");
					}
					Assert.False(process.HasExited, process.HasExited ? process.StandardError.ReadToEnd() : null);
				}
				finally
				{
					if (!process.HasExited)
						process.Kill();
				}
			}

			Assert.True(splashSeen);
			Assert.True(frameSeen);
			Assert.False(File.Exists(importFile));
		}

		// The window start with a project (--file): the frame opens the devices navigator, which shows the project; a double-click on a CFC
		// POU opens its editor, which fills its tab, captioned with the POU's name. With a page-oriented CFC opened after it and its tab brought
		// back to the front, the toolbox tab lists its items by their names; the main menu names each category, the add-device command's
		// being "Device"; the reopened project keeps its active application, which the build command builds.
		// "Add Device", not offered on a POU, from the context menu of the controller, right-clicked, opens the device catalogue, which lists
		// the devices by name and whose "Add" adds nothing with none picked and puts the chosen controller below it with its PLC logic and
		// application, as the add-device command does; with nothing selected it puts it at the project's top. The script (--runscript)
		// looks once the window runs, writes a fault rather than raising it (the program restarts itself on one), then closes it.
		[Fact]
		public void WindowStartShowsTheProjectInTheDevicesNavigatorWhoseDoubleClickOpensAnEditorFillingItsTab_TheToolboxFollowsTheTabInFront_AddDeviceFromTheContextMenu()
		{
			string stFolder = Path.Combine(Path.GetTempPath(), "t081-navigator");
			Directory.CreateDirectory(stFolder);
			string stDevice = Path.Combine(stFolder, "T081.devdesc.xml"), stProject = Path.Combine(stFolder, "Nav.project"), stMake = Path.Combine(stFolder, "make.py"),
				stLook = Path.Combine(stFolder, "look.py"), stResult = Path.Combine(stFolder, "result.txt");
			File.WriteAllText(stDevice, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>T081</Id><Version>1.0</Version>" +
				"</DeviceIdentification><DeviceInfo><Name>T081</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			File.WriteAllText(stMake,
				"device_repository.import_device(r'" + stDevice + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + stProject + "', True)\n" +
				"p.add('PLC', DeviceID(4096, 'T081', '1.0'))\n" +
				"p.active_application.create_pou('Flow', PouType.Program, ImplementationLanguages.cfc)\n" +
				"p.active_application.create_pou('Pages', PouType.Program, ImplementationLanguages.page_oriented_cfc)\n" +
				"p.save()\n");
			File.WriteAllText(stLook,
				"device_repository.import_device(r'" + stDevice + "', device_repository.sources[0])\n" +
				"import clr\nclr.AddReference('System.Windows.Forms')\nclr.AddReference('System.Drawing')\nclr.AddReference('Product')\n" +
				"from System.Windows.Forms import Timer, TreeView, TreeNodeMouseClickEventArgs, MouseButtons, TabControl, Application, ListBox, Button\nfrom System.Drawing import Point\nfrom System.Reflection import BindingFlags\n" +
				"from PELTELOR.ElreVia.Core.Components import ComponentManager\nfrom PELTELOR.ElreVia.Core import IEngine\nfrom PELTELOR.ElreVia.Core.LanguageModel import ILanguageModelManager\n" +
				"frame = ComponentManager.Singleton.GetSystemInstance[IEngine]().Frame\n" +
				"timer = Timer()\n" +
				"def nodes(c): return [m for n in c for m in [n] + nodes(n.Nodes)]\n" +
				"def click(tree, name, button, clicks): clr.GetClrType(TreeView).GetMethod('OnNodeMouse' + ('DoubleClick' if clicks == 2 else 'Click'), BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, (TreeNodeMouseClickEventArgs([n for n in nodes(tree.Nodes) if n.Text == name][0], button, clicks, 0, 0),))\n" +
				"def tick(s, e):\n" +
				"    timer.Stop()\n" +
				"    out = open(r'" + stResult + "', 'w')\n" +
				"    try:\n" +
				"        tree = frame.GetViews()[0].Control\n" +
				"        out.write(frame.GetViews()[0].GetType().Name + '\\n' + ', '.join(n.Text for n in nodes(tree.Nodes)) + '\\n')\n" +
				"        for name in ['Flow', 'Pages']:\n" +
				"            click(tree, name, MouseButtons.Left, 2)\n" +
				"        editor = frame.GetEditorViews()[0]\n" +
				"        out.write(editor.Caption + '\\n' + str(editor.ImplementationEditor.GetEdControl().Size == editor.Control.Parent.ClientSize) + '\\n')\n" +
				"        tabs = [c for c in frame.Form.Controls if isinstance(c, TabControl)][0]\n" +
				"        tabs.SelectedTab = editor.Control.Parent\n" +
				"        tabs.SelectedTab = [t for t in tabs.TabPages if t.Text == 'Toolbox'][0]\n" +
				"        toolbox = tabs.SelectedTab.Controls[0]\n" +
				"        out.write(', '.join(t.Text for t in tabs.TabPages) + '\\n' + str([toolbox.GetItemText(i) for i in toolbox.Items] == [i.Name for i in editor.ImplementationEditor.ToolBoxItems]) + '\\n')\n" +
				"        out.write(', '.join(i.Text for i in frame.Form.MainMenuStrip.Items if '{' in i.Text or 'Add Device' in [d.Text for d in i.DropDownItems]) + '\\n')\n" +
				"        system.commands['build'].execute()\n" +
				"        out.write(str(ComponentManager.Singleton.GetSystemInstance[ILanguageModelManager]().GetCompileContext(projects.primary.active_application.guid) is not None) + '\\n')\n" +
				"        click(tree, 'Flow', MouseButtons.Right, 1)\n" +
				"        tree.ContextMenuStrip.Show(tree, Point.Empty)\n" +
				"        out.write(str('Add Device' in [i.Text for i in tree.ContextMenuStrip.Items]) + '\\n')\n" +
				"        for name in ['PLC', None]:\n" +
				"            if name: click(tree, name, MouseButtons.Right, 1)\n" +
				"            else: ComponentManager.Singleton.GetSystemInstance[IEngine]().Projects.PrimaryProject.SelectSVNodes(None, False)\n" +
				"            tree.ContextMenuStrip.Show(tree, Point.Empty)\n" +
				"            [i for i in tree.ContextMenuStrip.Items if i.Text == 'Add Device'][0].PerformClick()\n" +
				"            dialog = [f for f in Application.OpenForms if f.Text == 'Add Device'][0]\n" +
				"            devices, add = [c for c in dialog.Controls if isinstance(c, ListBox)][0], [c for c in dialog.Controls if isinstance(c, Button)][0]\n" +
				"            add.PerformClick()\n" +
				"            devices.SelectedItem = [d for d in devices.Items if devices.GetItemText(d) == 'T081'][0]\n" +
				"            add.PerformClick()\n" +
				"            dialog.Close()\n" +
				"        out.write(', '.join(n.Text for n in nodes(tree.Nodes)))\n" +
				"    except Exception as ex:\n" +
				"        out.write(str(ex))\n" +
				"    finally:\n" +
				"        out.close()\n" +
				"        frame.Form.Close()\n" +
				"timer.Tick += tick\n" +
				"timer.Start()\n");
			File.Delete(stResult);

			var make = MT9000Process.Run("--noui --runscript \"" + stMake + "\"");
			var look = MT9000Process.Run("--file \"" + stProject + "\" --runscript \"" + stLook + "\"");
			string[] result = File.Exists(stResult) ? File.ReadAllLines(stResult) : new string[0];
			Directory.Delete(stFolder, true);

			Assert.True(make.exitCode == 0, make.error);
			Assert.Equal(new[] { "HostNavigatorControl", "PLC, Plc Logic, Application, Library Manager, Flow, Pages", "Flow", "True", "Devices, Flow, Toolbox, Pages", "True", "Device", "True",
				"False", "PLC, Plc Logic, Application, Library Manager, Flow, Pages, T081, Plc Logic, Application, Library Manager, T081, Plc Logic, Application, Library Manager" }, result);
		}

		// From the program's start with its window: a build while the frame shows a CFC program's editor checks the configuration
		// without failing (the editor's message indications read the type guid of each message category that the checks clear).
		[Fact]
		public void WindowStartBuildsWithACfcEditorOpenAndTheConfigurationChecksPass()
		{
			string stFolder = Path.Combine(Path.GetTempPath(), "t081-build");
			Directory.CreateDirectory(stFolder);
			string stDevice = Path.Combine(stFolder, "T081.devdesc.xml"), stScript = Path.Combine(stFolder, "build.py"), stResult = Path.Combine(stFolder, "result.txt");
			File.WriteAllText(stDevice, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>T081</Id><Version>1.0</Version>" +
				"</DeviceIdentification><DeviceInfo><Name>T081</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			File.WriteAllText(stScript,
				"import clr\nclr.AddReference('System.Windows.Forms')\nclr.AddReference('Product')\nfrom System import Guid\nfrom System.Windows.Forms import Timer\n" +
				"from PELTELOR.ElreVia.Core.Components import ComponentManager\nfrom PELTELOR.ElreVia.Core import IEngine\nfrom PELTELOR.ElreVia.Core.Objects import IObjectManager\n" +
				"device_repository.import_device(r'" + stDevice + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Build.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, 'T081', '1.0'))\n" +
				"p.active_application.create_pou('Flow', PouType.Program, ImplementationLanguages.cfc)\n" +
				"frame = ComponentManager.Singleton.GetSystemInstance[IEngine]().Frame\n" +
				"timer = Timer()\n" +
				"def tick(s, e):\n" +
				"    timer.Stop()\n" +
				"    try:\n" +
				"        frame.OpenEditorView(ComponentManager.Singleton.GetSystemInstance[IObjectManager]().GetMetaObjectStub(p.handle, p.find('Flow', True)[0].guid), Guid.Empty, None)\n" +
				"        system.commands['build'].execute()\n" +
				"        open(r'" + stResult + "', 'w').close()\n" +
				"    finally:\n" +
				"        frame.Form.Close()\n" +
				"timer.Tick += tick\n" +
				"timer.Start()\n");
			File.Delete(stResult);

			var run = MT9000Process.Run("--runscript \"" + stScript + "\"");
			bool bBuilt = File.Exists(stResult);
			Directory.Delete(stFolder, true);

			Assert.True(run.exitCode == 0 && bBuilt, run.error);
			Assert.DoesNotContain("Error validating config", run.output + run.error);
		}
	}
}
