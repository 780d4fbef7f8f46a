/*
 * A NumericUpDown variant that keeps its own value, minimum and maximum as decimals within the
 * unsigned 32-bit range. It shows the value as plain decimal text, or, when Hexadecimal is set, as
 * uppercase hex prefixed with "16#". Typed text is parsed back by ParseValue whenever Value is
 * read and whenever ValidateEditText runs, which happens on Enter, on the spin buttons and on
 * leaving the control. Writes through Value, Minimum or Maximum clamp the stored value, rewrite
 * the edit box through UpdateEditText and raise ValueChanged.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls
{
    public class NumericalHexControl : NumericUpDown
    {
        /// <summary>
        /// The stored value, kept apart from the base class value; every display string is built
        /// from this field.
        /// </summary>
        private decimal _uiValue = 0;
        private decimal _uiMinimum = 0;
        private decimal _uiMaximum = UInt32.MaxValue;

        /// <summary>
        /// ResetValue and ShouldSerializeValue follow the Windows Forms designer convention: Value
        /// is persisted only when it is nonzero. Reset writes the field directly, so it neither
        /// refreshes the text nor raises ValueChanged.
        /// </summary>
        public void ResetValue()
        {
            this._uiValue = 0;
        }

        public bool ShouldSerializeValue()
        {
            return this._uiValue != 0;
        }

        public decimal Value
        {
            get
            {
                // The edit box is parsed again before each read, so text typed but not yet
                // committed is returned; text that cannot be parsed leaves the last stored value.
                ParseValue(base.Text);
                return this._uiValue;
            }
            set
            {
                // The equality test is made before clamping. With Minimum 0 and a stored 0,
                // assigning -1 passes the test, clamps back to 0, and still rewrites the text and
                // raises ValueChanged.
                if (this._uiValue != value)
                {
                    decimal valueTemp = value;
                    // Example: with Maximum 255, assigning 300 stores 255, shown as "255" or
                    // "16#FF".
                    if (valueTemp > _uiMaximum)
                    {
                        valueTemp = _uiMaximum;
                    }
                    if (valueTemp < _uiMinimum)
                    {
                        valueTemp = _uiMinimum;
                    }
                    this._uiValue = valueTemp;
                    UpdateEditText();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Any "16#" in the text switches to hex parsing after every occurrence is removed, so
        /// "16#1F" becomes "1F" and yields 31. Otherwise the text is read as a number in the
        /// current culture. A parsed value is clamped to the bounds. On a failed parse (empty,
        /// negative, non-numeric or above UInt32.MaxValue) the stored value stays unchanged.
        /// </summary>
        private void ParseValue(String stValue)
        {
            NumberStyles numberStyle = NumberStyles.Number;
            if (stValue.Contains("16#"))
            {
                stValue = stValue.Replace("16#", "");
                numberStyle = NumberStyles.HexNumber;
            }
            uint uiValue;
            if (UInt32.TryParse(stValue, numberStyle, null, out uiValue))
            {
                if (uiValue > _uiMaximum)
                {
                    uiValue = (UInt32)_uiMaximum;
                }
                if (uiValue < _uiMinimum)
                {
                    uiValue = (UInt32)_uiMinimum;
                }
                this._uiValue = uiValue;
            }
        }

        public void ResetMinimum()
        {
            this._uiMinimum = 0;
        }

        public bool ShouldSerializeMinimum()
        {
            return this._uiMinimum != 0;
        }

        public decimal Minimum
        {
            get
            {
                return this._uiMinimum;
            }

            set
            {
                // Raising the minimum above the stored value pulls the value up and raises
                // ValueChanged before the text is refreshed; lowering it leaves the value as is.
                if (this._uiMinimum != value)
                {
                    this._uiMinimum = value;

                    if (this._uiValue < this._uiMinimum)
                    {
                        this._uiValue = this._uiMinimum;
                        OnValueChanged(EventArgs.Empty);
                    }

                    UpdateEditText();
                }
            }
        }
        public void ResetMaximum()
        {
            this._uiMaximum = UInt32.MaxValue;
        }

        public bool ShouldSerializeMaximum()
        {
            return this._uiMaximum != UInt32.MaxValue;
        }

        public decimal Maximum
        {
            get
            {
                return this._uiMaximum;
            }

            set
            {
                // Lowering the maximum below the stored value pulls it down; for example, a value
                // of 500 with a new maximum of 255 gives 255 and a ValueChanged event.
                if (this._uiMaximum != value)
                {
                    this._uiMaximum = value;

                    if (this._uiValue > this._uiMaximum)
                    {
                        this._uiValue = this._uiMaximum;
                        OnValueChanged(EventArgs.Empty);
                    }

                    UpdateEditText();
                }
            }
        }

        public decimal Increment { get; set; } = 1;

        public void ResetIncrement()
        {
            this.Increment = 1;
        }

        public bool ShouldSerializeIncrement()
        {
            return this.Increment != 1;
        }

        /// <summary>
        /// The typed text is committed first, so the step starts from what the user sees; the Value
        /// setter then clamps the result at Minimum.
        /// </summary>
        public override void DownButton()
        {
            ValidateEditText();
            Value -= this.Increment;
            base.DownButton();
        }

        /// <summary>
        /// The same as DownButton, but the result is clamped at Maximum, so 16#FFFFFFFF stays
        /// there.
        /// </summary>
        public override void UpButton()
        {
            ValidateEditText();
            Value += this.Increment;
            base.UpButton();
        }

        /// <summary>
        /// The displayed text of this NumericUpDown
        /// </summary>
        /// 
        public override string Text
        {
            // Built from the stored value, not from the edit box, so uncommitted typing is not
            // reflected. The setter discards assignments, and the box is written only by
            // UpdateEditText through base.Text.
            get
            {
                if (Hexadecimal)
                {
                    // The decimal is narrowed to uint, which drops any fraction, then widened to
                    // Int64, so base-16 conversion gives unsigned digits; 255 gives "16#FF".
                    return "16#" + Convert.ToString((Int64)((uint)_uiValue), 16/*hex*/).ToUpperInvariant();
                }
                else
                {
                    return this._uiValue.ToString();
                }
            }
            set
            {
            }
        }

        protected override void UpdateEditText()
        {
            if (Hexadecimal)
            {
                base.Text = "16#" + Convert.ToString((Int64)((uint)_uiValue), 16/*hex*/).ToUpperInvariant();
            }
            else
            {
                base.Text = this._uiValue.ToString();
            }

            base.UpdateEditText();
        }

        /// <summary>
        /// Commits the box text into the stored value and raises ValueChanged only when the parsed
        /// value differs; pressing Enter on unchanged text raises nothing.
        /// </summary>
        protected override void ValidateEditText()
        {
            decimal last = this._uiValue;
            ParseValue(base.Text);
            if (last != _uiValue)
            {
                OnValueChanged(EventArgs.Empty);
            }
        }

        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            TextBox textBox = source as TextBox;

            // accept the '#' character only if it does not exist yet
            if (e.KeyChar == '#' && !textBox.Text.Contains("#"))
            {
                // Returning before the base handler leaves the key unhandled, so the '#' reaches
                // the text. A second '#' goes to the base handler like any other key.
                return;
            }

            // Validate the text when enter was pressed
            if (e.KeyChar == (char)Keys.Enter)
            {
                ValidateEditText();
            }

            if (e.KeyChar == (char)Keys.Escape)
            {
                // Escape discards typed text by rewriting the box from the stored value.
                UpdateEditText();
            }

            base.OnTextBoxKeyPress(source, e);
        }

        protected override void OnLeave(EventArgs e)
        {
            // Leave and LostFocus both commit typed text: Leave does so after the base handler,
            // LostFocus before it.
            base.OnLeave(e);
            ValidateEditText();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            ValidateEditText();
            base.OnLostFocus(e);
        }
    }
}
