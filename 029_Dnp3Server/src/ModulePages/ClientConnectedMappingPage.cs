using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    /// DNP3 Client Mappings (Dnp3ClientConfigInfo, 1308E9BD-0EF5-416b-AE70-A59C457CB684).
    /// </summary>
    [TypeGuid("{1308E9BD-0EF5-416b-AE70-A59C457CB684}")]
    public class ClientConnectedMappingPage : ICodeBaseEditorPage, IEditorPageAppearance3, IEditorPageAppearance2
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="deviceEditorFrame">Device editor frame.</param>
        public ClientConnectedMappingPage(IDeviceEditorFrame deviceEditorFrame)
        {
            // The page owns this control and releases it in Dispose(bool).
            _control = new ClientConnectedMappingControl(deviceEditorFrame);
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
            get { return null; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public string PageName
        {
            get { return Strings.ClientConnectedMapping_PageName; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public string PageIdentifier
        {
            get { return "ClientConnectedMapping"; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public IList<Control> OnlineModeExcludeList
        {
            // This comes straight from the control's online manager, which holds the grid handler.
            get { return _control.OnlineModeExcludeList; }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        public bool IsOnline
        {
            // Write-only; the online state is passed through the control to the grid handler.
            set { _control.UpdateOnlineMode(value); }
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            // Always false, as the obsolete message states; online state arrives through IsOnline
            // instead.
            get { return false; }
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
            // Unlike the data link page, standard commands here are forwarded to the grid.
            return _control.CanExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="commandGuid">Command GUID.</param>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            _control.ExecuteStandardCommand(commandGuid);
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
            // Both position and length reach the grid.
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
        /// DNP3 Client Mapping Control.
        /// </summary>
        private ClientConnectedMappingControl _control;
    }
}
