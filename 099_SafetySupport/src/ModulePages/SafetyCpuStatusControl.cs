using System;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace SafetySupport.ModulePages
{
	public partial class SafetyCpuStatusControl : UserControl
	{
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
		public SafetyCpuStatusControl(IDeviceEditorFrame deviceEditorFrame)
		{
			// This must run first, because the text boxes assigned below are created here and are
			// null before it.
			InitializeComponent();

			// The values are read only once, when the control is built. Reload does nothing, so a
			// later import is not shown until the page is created again.
			var safetyFile = ObjectsImportedManager.Instance.SafetyProjectFile;
			// With no imported safety file, all four boxes keep their designer state and the
			// device object is never read.
			if (safetyFile != null)
			{
				filePathText.Text = safetyFile.FullName;
				// The UTC time is shown as it is, not converted to local time, and is formatted
				// with the UI culture of the thread that builds the control.
				savedAtText.Text = safetyFile.LastWriteTimeUtc.ToString(Thread.CurrentThread.CurrentUICulture);

				// Only connectors whose ModuleType is exactly 65 are searched for the lengths.
				Func<IConnector, bool> safetyConnectorFilter = c => c.ModuleType == 65;
				// The cast throws if the frame's device object does not implement IObject.
				var deviceObject = new CodeBase.Objects.DeviceEditor(((IObject)deviceEditorFrame.GetDeviceObject(false)).MetaObject);
				// A null result is shown as an empty box rather than an error.
				usedInputText.Text = deviceObject[safetyConnectorFilter, 1342177313L, "length", true] ?? string.Empty;
				usedOutputText.Text = deviceObject[safetyConnectorFilter, 1342177314L, "length", true] ?? string.Empty;
			}
		}

		/// <summary>
		/// The control holds no editable state, so reloading and saving are deliberate no-ops.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
		public void Reload()
		{
			// The data is read only, we have nothing to reload.
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method cannot be static.")]
		public void Save()
		{
			// The data is read only, we have nothing to save.
		}

		/// <summary>
		/// We do not want to select any positions for safety device editor.
		/// Therefore this method returns always false.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="position">Cursor position.</param>
		/// <param name="length">Selection length.</param>
		/// <returns>False, always.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:AvoidUncalledPrivateCode", Justification = "This method is from interface. Must be implemented.")]
		public bool CanSelectPosition(long position, int length)
		{
			return false;
		}

		/// <summary>
		/// We do not want to select any positions for safety device editor.
		/// Therefore we are not doing any actions here.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="position">Cursor position.</param>
		/// <param name="length">Selection length.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "The parameter is being used to represent a method signature.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:AvoidUncalledPrivateCode", Justification = "This method is from interface. Must be implemented.")]
		public void SelectPosition(long position, int length)
		{
			// No action.
		}

		/// <summary>
		/// We do not want to support any standard command for safety device editor.
		/// Therefore this method returns always false.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="commandGuid">Command identifier.</param>
		/// <returns>False, always.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "This method is from interface.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:AvoidUncalledPrivateCode", Justification = "This method is from interface. Must be implemented.")]
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		/// <summary>
		/// We do not want to support any standard command for safety device editor.
		/// Therefore we are not doing any actions here.
		/// The parameters are there to describe, that we do not want to use them.
		/// </summary>
		/// <param name="commandGuid">Command identifier.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", Justification = "This method is from interface.")]
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:AvoidUncalledPrivateCode", Justification = "This method is from interface. Must be implemented.")]
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// No action.
		}
	}
}
