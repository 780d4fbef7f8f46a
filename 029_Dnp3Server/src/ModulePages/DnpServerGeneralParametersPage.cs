/*
 * Editor page that hosts DnpServerGeneralParametersControl, the one page DnpServerDeviceEditor
 * adds. It forwards Reload, Save, Select and CanSelect to the control. The remaining editor page
 * members get fixed values or empty bodies. Disposing the page disposes the control it created.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dnp3.Server.ModulePages
{
    [TypeGuid("{9444a2dd-030e-40d5-bf50-683f04f78490}")]
    public class DnpServerGeneralParametersPage : ICodeBaseEditorPage
    {
        private DnpServerGeneralParametersControl _control;

        public DnpServerGeneralParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new DnpServerGeneralParametersControl(deviceEditorFrame);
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
            // Localized page title, unlike the fixed PageIdentifier below.
            get { return Strings.DnpServerGeneral_GeneralParameters; }
        }

        public string PageIdentifier
        {
            // Fixed key identifying the page, independent of the display language.
            get { return "DnpServerDeviceGeneralParameters"; }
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
        /// Marking is not supported; Mark and UnmarkAll accept their arguments and do nothing.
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

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // Reports no selection whatever was last passed to Select.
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
        /// Releases the control only on an explicit Dispose, then clears the field so repeated
        /// calls skip the release.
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
