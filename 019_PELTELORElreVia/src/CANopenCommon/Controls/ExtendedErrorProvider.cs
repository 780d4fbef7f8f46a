using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PELTELOR.ElreVia.CANopenCommon.Controls
{
    /// <summary>
    /// Encapsulates an Error Provider with the possibility to unset the error status and to show warnings besides errors.
    /// An associated control can be defined which is disabled as long as there is an error.
    /// Supports multiple controls with errors reported via SetError().
    /// </summary>
    public class ExtendedErrorProvider : ErrorProvider
    {
        /// <summary>
        /// Holds the controls that currently have an error; the associated control is enabled only
        /// when none of them are visible.
        /// </summary>
        private List<Control> _aErrorControls = new List<Control>();
        private Dictionary<Control, string> _htWarnings = new Dictionary<Control, string>();
        private ErrorProvider _WarningProvider = new ErrorProvider();

        public ExtendedErrorProvider()
        { }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Icon WarningIcon
        {
            set { _WarningProvider.Icon = value; }
            get { return _WarningProvider.Icon; }
        }

        /// <summary>
        /// Control that is disabled as long as an error is reported.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Control AssociatedControl { get; set; }

        /// <summary>
        /// Sets the control that is disabled as long as an error is reported.
        /// </summary>
        public void SetAssociatedControl(Control Ctrl)
        {
            if (Ctrl != null)
                AssociatedControl = Ctrl;
        }

        /// <summary>
        /// assigns an control w/ an error Text to the array. An empty text resets the error.
        /// </summary>
        public new void SetError(Control control, string value)
        {
            if (control == null)
                return;

            if(String.IsNullOrEmpty(value))
                ResetError(control);

            else
            {
                if (!_aErrorControls.Contains(control))
                    _aErrorControls.Add(control);

                // A warning shown on this control is remembered before the error replaces it, so
                // it can be shown again when the error is cleared.
                string strWarning = _WarningProvider.GetError(control);

                if (strWarning != "")
                {
                    if (_htWarnings.ContainsKey(control))
                        _htWarnings[control] = strWarning;
                    else
                        _htWarnings.Add(control, strWarning);
                }

                base.SetError(control, value);
            }

            // Re-evaluated on every call, including resets, so the associated control follows the
            // set of errors.
            if (AssociatedControl != null)
                AssociatedControl.Enabled = !HasError();
        }

        /// <summary>
        /// removes the error of the control and restores a stored warning
        /// </summary>
        private void ResetError(Control control)
        {
            if (_aErrorControls.Contains(control))
                _aErrorControls.Remove(control);

            // When the control has a stored warning, the warning is shown again; the error icon
            // is cleared either way.
            if (_htWarnings.ContainsKey(control))
                _WarningProvider.SetError(control, _htWarnings[control]);
            base.SetError(control, "");
        }

        /// <summary>
        /// assigns an control w/ a warning Text. An empty text removes the warning.
        /// </summary>
        public void SetWarning(Control control, string value)
        {
            if (control == null)
                return;

            if (string.IsNullOrEmpty(value))
            {
                // remove warning from hash
                if (_htWarnings.ContainsKey(control))
                {
                    _htWarnings.Remove(control);

                    _WarningProvider.SetError(control, "");
                }
            }
            else
            {
                if (_htWarnings.ContainsKey(control))
                    _htWarnings[control] = value;
                else
                    _htWarnings.Add(control, value);

                // if control is already disabled (control error) then do not show warning
                if (!_aErrorControls.Contains(control))
                    _WarningProvider.SetError(control, value);
            }
        }

        public bool HasError(Control ctrl)
        {
            // Hidden controls never count as having an error.
            return _aErrorControls != null && ctrl.Visible && _aErrorControls.Contains(ctrl);
        }

        public bool HasError()
        {
            bool hasError = false;

            if(_aErrorControls != null)
            {
                foreach (Control ctrl in _aErrorControls)
                {
                    // Errors on hidden controls, for example on an inactive page, do not block.
                    if (ctrl.Visible)
                    {
                        hasError = true;
                        break;
                    }
                }
            }

            return hasError;
        }

        public bool HasWarning()
        {
            bool hasWarning = false;

            if (_htWarnings != null)
            {
                foreach (Control ctrl in _htWarnings.Keys)
                {
                    if (ctrl.Visible)
                    {
                        hasWarning = true;
                        break;
                    }
                }
            }

            return hasWarning;
        }

        public void Clear()
        {
            if (_aErrorControls != null)
                _aErrorControls.Clear();
            
            if (_htWarnings != null)
                _htWarnings.Clear();

            // Both providers are cleared together so that no orphan icons are left behind.
            _WarningProvider.Clear();
            base.Clear();
        }
    }
}
