using System;
using System.Windows.Forms;
using System.Globalization;

namespace PELTELOR.ElreVia.CANopenCommon.Controls
{
    /// <summary>
    /// Stores its own value, minimum and maximum in the fields below and hides the base members, so
    /// the base NumericUpDown values are not used.
    /// </summary>
    public class NumericalHexControl : NumericUpDown
    {
        #region private fields + constructor
        private decimal _uiValue = 0;
        private decimal _uiMinimum = 0;
        /// <summary>
        /// Defaults to the full uint range, since the value is parsed and shown as UInt32.
        /// </summary>
        private decimal _uiMaximum = uint.MaxValue;
        #endregion

        public NumericalHexControl()
        {
        }

        #region overwritten properties and methods
        /// <summary>
        /// Gets or sets the increment used by the up and down buttons.
        /// </summary>
        public decimal Increment { get; set; } = decimal.One;

        /// <summary>
        /// Resets the value.
        /// </summary>
        public void ResetValue()
        {
            this._uiValue = 0;
        }

        /// <summary>
        /// Should Serialize the value??
        /// </summary>
        public bool ShouldSerializeValue()
        {
            return this._uiValue != 0;
        }

        /// <summary>
        /// Value property as decimal.
        /// </summary>
        public decimal Value
        {
            // Reading re-parses the edit text each time, so typed text that was never committed is
            // still returned.
            get
            {
                ParseValue();
                return _uiValue;
            }
            set
            {
                // Setting the same value raises no event and leaves the edit text as it is.
                if (_uiValue != value)
                {
                    decimal tempValue = value;

                    // Clamped to the range instead of throwing, unlike the base class.
                    if (tempValue > _uiMaximum) tempValue = _uiMaximum;
                    if (tempValue < _uiMinimum) tempValue = _uiMinimum;

                    _uiValue = tempValue;

                    UpdateEditText();
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Parses the value from the text field.
        /// </summary>
        private void ParseValue()
        {
            NumberStyles style = NumberStyles.Number;

            string txt = base.Text;

            // Text containing 16# is parsed as hex, for example 16#1F becomes 31; any other text
            // is parsed as a decimal number.
            if (txt.Contains("16#"))
            {
                txt = txt.Replace("16#", "");
                style = NumberStyles.HexNumber;
            }

            uint uiTemporary;
            // Text that does not parse leaves the previous value, and the next refresh of the text
            // puts it back.
            if (UInt32.TryParse(txt, style, null, out uiTemporary))
            {
                if (uiTemporary > _uiMaximum) uiTemporary = (uint)_uiMaximum;
                if (uiTemporary < _uiMinimum) uiTemporary = (uint)_uiMinimum;

                this._uiValue = uiTemporary;
            }
        }

        /// <summary>
        /// Resets the minimum value.
        /// </summary>
        public void ResetMinimum()
        {
            this._uiMinimum = 0;
        }

        /// <summary>
        /// Should the minimum value be serialized?
        /// </summary>
        public bool ShouldSerializeMinimum()
        {
            return this._uiMinimum != 0;
        }


        /// <summary>
        /// Gets or sets the minimum.
        /// </summary>
        /// <value>The minimum.</value>
        public decimal Minimum
        {
            get
            {
                return this._uiMinimum;
            }
            set
            {
                if (this._uiMinimum != value)
                {
                    this._uiMinimum = value;

                    // Lowering the value raises ValueChanged; the text is refreshed either way.
                    if (this._uiValue < this._uiMinimum)
                    {
                        this._uiValue = this._uiMinimum;
                        OnValueChanged(EventArgs.Empty);
                    }
                    UpdateEditText();
                }
            }
        }

        /// <summary>
        /// Resets the maximum value.
        /// </summary>
        public void ResetMaximum()
        {
            this._uiMaximum = uint.MaxValue;
        }

        /// <summary>
        /// Should the max value be serialized?
        /// </summary>
        public bool ShouldSerializeMaximum()
        {
            return this._uiMaximum != uint.MaxValue;
        }

        public decimal Maximum
        {
            get
            {
                return this._uiMaximum;
            }
            set
            {
                if (this._uiMaximum != value)
                {
                    this._uiMaximum = value;

                    // Lowering the value to fit raises ValueChanged; the text is refreshed either
                    // way.
                    if (this._uiValue > this._uiMaximum)
                    {
                        this._uiValue = this._uiMaximum;
                        OnValueChanged(EventArgs.Empty);
                    }

                    UpdateEditText();
                }
            }
        }

        /// <summary>
        /// Resets the inkrement to one.
        /// </summary>
        public void ResetIncrement()
        {
            Increment = 1.0M;
        }

        /// <summary>
        /// Shoudl the Increment be serialized?
        /// </summary>
        public bool ShouldSerializeIncrement()
        {
            return (Increment != 1.0M);
        }

        /// <summary>
        /// Handles the decrement button.
        /// </summary>
        public override void DownButton()
        {
            if (!ReadOnly)
            {
                // The typed text is taken in first so that the step is applied to what the user
                // sees.
                ValidateEditText();

                // Goes through the Value setter, so a step below Minimum is clamped instead of
                // wrapping.
                Value -= this.Increment;
            }
        }

        /// <summary>
        /// Handles the up button.
        /// </summary>
        public override void UpButton()
        {
            if (!ReadOnly)
            {
                ValidateEditText();

                Value += this.Increment;
            }
        }


        /// <summary>
        /// Gets the text. If Hexadecimal is set this is prefixed by a 16#.
        /// </summary>
        public override string Text
        {
            get
            {
                if (this.Hexadecimal)
                {
                    // Cast through uint before formatting, so 255 is shown as 16#FF.
                    return "16#" + Convert.ToString((long)(uint)_uiValue, 16).ToUpperInvariant();
                }
                return _uiValue.ToString();
            }
        }


        /// <summary>
        /// Updates the text.
        /// </summary>
        protected override void UpdateEditText()
        {
            if (this.Hexadecimal)
            {
                base.Text = "16#" + Convert.ToString((long)(uint)_uiValue, 16).ToUpperInvariant();
            }
            else
            {
                base.Text = _uiValue.ToString();
            }
        }


        /// <summary>
        /// Validates the text.
        /// </summary>
        protected override void ValidateEditText()
        {
            ParseValue();
            // The text is taken, so refreshing it is no user edit to validate again.
            UserEdit = false;
            UpdateEditText();

            // Raised on every validation, even when the value did not change.
            OnValueChanged(EventArgs.Empty);
        }


        /// <summary>
        /// Handles key pressed.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            // reject multiple # in the textbox
            TextBox text = source as TextBox;

            // Lets the first # through to the base handler; a second # goes to the base handler
            // too, which decides on it.
            if ((e.KeyChar == '#') && (text != null) && (!text.Text.Contains("#")))
                return;

            // Enter commits the text and Escape restores the text from the stored value; both keys
            // still go to the base handler afterwards.
            if (e.KeyChar == (char)Keys.Enter)
            {
                ValidateEditText();
            }

            if (e.KeyChar == (char)Keys.Escape)
            {
                UpdateEditText();
            }

            base.OnTextBoxKeyPress(source, e);
        }


        /// <summary>
        /// Handles the leave of the control.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLeave(EventArgs e)
        {
            // Validation runs after leave processing here, but before lost-focus processing, so
            // both paths commit the text.
            base.OnLeave(e);

            ValidateEditText();
        }

        /// <summary>
        /// Handles the lost of the focus.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            ValidateEditText();

            base.OnLostFocus(e);
        }
        #endregion
    }
}
