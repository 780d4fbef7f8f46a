using System;
using System.ComponentModel;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;

namespace UtilityUI.Controls
{
    /// <summary> Styled `NumericUpDown` control. </summary>
    public class NumericUpDownExtended : NumericUpDown
    {
        /// <summary> Action for show validate error message. </summary>
        private static Action<string> _showErrorMessageCallbackUtilityUI = (string m) => {};
        /// <summary> Error from user input. </summary>
        private NumericUpDownUserEditError _userEditError;

        /// <summary> Numeric up down. </summary>
        public NumericUpDownExtended() {}

        /// <summary> Name to note error if this numeric up down create range of valid value for parameter xml data. </summary>
        public string ParameterName { get; private set; }

        /// <summary> Sets name to note error if this numeric up down create range of valid value for parameter xml data. </summary>
        /// <param name="parameterName"> Name of the parameter. </param>
        public void SetParameterName(string parameterName)
        {
            ParameterName = parameterName;
        }

        // Callbacks

        /// <summary> Sets errors callback to show user mistakes. </summary>
        /// <param name="showErrorMessageCallback"> Callback for show error message to the user. </param>
        [SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
        public static void SetCallbacksForUtilityUI(Action<string> showErrorMessageCallback)
        {
            // A null callback is ignored so the previous handler stays in place and invocation
            // never meets null.
            _showErrorMessageCallbackUtilityUI = showErrorMessageCallback ?? _showErrorMessageCallbackUtilityUI;
        }

        // Override UI methods

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel only changes the value while the control has focus and the pointer is
            // inside it, so scrolling a form past an unfocused box leaves its value alone.
            if (RectangleToScreen(ClientRectangle).Contains(MousePosition) && Focused)
            {
                base.OnMouseWheel(e);
            }
        }

        protected override void OnTextBoxTextChanged(object source, EventArgs e)
        {
            base.OnTextBoxTextChanged(source, e);
            // Runs after the base handler so the error is recomputed against the text the base
            // just processed.
            VerifyUserEdit();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // Reports the error recorded during typing before the base validation runs.
            ValidateUserEdit();

            base.OnValidating(e);
        }

        // Private methods

        private static NumericUpDownUserEditError VerifyUserEdit(string text, decimal maximum, decimal minimum)
        {
            // Parsing uses the current culture, so separators typed by the user follow the local
            // format.
            if (!decimal.TryParse(text, out decimal result)) return NumericUpDownUserEditError.InvalidValue;
            // Bounds are inclusive: a value equal to Minimum or Maximum is no error.
            if (result < minimum || result > maximum) return NumericUpDownUserEditError.OutOfRange;

            return NumericUpDownUserEditError.NoError;
        }

        /// <summary> Shows error message for user mistakes and resets error. </summary>
        private void ValidateUserEdit()
        {
            switch (_userEditError)
            {
                case NumericUpDownUserEditError.InvalidValue:
                    if (string.IsNullOrEmpty(ParameterName))
                    {
                        // Arguments are Minimum, Maximum, and the parameter name when one is set,
                        // in that order for the format strings.
                        _showErrorMessageCallbackUtilityUI.Invoke(string.Format(CultureInfo.InvariantCulture, Strings.NumericUpDownExtended_InvalidError, Minimum, Maximum));
                    }
                    else
                    {
                        _showErrorMessageCallbackUtilityUI.Invoke(string.Format(CultureInfo.InvariantCulture, Strings.NumericUpDownExtended_ParamInvalidError, Minimum, Maximum, ParameterName));
                    }

                    // An emptied box gets "0" after the message is shown.
                    if (string.IsNullOrEmpty(Text))
                    {
                        Text = "0";
                    }
                    break;
                case NumericUpDownUserEditError.OutOfRange:
                    if (string.IsNullOrEmpty(ParameterName))
                    {
                        _showErrorMessageCallbackUtilityUI.Invoke(string.Format(CultureInfo.InvariantCulture, Strings.NumericUpDownExtended_OutOfRangeError, Minimum, Maximum));
                    }
                    else
                    {
                        _showErrorMessageCallbackUtilityUI.Invoke(string.Format(CultureInfo.InvariantCulture, Strings.NumericUpDownExtended_ParamOutOfRangeError, Minimum, Maximum, ParameterName));
                    }
                    break;
            }

            // The error is cleared after every validation, so each mistake is reported once.
            ResetUserEditsFlags();
        }

        /// <summary> Verifies user input, or resets error when control got value inside range. </summary>
        private void VerifyUserEdit()
        {
            if (UserEdit)
            {
                // Only text typed by the user is checked; programmatic changes take the other
                // branch.
                _userEditError = VerifyUserEdit(Text, Maximum, Minimum);
            }
            else
            {
                // Programmatic text is parsed with the current culture, as the base formats it,
                // and throws if it cannot be read.
                decimal currentValue = decimal.Parse(Text, CultureInfo.CurrentCulture);
                // Bounds here are exclusive, so a value exactly at Minimum or Maximum keeps a
                // pending error.
                if (currentValue > Minimum && currentValue < Maximum)
                {
                    ResetUserEditsFlags();
                }
            }
        }

        /// <summary> Reset error. </summary>
        private void ResetUserEditsFlags()
        {
            _userEditError = NumericUpDownUserEditError.NoError;
        }
    }

    public enum NumericUpDownUserEditError
    {
        /// <summary> Value are valid </summary>
        NoError,
        /// <summary> Value are invalid </summary>
        InvalidValue,
        /// <summary> Value are valid, but out of range for current control. </summary>
        OutOfRange
    }
}
