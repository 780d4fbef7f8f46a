// Stands in for the host framework's editor of an object with a declaration and an implementation (POU, action, method, property accessor, transition): a plain window that shows the implementation editor it is given, online when that has an online mode; it has no declaration editor.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.POUEditor
{
	public abstract class HostImplementationEditorFrame : UserControl, IEditor, IEditorView, IHasOnlineMode3
	{
		private IMetaObject _toModify;

		private OnlineState _onlineState;

		private static IObjectManager ObjectManager => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		/// <summary>
		/// The editor of the implementation part; it reads and writes the object through this frame.
		/// </summary>
		public IEditorView ImplementationEditor { get; private set; }

		public void Initialize(IEditorView implementationEditor)
		{
			ImplementationEditor = implementationEditor;
			Control control = implementationEditor?.Control;
			if (control != null)
			{
				control.Dock = DockStyle.Fill;
				Controls.Add(control);
			}
		}

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public Control Control => this;

		public IEditor Editor => this;

		public string Caption => ObjectManager.GetMetaObjectStub(ProjectHandle, ObjectGuid)?.Name;

		/// <summary>
		/// Opens the object: the implementation editor then reads it through this frame.
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			_toModify = null;
			ImplementationEditor?.Editor?.Reload();
		}

		public IMetaObject GetObjectToRead()
		{
			return _toModify ?? ObjectManager.GetObjectToRead(ProjectHandle, ObjectGuid);
		}

		public IMetaObject GetObjectToModify()
		{
			if (_toModify == null)
				_toModify = ObjectManager.GetObjectToModify(ProjectHandle, ObjectGuid);
			return _toModify;
		}

		/// <summary>
		/// The object being modified is stored back in the project when committed.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (_toModify != null && bCommit)
				ObjectManager.SetObject(_toModify, true);
			_toModify = null;
		}

		public void Reload()
		{
			_toModify = null;
			ImplementationEditor?.Editor?.Reload();
		}

		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			return uiServices.SelectOnlineState(ProjectHandle, ObjectGuid, out onlineState);
		}

		/// <summary>
		/// The state is handed on to the implementation editor when it has an online mode.
		/// </summary>
		public OnlineState OnlineState
		{
			get { return _onlineState; }
			set
			{
				_onlineState = value;
				PELTELOR.ElreVia.DeviceEditor.IHasOnlineMode implementation = ImplementationEditor as PELTELOR.ElreVia.DeviceEditor.IHasOnlineMode;
				if (implementation != null)
					implementation.OnlineState = value;
			}
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return ImplementationEditor != null && ImplementationEditor.CanExecuteStandardCommand(commandGuid);
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			ImplementationEditor?.ExecuteStandardCommand(commandGuid);
		}
	}
}
