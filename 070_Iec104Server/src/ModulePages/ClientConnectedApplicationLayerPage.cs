/*
 * Wraps a ClientConnectedApplicationLayerControl, built from the editor frame in the constructor,
 * as a device editor page: Reload, Save, Select and CanSelect pass straight to the control.
 * Standard commands are never offered, marking is ignored, and the page reports no selection of
 * its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CodeBaseUI.DeviceEditor;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;

namespace Iec104.Server.ModulePages
{
    /// <summary>
    /// The application layer page of a connected client's editor, beside the data link layer page.
    /// </summary>
    public class ClientConnectedApplicationLayerPage : ICodeBaseEditorPage
    {
        #region Fields (1)

        /// <summary>
        /// Owned by the page: created in the constructor, and disposed and set to null only by
        /// Dispose(true).
        /// </summary>
        private ClientConnectedApplicationLayerControl _control;

        #endregion Fields

        #region Constructors (1)

        public ClientConnectedApplicationLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new ClientConnectedApplicationLayerControl(deviceEditorFrame);
        }
        #endregion Constructors

        #region Properties (4)

        public System.Windows.Forms.Control Control
        {
            get { return _control; }
        }

        public System.Drawing.Icon Icon
        {
            // The page has no icon, so null is returned on each read.
            get { return null; }
        }

        public string PageName
        {
            get { return Strings.ClientConnectedApplicationLayer_PageName; }
        }

        public string PageIdentifier
        {
            // A fixed literal, so it does not change with the localized PageName.
            get { return "ClientConnectedApplicationLayer"; }
        }

        #endregion Properties

        #region Methods (10)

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
            // Every command guid is refused, and ExecuteStandardCommand below does nothing either.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region IEditorPage implements

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
            _control.SelectPosition(nPosition, nLength);
        }
        public void UnmarkAll(object tag)
        {
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // A position of -1 with zero length and offset reports that the page holds no current
            // selection.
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
            Dispose(true);
            // Dispose(true) has already released the control, so the finalizer call is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only
        /// unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The first call disposes the control and clears the field; later calls find null and
            // do nothing, so calling Dispose more than once is harmless.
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
