/*
 * Wraps a SectorApplicationLayerControl built for the device editor frame and hands the editor
 * page calls on to it. Reload, Save, Select and CanSelect go straight to the control. Standard
 * commands, marks and selection reporting are not supported. Dispose releases the control.
 */
namespace Iec104.Client.ModulePages
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.DeviceEditor;

    using CodeBaseUI.DeviceEditor;

    /// <summary>
    /// Same shape as the sector data link layer page; only the control, name and identifier differ.
    /// </summary>
    public class SectorApplicationLayerPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// Owned by the page: created in the constructor, then disposed and set to null in Dispose.
        /// </summary>
        private SectorApplicationLayerControl _control;

        public SectorApplicationLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new SectorApplicationLayerControl(deviceEditorFrame);
        }

        public Control Control
        {
            get { return this._control; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.SectorApplicationLayer_PageName; }
        }

        public string PageIdentifier
        {
            // Fixed identifier, distinct from the sector data link layer page.
            get { return "SectorApplicationLayer"; }
        }

        public void Reload()
        {
            this._control.Reload();
        }

        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// No standard command is offered, and ExecuteStandardCommand does nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        /// <summary>
        /// The position and length pass to the control unchanged, and the control decides what they
        /// select.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            this._control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// Always reports no selection (position -1, offset 0, length 0), whatever Select was last
        /// given.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return this._control.CanSelectPosition(position, length);
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is false, no managed object is touched. Because the field is set to null,
        /// a repeated Dispose skips the control.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._control != null)
                {
                    this._control.Dispose();
                    this._control = null;
                }
            }
        }

        #endregion
    }
}
