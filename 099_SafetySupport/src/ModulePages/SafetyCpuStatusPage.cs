using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;

namespace SafetySupport.ModulePages
{
	[TypeGuid("{d0a71409-d4c7-4144-8168-fb8c45935511}")]
	public class SafetyCpuStatusPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
	{
		/// <summary>
		/// The page owns this control. Dispose releases it and sets it to null, so after disposal
		/// Control returns null and the forwarding members below throw.
		/// </summary>
		private SafetyCpuStatusControl _control;

		public SafetyCpuStatusPage(IDeviceEditorFrame deviceEditorFrame)
		{
			// The control is built eagerly, so the imported file and the device connector lengths
			// are read when the page is constructed, not when it is first shown.
			_control = new SafetyCpuStatusControl(deviceEditorFrame);
		}

		public Control Control
		{
			get { return _control; }
		}

		/// <summary>
		/// We do not want to have any icon for safety device editor.
		/// Therefore this property always returns null.
		/// </summary>
		public Icon Icon
		{
			// A null icon means the page shows none.
			get { return null; }
		}

		/// <summary>
		/// Editor page name.
		/// </summary>
		public string PageName
		{
			get { return "Status"; }
		}

		/// <summary>
		/// Editor page identifier.
		/// </summary>
		public string PageIdentifier
		{
			get { return "SafetyImportStatus"; }
		}

		/// <summary>
		/// Load configuration.
		/// </summary>
		public void Reload()
		{
			_control.Reload();
		}

		/// <summary>
		/// Save configuration.
		/// </summary>
		public void Save()
		{
			_control.Save();
		}

		#region Editor methods

		/// <summary>
		/// We do not want to support any standard command for safety device editor.
		/// Therefore we are not doing any actions here.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="commandGuid">Command identifier.</param>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Always false; the control supports no standard command.
			return _control.CanExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// We do not want to support any standard command for safety device editor.
		/// Therefore we are not doing any actions here.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="commandGuid">Command identifier.</param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			_control.ExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// We do not want to select any positions for safety device editor.
		/// Therefore we are not doing any actions here.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="nPosition">Marking position.</param>
		/// <param name="nLength">Selected positions after start.</param>
		/// <param name="tag">Tag object.</param>
		public void Mark(long nPosition, int nLength, object tag)
		{
			// No action.
		}

		/// <summary>
		/// We do not want to have any selection for safety device editor.
		/// Therefore we just pass the parameters to control.
		/// </summary>
		/// <param name="nPosition">Selection start.</param>
		/// <param name="nLength">Selection length.</param>
		public void Select(long nPosition, int nLength)
		{
			// The call is forwarded only to keep one place for selection handling; the control
			// ignores it.
			_control.SelectPosition(nPosition, nLength);
		}

		/// <summary>
		/// We do not want to select any positions for safety device editor.
		/// Therefore we are not doing any actions here.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="tag">Tag object.</param>
		public void UnmarkAll(object tag)
		{
			// No action.
		}

		/// <summary>
		/// We do not want to have any selection for safety device editor.
		/// Therefore we are doing nothing.
		/// </summary>
		/// <param name="lPosition">Return cursor position.</param>
		/// <param name="sOffset">Return offset.</param>
		/// <param name="nLength">Return selection length.</param>
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			// The page never holds a selection, so it always reports position -1 with offset and
			// length 0.
			lPosition = -1;
			sOffset = 0;
			nLength = 0;
		}

		/// <summary>
		/// We do not want to select any positions for safety device editor.
		/// Therefore this method returns false and has no next action.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="position">Requested position.</param>
		/// <param name="length">Requested length.</param>
		/// <returns>False, always.</returns>
		public bool CanSelect(long position, int length)
		{
			// Always false, because the control refuses every position.
			return _control.CanSelectPosition(position, length);
		}

		#endregion

		#region IDisposable implementation

		/// <summary>
		/// Implement IDisposable.
		/// Do not make this method virtual.
		/// A derived class should not be able to override this method.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// After explicit disposal the runtime is told not to run a finalizer for this object.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose(bool executing) executes in two distinct scenarios.
		/// If disposing equals true, the method has been called directly
		/// or indirectly by a user's code. Managed and unmanaged resources
		/// can be disposed.
		/// If disposing equals false, the method has been called by the
		/// runtime from inside the finalizer and you should not reference
		/// other objects. Only unmanaged resources can be disposed.
		/// </summary>
		/// <param name="disposing">Disposing indication flag.</param>
		protected virtual void Dispose(bool disposing)
		{
			// On the finalizer path the control is not touched, since it is a managed object that
			// may already be finalized.
			if (!disposing)
				return;
			// The null-conditional call together with the reset below makes a second Dispose call
			// harmless.
			_control?.Dispose();
			_control = null;
		}

		#endregion
	}
}
