// Stands in for the host framework's frame window: a plain main window that holds the views opened in it.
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
		}

		public Form Form { get; }

		public IFrameConfiguration Configuration { get; } = new HostFrameConfiguration();

		public IMessageService MessageService
		{
			get { return ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService; }
		}

		public IView ActiveView { get; set; }

		public IEditorView EditorViewInFront
		{
			get { return _views.OfType<IEditorView>().LastOrDefault(); }
		}

		/// <summary>
		/// The guid names a view factory, whose view is opened, or the view itself.
		/// </summary>
		public IView OpenView(Guid viewFactoryGuid, string stInstancePath)
		{
			object instance = ComponentManager.Singleton.CreateInstance(viewFactoryGuid);
			IViewFactory factory = instance as IViewFactory;
			return Add(factory != null ? factory.Create() : instance as IView);
		}

		public IEditorView OpenEditorView(IMetaObjectStub metaObjectStub, Guid editorGuid, string stArgument)
		{
			return (IEditorView)Add(ComponentManager.Singleton.CreateInstance(editorGuid) as IEditorView);
		}

		public void CloseView(IView view)
		{
			_views.Remove(view);
			if (ActiveView == view)
				ActiveView = null;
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
				ActiveView = view;
			}
			return view;
		}
	}
}
