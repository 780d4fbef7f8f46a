// Stands in for the host framework's frame window: a plain main window that shows each view opened in it on a tab of its own, under a menu built from its menu configuration; the devices navigator opens with the program's window.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	[TypeGuid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}")]
	public class HostFrame : IFrame18
	{
		private readonly List<IView> _views = new List<IView>();

		public HostFrame()
		{
			Form = new Form
			{
				Text = Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath),
				Size = new Size(1024, 768),
				StartPosition = FormStartPosition.CenterScreen
			};
			Form.Controls.Add(_tabs);
			_tabs.SelectedIndexChanged += (sender, e) => _editorInFront = _tabs.SelectedTab?.Tag as IEditorView ?? _editorInFront;
			Form.Load += (sender, e) =>
			{
				MenuStrip menu = new MenuStrip();
				AddMenuItems(menu.Items, (Configuration.LoadMenuConfiguration(null, null) as HostMenuConfiguration)?.Root.Items ?? new List<IMenuItem>());
				Form.Controls.Add(menu);
				Form.MainMenuStrip = menu;
				// Once the frame runs as the program's window (in its message loop), the devices navigator opens beside the views already open; it
				// does not take the place of the active one. A frame shown outside the program's message loop opens none.
				Form.BeginInvoke(new Action(() =>
				{
					if (!System.Windows.Forms.Application.MessageLoop || Form.IsDisposed)
						return;
					IView active = ActiveView;
					TabPage selected = _tabs.SelectedTab;
					OpenView(TypeGuidAttribute.FromType(typeof(NavigatorControl.HostNavigatorControl)).Guid, null);
					if (active != null)
					{
						ActiveView = active;
						_tabs.SelectedTab = selected;
					}
				}));
			};
		}

		private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };

		/// <summary>
		/// A popup is a menu of its items, a command an item that executes it, a separator a line.
		/// </summary>
		private static void AddMenuItems(ToolStripItemCollection items, IEnumerable<IMenuItem> menuItems)
		{
			foreach (IMenuItem menuItem in menuItems)
			{
				IPopupMenuItem popup = menuItem as IPopupMenuItem;
				ICommandMenuItem commandItem = menuItem as ICommandMenuItem;
				if (popup != null)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(popup.LocalizedNames.Values.FirstOrDefault());
					AddMenuItems(item.DropDownItems, popup.Items);
					items.Add(item);
				}
				else if (commandItem != null)
				{
					Commands.ICommand command = ComponentManager.Singleton.TryCreateInstance(commandItem.CommandGuid) as Commands.ICommand;
					if (command == null)
						continue;
					Guid commandGuid = commandItem.CommandGuid;
					items.Add(new ToolStripMenuItem(command.Name, null, (sender, e) =>
					{
						try
						{
							((HostCommandManager)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteStandardCommand(commandGuid, false);
						}
						catch (Exception ex)
						{
							MessageBox.Show(ex.Message);
						}
					}));
				}
				else
					items.Add(new ToolStripSeparator());
			}
		}

		public Form Form { get; }

		public IFrameConfiguration Configuration { get; } = new HostFrameConfiguration();

		public IMessageService MessageService
		{
			get { return ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService; }
		}

		public IView ActiveView { get; set; }

		private IEditorView _editorInFront;

		/// <summary>
		/// The editor whose tab was selected last (a tool view's tab leaves it in front), else the last one opened.
		/// </summary>
		public IEditorView EditorViewInFront
		{
			get { return _views.Contains(_editorInFront) ? _editorInFront : _views.OfType<IEditorView>().LastOrDefault(); }
		}

		/// <summary>
		/// The guid names a view factory, whose view is opened, or the view itself. A view of that kind that is open already is given
		/// again; a view opened while an editor is in front opens beside it.
		/// </summary>
		public IView OpenView(Guid viewFactoryGuid, string stInstancePath)
		{
			object instance = ComponentManager.Singleton.CreateInstance(viewFactoryGuid);
			IViewFactory factory = instance as IViewFactory;
			IView view = factory != null ? factory.Create() : instance as IView;
			IView open = _views.FirstOrDefault(v => !(v is IEditorView) && v.GetType() == view?.GetType());
			if (open != null)
				return open;
			TabPage selected = _tabs.SelectedTab;
			IView active = ActiveView;
			Add(view);
			if (selected?.Tag is IEditorView)
			{
				ActiveView = active;
				_tabs.SelectedTab = selected;
			}
			return view;
		}

		/// <summary>
		/// An empty guid opens the device editor frame for a device, and for another object the editor of the first
		/// editor factory that accepts the object's type and embedded objects; the guid of an editor factory opens the
		/// editor it creates. The editor is set to the object.
		/// </summary>
		public IEditorView OpenEditorView(IMetaObjectStub metaObjectStub, Guid editorGuid, string stArgument)
		{
			if (editorGuid == Guid.Empty && metaObjectStub != null && typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
				editorGuid = TypeGuidAttribute.FromType(typeof(PELTELOR.ElreVia.DeviceEditor.HostDeviceEditorFrame)).Guid;
			object instance = editorGuid == Guid.Empty && metaObjectStub != null
				? ComponentManager.Singleton.FindImplementations(typeof(IModelessEditorViewFactory))
					.Select(type => (IModelessEditorViewFactory)ComponentManager.Singleton.Instantiate(type))
					.FirstOrDefault(factory => factory.AcceptsObjectType(metaObjectStub.ObjectType, metaObjectStub.EmbeddedObjectTypes))
				: ComponentManager.Singleton.CreateInstance(editorGuid);
			IEditorView view = instance is IModelessEditorViewFactory ? ((IModelessEditorViewFactory)instance).Create() : instance as IEditorView;
			if (view?.Editor != null && metaObjectStub != null)
				view.Editor.SetObject(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
			return (IEditorView)Add(view);
		}

		public void CloseView(IView view)
		{
			if (_views.Remove(view))
				ViewClosed?.Invoke(this, new ViewEventArgs(view));
			foreach (TabPage page in _tabs.TabPages.Cast<TabPage>().Where(p => p.Tag == view).ToArray())
				_tabs.TabPages.Remove(page);
			if (ActiveView == view)
				ActiveView = null;
		}

		public IViewFactoryManager ViewFactoryManager { get; } = new HostViewFactoryManager();

		/// <summary>
		/// The tab of the view takes its caption: an editor's caption (the object's name), else the text of the view's control.
		/// </summary>
		public void UpdateCaption(IView view)
		{
			foreach (TabPage page in _tabs.TabPages.Cast<TabPage>().Where(p => p.Tag == view && !string.IsNullOrEmpty(Caption(view))))
				page.Text = Caption(view);
		}

		private static string Caption(IView view)
		{
			string stCaption = (view as IEditorView)?.Caption;
			return string.IsNullOrEmpty(stCaption) ? view.Control?.Text : stCaption;
		}

		public IView[] GetViews()
		{
			return _views.ToArray();
		}

		/// <summary>
		/// The stand-in keeps no object icons: the frame's own icon is used for every object.
		/// </summary>
		public Icon GetIconForObject(IMetaObjectStub metaObjectStub, bool bLarge)
		{
			return Form.Icon;
		}

		public IEditorView[] GetEditorViews()
		{
			return _views.OfType<IEditorView>().ToArray();
		}

		public event EventHandler<ViewEventArgs> ViewOpened;

		public event EventHandler<ViewEventArgs> ViewClosed;

		/// <summary>
		/// The stand-in keeps no context menu configuration: the menu shows the given commands that the filter lets
		/// through and that the component manager can create.
		/// </summary>
		public void DisplayContextMenu(Guid contextMenuGuid, Guid[] commandGuids, ContextMenuFilterCallback filterCallback, Control control, Point point)
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			foreach (Guid commandGuid in commandGuids ?? new Guid[0])
			{
				Commands.ICommand command = ComponentManager.Singleton.TryCreateInstance(commandGuid) as Commands.ICommand;
				if (command != null && (filterCallback == null || filterCallback(commandGuid)))
					menu.Items.Add(command.Name);
			}
			if (menu.Items.Count > 0 && control != null)
				menu.Show(control, point);
		}

		public IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid)
		{
			return _views.OfType<IEditorView>().Where(v => v.Editor.ProjectHandle == nProjectHandle && v.Editor.ObjectGuid == objectGuid).ToArray();
		}

		/// <summary>
		/// The stand-in keeps no common icons: the frame's own icon is used for every name.
		/// </summary>
		public Icon GetCommonIcon(string stName)
		{
			return Form.Icon;
		}

		/// <summary>
		/// A view is opened again from its type guid, the way <see cref="OpenView"/> creates it.
		/// </summary>
		public IViewInfo GetViewInfo(IView view)
		{
			return new HostViewInfo(TypeGuidAttribute.FromObject(view).Guid, null);
		}

		private IView Add(IView view)
		{
			if (view != null)
			{
				_views.Add(view);
				_editorInFront = view as IEditorView ?? _editorInFront;
				ActiveView = view;
				ViewOpened?.Invoke(this, new ViewEventArgs(view));
				if (view.Control != null)
				{
					TabPage page = new TabPage(string.IsNullOrEmpty(Caption(view)) ? view.GetType().Name : Caption(view)) { Tag = view };
					view.Control.Dock = DockStyle.Fill;
					page.Controls.Add(view.Control);
					_tabs.TabPages.Add(page);
					_tabs.SelectedTab = page;
				}
			}
			return view;
		}
	}
}
