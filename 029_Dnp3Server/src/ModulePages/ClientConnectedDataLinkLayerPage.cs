using System;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    /// DNP3 Client Data Link Layer Configuration register (Dnp3ClientDataLinkLayerConfigInfo, 2A0FAD03-8D6A-481b-AC87-6ACAC749FA3A).
    /// </summary>
    [TypeGuid("{2A0FAD03-8D6A-481b-AC87-6ACAC749FA3A}")]
    public class ClientConnectedDataLinkLayerPage : ICodeBaseEditorPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame.</param>
        public ClientConnectedDataLinkLayerPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The page owns this control and releases it in Dispose(bool).
            _control = new ClientConnectedDataLinkLayerControl(deviceEditorFrame);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public Control Control
        {
            get { return this._control; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public Icon Icon
        {
            // Null means the page has no icon.
            get { return null; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public string PageName
        {
            get { return Strings.ClientConnectedDataLinkLayer_PageName; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public string PageIdentifier
        {
            // This is a fixed identifier, kept apart from the localized PageName.
            get { return "ClientConnectedDataLinkLayer"; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Reload()
        {
            _control.Reload();
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Save()
        {
            _control.Save();
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="commandGuid">Command GUID.</param>
        /// <returns>Boolean: true if you can run stardand command. false if you can't run stardand command.</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // This page offers no standard commands, which is why ExecuteStandardCommand does
            // nothing.
            return false;
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="commandGuid">Command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {

        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="nPosition">Position.</param>
        /// <param name="nLength">Length.</param>
        /// <param name="tag">Tag.</param>
        public void Mark(long nPosition, int nLength, object tag)
        {

        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="nPosition">Position.</param>
        /// <param name="nLength">Length.</param>
        public void Select(long nPosition, int nLength)
        {
            // Length is forwarded, but the control decides by position alone.
            _control.SelectPosition(nPosition, nLength);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="tag">Tag.</param>
        public void UnmarkAll(object tag)
        {

        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="lPosition">Position.</param>
        /// <param name="sOffset">Offset.</param>
        /// <param name="nLength">Length.</param>
        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Position -1 with zero offset and length reports that nothing is selected on this
            // page.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="length">Length.</param>
        /// <returns>Boolean: true if you can selec position. false if you can't select position.</returns>
        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Standard dispose pattern; once the control is released, there is nothing left for a
            // finalizer to do.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="disposing">Contains disposing property.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The null check and the reset below make repeated Dispose calls harmless, so the
            // control is disposed only once.
            if (disposing && _control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }

        /// <summary>
        /// DNP3 Client Data Link Layer Control.
        /// </summary>
        private ClientConnectedDataLinkLayerControl _control;
    }
}
