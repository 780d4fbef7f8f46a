/*
 * Editor page that hosts a ClientConnectedApplicationLayerControl built from the device editor
 * frame and passes Reload, Save, Select and CanSelect on to it. It supports no standard commands
 * or markers and reports no selection. Dispose releases the control and clears the field, so the
 * page must not be used afterwards.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dnp3.Server.ModulePages
{
    public class ClientConnectedApplicationLayerPage : ICodeBaseEditorPage
    {
        private ClientConnectedApplicationLayerControl _control;

        /// <summary>
        /// The control is created once here and lives as long as the page; Control hands out this
        /// same instance on every call.
        /// </summary>
        public ClientConnectedApplicationLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new ClientConnectedApplicationLayerControl(deviceEditorFrame);
        }

        #region IEditorPage Members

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
            get { return Strings.ClientConnectedApplicationLayer_PageName; }
        }

        /// <summary>
        /// A constant string, unlike the localized PageName, so it stays the same in every UI
        /// language.
        /// </summary>
        public string PageIdentifier
        {
            get { return "ClientConnectedApplicationLayer"; }
        }

        public void Reload()
        {
            _control.Reload();
        }

        public void Save()
        {
            _control.Save();
        }

        #endregion

        #region IEditorPage2 Members

        /// <summary>
        /// Returns false for every command, and ExecuteStandardCommand does nothing to match.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region IEditorPage3 Members

        /// <summary>
        /// The page keeps no markers, so Mark and UnmarkAll do nothing.
        /// </summary>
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

        /// <summary>
        /// No selection is tracked: position -1 with zero length reports that nothing is selected.
        /// </summary>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clearing the field makes a second Dispose call do nothing instead of disposing the
        /// control twice.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // We're not in the finalizer so we need to clean up
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }

        #endregion
    }
}
