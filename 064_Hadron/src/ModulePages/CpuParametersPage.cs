using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using CodeBaseUI.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Forwards the editor-page calls to a CpuParametersControl.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{7597503f-a12c-40f1-9af9-f14a1966916b}")]
    public class CpuParametersPage : ICodeBaseEditorPage
    {
        private CpuParametersControl _control;

        public CpuParametersPage(IDeviceEditorFrame deviceEditorFrame)
        {
            _control = new CpuParametersControl(deviceEditorFrame);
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
            get { return Strings.Cpu_GeneralParameters; }
        }

        public string PageIdentifier
        {
            get { return "CpuParameters"; }
        }

        public IList<Control> OnlineModeExcludeList
        {
            get { return new List<Control>(); }
        }

        public bool IsOnline
        {
            set { _control.Enabled = !value; }
        }

        [Obsolete("This property is not more used by IEditorPageAppearance3 and it always returns FALSE.")]
        public bool HasOnlineMode
        {
            get { return false; }
        }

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
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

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
            lPosition = 0;
            sOffset = 0;
            nLength = 0;
        }

        public bool CanSelect(long position, int length)
        {
            return _control.CanSelectPosition(position, length);
        }

        public void Dispose()
        {
            if (_control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
