namespace Iec104.Client.ModulePages
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.DeviceEditor;

    /// <summary>
    /// Represents a page for editing an signals list of 104 client.
    /// </summary>
    public class SectorMappingPage : CodeBaseUI.DeviceEditor.ICodeBaseEditorPage
    {
        /// <summary>
        /// A control with the signals list of 104 client.
        /// </summary>
        private SectorMappingControl _control;

        /// <summary>
        /// Initializes a new instance of the <see cref="SectorMappingPage"/> class.
        /// </summary>
        /// <param name="deviceEditorFrame">The deviceEditorFrame.</param>
        public SectorMappingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The page holds no state of its own; every member below forwards to this control,
            // which does the editing, saving and online handling.
            _control = new SectorMappingControl(deviceEditorFrame);
        }

        /// <inheritdoc/>
        public Control Control
        {
            get { return _control; }
        }

        /// <inheritdoc/>
        public Icon Icon
        {
            // No icon is shown for this page in the device editor tabs.
            get { return null; }
        }

        /// <inheritdoc/>
        public string PageName
        {
            get { return Strings.SectorMapping_PageName; }
        }

        /// <inheritdoc/>
        public string PageIdentifier
        {
            // Fixed key that identifies the page to the device editor; changing it makes it a
            // different page.
            get { return "SectorMapping"; }
        }

        /// <inheritdoc/>
        public IList<Control> OnlineModeExcludeList
        {
            get { return _control.OnlineModeExcludeList; }
        }

        /// <inheritdoc/>
        public bool IsOnline
        {
            // Switching online mode is passed on so the control can enable or disable its own
            // inputs.
            set { _control.UpdateOnlineMode(value); }
        }

        [System.Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode { get { return false; } }

        /// <inheritdoc/>
        public void Reload()
        {
            _control.Reload();
        }

        /// <inheritdoc/>
        public void Save()
        {
            _control.Save();
        }

        /// <inheritdoc/>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        /// <inheritdoc/>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
        }

        /// <inheritdoc/>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <inheritdoc/>
        public void Select(long nPosition, int nLength)
        {
            // Selection requests are forwarded; Mark and UnmarkAll do nothing because the page
            // keeps no marks.
            _control.SelectPosition(nPosition, nLength);
        }

        /// <inheritdoc/>
        public void UnmarkAll(object tag)
        {
        }

        /// <inheritdoc/>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Position -1 with zero length reports that nothing is selected on this page.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <inheritdoc/>
        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        #region IDisposable
        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            // Finalization is skipped because all cleanup has already run here.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">True to release unmanaged and managed resources; false to release unmanaged only.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Dispose can run more than once; clearing the field after the first call makes later
            // calls do nothing.
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
        #endregion

    }
}
