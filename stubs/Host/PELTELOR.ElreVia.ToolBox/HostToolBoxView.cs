// Stands in for the host framework's toolbox view: a list of the toolbox items of the editor in front (the control of its view that
// has toolbox items), filled again when a view opens and when its tab is brought to the front. The item the user selects is the one the editor inserts next, and an item
// dragged from the list is dropped onto the editor as its own type's data. Its type guid is the toolbox view factory's, by which an
// editor opens it as a view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.ToolBox
{
	[TypeGuid("{1C243B97-28C7-494b-BF6C-4B158342FA86}")]
	public class HostToolBoxView : IView, IToolBoxView
	{
		private readonly ListBox _list = new ListBox { Text = "Toolbox", FormattingEnabled = true };

		private readonly IFrame _frame = ComponentManager.Singleton.GetSystemInstance<IEngine>().Frame;

		public HostToolBoxView()
		{
			EventHandler<ViewEventArgs> opened = (sender, e) => Fill();
			_frame.ViewOpened += opened;
			_list.Disposed += (sender, e) => _frame.ViewOpened -= opened;
			_list.VisibleChanged += (sender, e) =>
			{
				if (_list.Visible)
					Fill();
			};
			_list.Format += (sender, e) => e.Value = ((IToolBoxItem)e.ListItem).Name;
			_list.MouseMove += (sender, e) =>
			{
				if (e.Button == MouseButtons.Left && _list.SelectedItem != null)
					_list.DoDragDrop(new DataObject(_list.SelectedItem), DragDropEffects.Copy);
			};
			Fill();
		}

		public Control Control => _list;

		public IToolBoxItem SelectedItem
		{
			get { return _list.SelectedItem as IToolBoxItem; }
			set { _list.SelectedItem = value; }
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		private void Fill()
		{
			IHasToolBoxItems editor = _frame.EditorViewInFront == null ? null : Controls(_frame.EditorViewInFront.Control).OfType<IHasToolBoxItems>().FirstOrDefault();
			_list.Items.Clear();
			if (editor != null)
				_list.Items.AddRange(editor.ToolBoxItems);
		}

		private static IEnumerable<Control> Controls(Control control)
		{
			if (control == null)
				yield break;
			yield return control;
			foreach (Control child in control.Controls)
				foreach (Control inner in Controls(child))
					yield return inner;
		}
	}
}
