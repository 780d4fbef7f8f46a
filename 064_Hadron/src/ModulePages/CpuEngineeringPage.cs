/*
 * Presents CpuEngineeringControl as an editor page tagged with a type GUID. It builds the control
 * from the editor frame and exposes it under a localized page name and the fixed identifier
 * CpuEngineeringConversion. Reload, save, online mode, selection and standard commands are passed
 * to the control. Mark and UnmarkAll are empty, GetSelection always returns zeros, and Dispose
 * releases the control and clears the field.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using CodeBaseUI.Eca;

namespace Hadron.ModulePages
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{1b72cac3-762e-43dc-9f1d-ff39011eecd5}")]
    public class CpuEngineeringPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// Set in the constructor and reset to null when the page is disposed.
        /// </summary>
        private CpuEngineeringControl _control;

        public CpuEngineeringPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new CpuEngineeringControl(deviceEditorFrame);
        }

        public Control Control
        {
            get { return _control; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.CpuEngineering_PageName; }
        }

        public string PageIdentifier
        {
            get { return "CpuEngineeringConversion"; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get { return _control.OnlineModeExcludeList; }
        }

        public bool IsOnline
        {
            // Write-only: the value switches the control's online mode and is not kept by the
            // page.
            set { _control.UpdateOnlineMode(value); }
        }

        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            get { return false; }
        }

        #region IEditorPage Members

        public void Reload()
        {
            _control.Reload();
        }

        public void Save()
        {
            _control.Save();
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
        }

        #endregion

        #region IEditorPage2 Members

        /// <summary>
        /// Marking is not supported; this method and UnmarkAll ignore what they are given.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
            // Select maps to SelectPosition, which the control forwards to its grid.
            _control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        #endregion

        #region IEditorPage3 Members

        /// <summary>
        /// No selection is ever reported: position, offset and length all come back as zero.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            // Whether the position can be selected is decided by the grid behind the control.
            return _control.CanSelectPosition(position, length);
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Cleanup happens in Dispose(bool), and SuppressFinalize tells the runtime that no
        /// finalizer run is required.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Because of the null check and the reset, a repeated Dispose finds _control null
                // and does nothing more.
                if (_control != null)
                {
                    _control.Dispose();
                    _control = null;
                }
            }
        }

        #endregion
    }
}
