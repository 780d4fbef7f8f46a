/*
 * A NumericUpDown that replaces the base value, limits and increment with its own fields, and can
 * show the number in hex with a "16#" prefix. ParseValue reads the edit text, in either form, as a
 * 32-bit unsigned integer clamped to _uiMinimum.._uiMaximum, and UpdateEditText writes _uiValue
 * back out in the current form. ValidateEditText ties the two together and raises ValueChanged
 * only on a real change; it runs on Enter, on focus loss, on leaving and before each spin step.
 * Every read of Value reparses the box first, so Value reflects typed text even before validation.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.Controls
{
    public class NumericalHexControl : NumericUpDown
    {
       
        #region Value

        decimal _uiValue;

        /// <summary>
        /// The Reset/ShouldSerialize pairs follow the designer naming pattern for Value, Minimum,
        /// Maximum and Increment: a property is written out only when it differs from its default.
        /// </summary>
        public void ResetValue()
        {
            _uiValue = new decimal();
        }

        public bool ShouldSerializeValue()
        {
            return (_uiValue != 0);
        }

        public decimal Value
        {
            get
            {
                ParseValue(base.Text);
                return _uiValue;
            }
            set
            {
                // Out-of-range values are pulled to the nearest limit. The text is refreshed
                // before ValueChanged fires, so handlers see the new text.
                if(_uiValue != value)
                {
                    decimal uiValue = value;
                    if(uiValue > _uiMaximum)
                        uiValue = _uiMaximum;
                    if(uiValue < _uiMinimum)
                        uiValue = _uiMinimum;
                    _uiValue = uiValue;
                    UpdateEditText();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }



        #endregion Value

        #region Private Methods


        void ParseValue(string stValue)
        {
            NumberStyles numberstyle = NumberStyles.Number;
            // A "16#" anywhere in the text switches to hex, so "16#FF" parses as 255. Without it,
            // the text is read with NumberStyles.Number in the current culture. Negative,
            // fractional or too-large text fails UInt32.TryParse and leaves _uiValue as it was.
            if(stValue.Contains("16#"))
            {
                stValue = stValue.Replace("16#", "");
                numberstyle = NumberStyles.HexNumber;
            }
            UInt32 uiValue;
            if(UInt32.TryParse(stValue, numberstyle, null, out uiValue))
            {
                // With Maximum 100, "16#FF" is stored as 100.
                if(uiValue > _uiMaximum)
                    uiValue = (UInt32)_uiMaximum;
                if(uiValue < _uiMinimum)
                    uiValue = (UInt32)_uiMinimum;
                _uiValue = uiValue;
            }
        }

        public void ResetMinimum()
        {
            _uiMinimum = new decimal();
        }

        public bool ShouldSerializeMinimum()
        {
            return (_uiMinimum != 0);
        }

        decimal _uiMinimum;
        public decimal Minimum
        {
            get
            {
                return _uiMinimum;
            }
            set
            {
                if(_uiMinimum != value)
                {
                    _uiMinimum = value;
                    // Tightening a limit drags the value inside it and reports that change. The
                    // text is rewritten even when the value stayed the same.
                    if(_uiValue < _uiMinimum)
                    {
                        _uiValue = _uiMinimum;
                        OnValueChanged(EventArgs.Empty);
                    }
                    UpdateEditText();
                }
            }
        }

        public void ResetMaximum()
        {
            _uiMaximum = UInt32.MaxValue;
        }

        public bool ShouldSerializeMaximum()
        {
            return (_uiMaximum != UInt32.MaxValue);
        }

        /// <summary>
        /// Defaults to the UInt32 range, matching the type ParseValue parses into and the uint cast
        /// used for display.
        /// </summary>
        decimal _uiMaximum = UInt32.MaxValue;
        public decimal Maximum
        {
            get
            {
                return _uiMaximum;
            }
            set
            {
                if(_uiMaximum != value)
                {
                    _uiMaximum = value;
                    if(_uiValue > _uiMaximum)
                    {
                        _uiValue = _uiMaximum;
                        OnValueChanged(EventArgs.Empty);
                    }
                    UpdateEditText();
                }
            }
        }

        public void ResetIncrement()
        {
            Increment = 1;
        }

        public bool ShouldSerializeIncrement()
        {
            return (Increment != 1);
        }

        /// <summary>
        /// Gets or sets the value to increment or decrement the NumericalHexControl
        /// </summary>
        public decimal Increment
        {
            get;
            set;
        } = 1;

        /// <summary>
        /// Handles the DownButton.Click event of the underlying UpDown control
        /// </summary>
        public override void DownButton()
        {
            ValidateEditText();
            // Steps the stored value through the clamping Value setter, then lets the base class
            // run its own step handling.
            Value -= Increment;
            base.DownButton();
        }

        /// <summary>
        /// Handles the UpButton.Click event of the underlying UpDown control
        /// </summary>
        public override void UpButton()
        {
            ValidateEditText();
            Value += Increment;
            base.UpButton();
        }

        /// <summary>
        /// Specifies the text to display
        /// </summary>
        public override string Text
        {
            get
            {
                if(Hexadecimal)
                {
                    // Reading Text always formats the stored value; the setter ignores
                    // assignments.
                    return "16#" + Convert.ToString((uint)_uiValue, 16).ToUpperInvariant();
                }
                else
                {
                    return _uiValue.ToString();
                }
            }
            set
            {
                //readonly
            }
        }

        /// <summary>
        /// Updates the text displayed in the up-down control
        /// </summary>
        protected override void UpdateEditText()
        {
            if(Hexadecimal)
            {
                base.Text = "16#" + Convert.ToString((uint)_uiValue, 16).ToUpperInvariant();
            }
            else
            {
                base.Text = _uiValue.ToString();
            }
            // The base call runs after base.Text has been set to this control's own formatting.
            base.UpdateEditText();
        }

        /// <summary>
        /// Checks the number entered to see if it is valid and if so, sets the value
        /// </summary>
        protected override void ValidateEditText()
        {
            decimal dPreviousValue = _uiValue;
            ParseValue(base.Text);
            // The edit box shows the value taken, not the typed text; refreshing it is no user edit.
            UserEdit = false;
            UpdateEditText();
            // ValueChanged is raised only when parsing changed the stored value.
            if(dPreviousValue != _uiValue)
                OnValueChanged(EventArgs.Empty);
        }

        protected override void OnTextBoxKeyPress(object
           source, KeyPressEventArgs e)
        {
            TextBox tbx = source as TextBox;
            // A '#' typed while the box holds none skips the base key handling and goes straight
            // to the text box; this is the character of the "16#" prefix that ParseValue looks
            // for.
            if(e.KeyChar == '#' && !tbx.Text.Contains("#"))
            {
                return;
            }
            // Enter commits the typed text; Escape throws it away by rewriting the box from the
            // stored value.
            if(e.KeyChar == '\r')
            {
                ValidateEditText();
            }
            if(e.KeyChar == (char)Keys.Escape)
            {
                UpdateEditText();
            }
            base.OnTextBoxKeyPress(source, e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            ValidateEditText();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            ValidateEditText();
            base.OnLostFocus(e);
        } 
        #endregion Private Methods
    }
}
