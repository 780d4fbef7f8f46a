/*
 * A NumericUpDown that keeps its own decimal value in _dValue instead of the base value, and moves
 * it back and forth between that field and the edit text. Typed text goes through ValidateEditText
 * into ParseValue, which clamps it to Minimum..Maximum and stores it without raising events.
 * ValidateEditText then raises ValueChanged only if the stored value moved. The Value setter, the
 * spin buttons and focus loss all use these two steps, and UpdateEditText turns _dValue back into
 * the displayed text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.Ethercat.Controls
{
    class NumericUpDownWarning : NumericUpDown
    {
        /// <summary>
        /// Shows or clears an error icon next to the control from OnTextBoxTextChanged.
        /// </summary>
        private readonly ErrorProvider provider = new ErrorProvider();

        private decimal _dValue;
        public decimal Value
        {
            get { return _dValue; }
            set
            {
                // Clamps only when the new value differs: with Maximum 537.6, setting 600 stores
                // 537.6 and raises ValueChanged. The text is refreshed either way, so the box
                // always shows the stored value.
                if(_dValue != value)
                {
                    decimal dV = value;
                    if(dV > Maximum)
                        dV = Maximum;
                    if(dV < Minimum)
                        dV = Minimum;
                    _dValue = dV;
                    OnValueChanged(EventArgs.Empty);
                }
                UpdateEditText();
            }
        }

        /// <summary>
        /// Text that fails to parse leaves _dValue unchanged. No ValueChanged is raised here;
        /// ValidateEditText compares the value before and after to do that. Hex text is parsed
        /// invariantly as an unsigned integer, and other text as an invariant decimal with an
        /// optional sign and point.
        /// </summary>
        internal void ParseValue(string stText)
        {
            if(Hexadecimal)
            {
                ulong ulValue;
                if(ulong.TryParse(stText, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out ulValue))
                {
                    ulValue = Math.Max(ulValue, (ulong)Minimum);
                    ulValue = Math.Min(ulValue, (ulong)Maximum);
                    _dValue = ulValue;
                }
            }
            else
            {
                decimal dValue;
                if(decimal.TryParse(stText, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, NumberFormatInfo.InvariantInfo, out dValue))
                {
                    dValue = Math.Max(dValue, Minimum);
                    dValue = Math.Min(dValue, Maximum);
                    _dValue = dValue;
                }
            }
        }

        public override string Text
        {
            get
            {
                // Fractional values use DecimalPlaces digits: with DecimalPlaces 1, 2.5 gives
                // "2.5" while 3.0 falls to the last branch and gives "3".
                if(Hexadecimal)
                    return ((UInt64)_dValue).ToString("X");
                else if(DecimalPlaces > 0 && _dValue % decimal.One != decimal.Zero)
                    return _dValue.ToString(String.Format("F{0}", DecimalPlaces), System.Globalization.NumberFormatInfo.InvariantInfo);
                else
                    return _dValue.ToString();
            }
            set
            {
                ParseValue(value);
                UpdateEditText();
            }
        }

        public override void DownButton()
        {
            if(!ReadOnly)
            {
                // Takes any typed text first, so the step starts from what the user sees.
                ValidateEditText();
                Value -= Increment;
            }
        }
        public override void UpButton()
        {
            if(!ReadOnly)
            {
                ValidateEditText();
                Value += Increment;
            }
        }

        protected override void UpdateEditText()
        {
            if(Hexadecimal)
            {
                base.Text = ((UInt64)_dValue).ToString("X");
            }
            else if(DecimalPlaces > 0 && _dValue % decimal.One != decimal.Zero)
            {
                base.Text = _dValue.ToString(String.Format("F{0}", DecimalPlaces), System.Globalization.NumberFormatInfo.InvariantInfo);
            }
            else
            {
                // In the whole-number branch the stored value is floored, so with DecimalPlaces 0
                // a value of 2.7 is kept as 2, and no ValueChanged event is raised.
                _dValue = Math.Floor(_dValue);
                base.Text = _dValue.ToString();
            }
        }

        protected override void ValidateEditText()
        {
            decimal dPreviousValue = _dValue;
            ParseValue(base.Text);
            if(dPreviousValue != _dValue)
                OnValueChanged(EventArgs.Empty);
        }

        protected override void OnTextBoxTextChanged(object source, EventArgs e)
        {
            ValidateEditText();
            // Value reads back the clamped number that ParseValue just stored.
            decimal decValue = Value;
            if(decValue > Maximum || decValue < Minimum)
            {
                provider.SetError(this, Strings.ValueOutsideLimits);
            }
            else
            {
                provider.SetError(this, null);
            }
            // Exceptions from the base handler are traced rather than let out of the text-change
            // event.
            try
            {
                base.OnTextBoxTextChanged(source, e); 
            }
            catch(Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
            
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


        #region public methods
        public void UpdateValue()
        {
            ValidateEditText();
        }
        #endregion
    }
}
