using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;

using CodeBaseUI.DeviceEditor;

namespace Dnp3.Client.ModulePages
{
    /// <summary>
    /// Represents the general parameters page of the terminal device. The page shows all
    /// parameters of the terminal on one page.
    /// </summary>
    public class TerminalGeneralParametersPage : ICodeBaseEditorPage
    {
        #region Fields

        /// <summary>
        /// Owned by this page and disposed with it.
        /// </summary>
        private TerminalGeneralParametersControl _control;

        #endregion

        #region Constructors

        public TerminalGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this._control = new TerminalGeneralParametersControl(deviceEditorFrame);
        }

        #endregion

        #region Properties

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
            get { return Strings.TerminalGeneralParameters_PageName; }
        }

        public string PageIdentifier
        {
            get { return "TerminalGeneralParameters"; }
        }

        #endregion

        #region Methods

        public void Reload()
        {
            this._control.Reload();
        }

        public void Save()
        {
            this._control.Save();
        }

        /// <summary>
        /// No standard command applies to this page.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// The page keeps no markers, so Mark and UnmarkAll do nothing.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
            this._control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        /// <summary>
        /// No selection is tracked: position -1 reports that nothing is selected.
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

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this._control != null)
            {
                this._control.Dispose();
                this._control = null;
            }
        }

        #endregion
    }
}
