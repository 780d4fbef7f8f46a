/*
 * Wraps ClientConnectedMappingControl as a device editor page and also implements the
 * online-appearance interface. Reload, Save, selection and standard commands go to the control,
 * and the online state set through IsOnline reaches the control's online manager. Marking is a
 * no-op, GetSelection returns fixed values, and disposing the page disposes the control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using CodeBaseUI.DeviceEditor;
using CodeBaseUI.Pages;
using CodeBaseUI.Registration;
using PELTELOR.ElreVia.Core.Applications;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Server.ModulePages
{
    [TypeGuid("{B36A00CC-22B0-4C46-A0AC-E71D02BDF720}")]
    public class ClientConnectedMappingPage : ICodeBaseEditorPage, IEditorPageAppearance3
    {
        #region Fields (1)

        /// <summary>
        /// Null after Dispose; every forwarding member then throws.
        /// </summary>
        private ClientConnectedMappingControl _control;

        #endregion Fields

        #region Constructors (1)

        public ClientConnectedMappingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new ClientConnectedMappingControl(deviceEditorFrame);
        }

        #endregion Constructors

        #region Properties (4)

        public System.Windows.Forms.Control Control
        {
            get { return _control; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.ClientConnectedMapping_PageName; }
        }

        public string PageIdentifier
        {
            // Fixed identifier, separate from the localized PageName.
            get { return "ClientConnectedMapping"; }
        }

        #endregion Properties

        #region Methods (20)

        public IList<Control> OnlineModeExcludeList
        {
            // Forwarded unchanged from the control.
            get { return _control.OnlineModeExcludeList; }
        }

        public bool IsOnline
        {
            // Write-only; the page keeps no online flag of its own, so each assignment goes
            // straight to the control.
            set { _control.UpdateOnlineMode(value); }
        }

        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            // Kept only to satisfy the interface; it is marked obsolete and always returns false.
            get { return false; }
        }

        #region IDeviceEditorViewProvider Members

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
            // Unlike the data-link page, command handling is left to the mapping grid.
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
        }

        #endregion

        #region IEditorPage implements

        /// <summary>
        /// Marks are not supported; this method and UnmarkAll do nothing.
        /// </summary>
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
            // Position and length both reach the grid, which uses them to select a row.
            _control.SelectPosition(nPosition, nLength);
        }

        public void UnmarkAll(object tag)
        {
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Fixed values; the grid's actual selection is never reported.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        #endregion IEditorPage implements

        #region Dispose Pattern
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Standard dispose pattern: subclasses override Dispose(bool) rather than this method.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only
        /// unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing because the field has already been cleared.
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }

        #endregion Dispose Pattern
        #endregion Methods
    }
}
