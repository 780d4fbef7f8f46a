// Stands in for the host framework's IFrame.
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IFrame
	{
		Form Form { get; }

		IMessageService MessageService { get; }

		IView OpenView(System.Guid viewFactoryGuid, string stInstancePath);

		void CloseView(IView view);

		IView[] GetViews();

		IEditorView EditorViewInFront { get; }

		System.Drawing.Icon GetIconForObject(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub, bool bLarge);

		IEditorView OpenEditorView(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObjectStub, Guid editorGuid, string stArgument);

		IView ActiveView { get; set; }

		IEditorView[] GetEditorViews(int nProjectHandle, Guid objectGuid);

		System.Drawing.Icon GetCommonIcon(string stName);

		IEditorView[] GetEditorViews();

		void DisplayContextMenu(Guid contextMenuGuid, Guid[] commandGuids, ContextMenuFilterCallback filterCallback, Control control, System.Drawing.Point point);

		event EventHandler<ViewEventArgs> ViewOpened;

		event EventHandler<ViewEventArgs> ViewClosed;

		void UpdateCaption(IView view);

		IViewFactoryManager ViewFactoryManager { get; }
	}
}
