/*
 * Adapts a CPU page control to the device editor's page interface. Control, Reload, Save, Select
 * and CanSelect go straight to the wrapped control, while marking, standard commands and selection
 * queries give fixed answers or do nothing. Derived pages supply only the control, PageName and
 * PageIdentifier. The page owns the control and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CodeBaseUI.DeviceEditor;

namespace Hadron.ModulePages
{
    /// <summary>
    /// Forwards the editor-page calls to its control.
    /// </summary>
    public abstract class CpuControlPage<TControl> : ICodeBaseEditorPage where TControl : UserControl, ICpuPageControl
    {
        private TControl _control;

        protected CpuControlPage(TControl control)
        {
            _control = control;
        }

        public Control Control
        {
            get { return _control; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public abstract string PageName { get; }

        public abstract string PageIdentifier { get; }

        public IList<Control> OnlineModeExcludeList
        {
            // Returns a new empty list on each read, so nothing is excluded; IsOnline disables the
            // whole control instead.
            get { return new List<Control>(); }
        }

        public bool IsOnline
        {
            // Going online disables the entire control, and going offline enables it again.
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
            // No selection is tracked, so position, offset and length are always reported as zero.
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
            // Clearing the field makes a second Dispose do nothing. No other member may be called
            // afterwards, because they all dereference the field.
            if (_control != null)
            {
                _control.Dispose();
                _control = null;
            }
        }
    }
}
