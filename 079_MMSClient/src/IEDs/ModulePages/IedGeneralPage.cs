/*
 * Exposes IedGeneralControl as a device-editor page. The constructor builds the control from the
 * frame, and the page forwards only Reload and Save to it. Every selection, marking and
 * standard-command member either does nothing or reports nothing: CanSelect and
 * CanExecuteStandardCommand return false, and GetSelection returns position -1 with zero length.
 * Disposing releases the control and clears the reference.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CodeBaseUI.DeviceEditor;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;

namespace MMS.Client.IEDs.ModulePages
{
    public class IedGeneralPage : ICodeBaseEditorPage, IEditorPage
    {
        #region Members
        private IedGeneralControl control;
        #endregion

        #region Constructor

        public IedGeneralPage(IDeviceEditorFrame deviceEditorFrame)
        {
            this.control = new IedGeneralControl(deviceEditorFrame);
        }
        #endregion 

        #region IEditorPage members

        public Control Control
        {
            get
            {
                return this.control;
            }
        }

        public string PageName
        {
            get
            {
                // The display name comes from the localized string resources, while PageIdentifier
                // stays a fixed key.
                return Strings.GeneralPageName;
            }
        }

        public Icon Icon
        {
            get
            {
                // No icon is supplied for this page.
                return null;
            }
        }

        public string PageIdentifier
        {
            get
            {
                return "IEDGeneralParameters";
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public bool CanSelect(long position, int length)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public void GetSelection(out long lPosition, out short sOffset, out int nLength)
        {
            // A position of -1 with length 0 signals that nothing is selected.
            lPosition = -1;
            sOffset = 0;
            nLength = 0;
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void Reload()
        {
            this.control.Reload();
        }

        public void Save()
        {
            this.control.Save();
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check makes repeated Dispose calls harmless, because the first call
                // clears the field.
                if (this.control != null)
                {
                    this.control.Dispose();
                    this.control = null;
                }
            }
        }

        #endregion

    }
}
