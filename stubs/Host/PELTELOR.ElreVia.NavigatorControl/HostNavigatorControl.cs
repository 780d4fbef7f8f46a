// Stands in for the host framework's devices navigator: a view that shows the primary project's objects as a tree, asking every
// navigator extension the component manager finds whether a node is shown, and letting them draw it and change its icon. Its type
// guid is the devices view's (004's DeviceNavigatorFacotoryGuid), by which it is opened as a view, as the program's frame window opens it. A double-click
// on a node opens the object's editor; the selected node is the primary project's selection, and the context menu offers the registered
// commands that are visible in a context menu and enabled for it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.NavigatorControl
{
	[TypeGuid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}")]
	public class HostNavigatorControl : IView, INavigatorControl
	{
		private readonly TreeView _tree = new TreeView { Text = "Devices", ImageList = new ImageList() };

		private readonly List<INavigatorControlExtension> _extensions;

		private readonly IProjects _projects = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects;

		private readonly IObjectManager _objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		public HostNavigatorControl()
		{
			_extensions = ComponentManager.Singleton.FindImplementations(typeof(INavigatorControlExtension))
				.Select(type => (INavigatorControlExtension)ComponentManager.Singleton.Instantiate(type)).ToList();
			PrimaryProjectSwitchedEventHandler switched = (oldProject, newProject) => Fill();
			ObjectEventHandler added = (sender, e) => FillIfShown(e.ProjectHandle);
			ObjectRemovedEventHandler removed = (sender, e) => FillIfShown(e.MetaObject.ProjectHandle);
			ObjectRenamedEventHandler renamed = (sender, e) => FillIfShown(e.ProjectHandle);
			_projects.PrimaryProjectSwitched += switched;
			_objectManager.ObjectAdded += added;
			_objectManager.ObjectRemoved += removed;
			_objectManager.ObjectRenamed += renamed;
			_tree.Disposed += (sender, e) =>
			{
				_projects.PrimaryProjectSwitched -= switched;
				_objectManager.ObjectAdded -= added;
				_objectManager.ObjectRemoved -= removed;
				_objectManager.ObjectRenamed -= renamed;
			};
			// A double-click opens the node's object in its editor, as the frame opens one.
			_tree.NodeMouseDoubleClick += (sender, e) =>
			{
				IMetaObjectStub stub = (e.Node.Tag as ISVNode)?.GetMetaObjectStub();
				if (stub != null)
					ComponentManager.Singleton.GetSystemInstance<IEngine>().Frame?.OpenEditorView(stub, Guid.Empty, null);
			};
			_tree.AfterSelect += (sender, e) => _projects.PrimaryProject?.SelectSVNodes(new[] { (ISVNode)e.Node.Tag }, false);
			_tree.NodeMouseClick += (sender, e) =>
			{
				if (e.Button == MouseButtons.Right)
					_tree.SelectedNode = e.Node;
			};
			_tree.ContextMenuStrip = new ContextMenuStrip();
			_tree.ContextMenuStrip.Opening += (sender, e) => e.Cancel = !FillContextMenu();
			Fill();
		}

		/// <summary>
		/// The commands asked at the moment the menu opens; a click runs the command as the frame's menu does.
		/// </summary>
		private bool FillContextMenu()
		{
			HostCommandManager commandManager = (HostCommandManager)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager;
			_tree.ContextMenuStrip.Items.Clear();
			foreach (ICommand command in commandManager.Commands.Where(command => command.IsVisible(true) && command.Enabled))
			{
				Guid commandGuid = TypeGuidAttribute.FromObject(command).Guid;
				_tree.ContextMenuStrip.Items.Add(command.Name, null, (sender, e) =>
				{
					try
					{
						commandManager.ExecuteStandardCommand(commandGuid, true);
					}
					catch (Exception ex)
					{
						MessageBox.Show(ex.Message);
					}
				});
			}
			return _tree.ContextMenuStrip.Items.Count > 0;
		}

		public Control Control => _tree;

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		private void FillIfShown(int nProjectHandle)
		{
			if (_projects.PrimaryProject != null && _projects.PrimaryProject.Handle == nProjectHandle)
				Fill();
		}

		/// <summary>
		/// The primary project's objects under the devices view; an object that an extension's filter refuses is left out with
		/// its children. The stand-in keeps no data of its own for a node, so the callbacks are given none.
		/// </summary>
		private void Fill()
		{
			_tree.Nodes.Clear();
			IProject project = _projects.PrimaryProject;
			if (project != null)
				AddNodes(_tree.Nodes, ((IObjectManager6)_objectManager).GetStructuredView(project.Handle, TypeGuidAttribute.FromObject(this).Guid).Children);
		}

		private void AddNodes(TreeNodeCollection nodes, ISVNode[] children)
		{
			foreach (ISVNode child in children)
			{
				IMetaObjectStub stub = child.GetMetaObjectStub();
				if (!_extensions.All(extension => extension.GetAdditionalFilterCallback(this)?.Invoke(this, stub, null) ?? true))
					continue;
				TreeNode node = nodes.Add(child.ObjectGuid.ToString(), stub.Name);
				node.Tag = child;
				Image icon = null;
				foreach (INavigatorControlExtension extension in _extensions)
				{
					extension.GetAdditionalRenderingCallback(this)?.Invoke(this, stub, null);
					(extension as INavigatorControlExtension2)?.GetAdditionalIconCallback(this)?.Invoke(this, stub, null, ref icon);
				}
				if (icon != null)
				{
					_tree.ImageList.Images.Add(child.ObjectGuid.ToString(), icon);
					node.ImageKey = node.SelectedImageKey = child.ObjectGuid.ToString();
				}
				AddNodes(node.Nodes, child.Children);
			}
		}
	}
}
