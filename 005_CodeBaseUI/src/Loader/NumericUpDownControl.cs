/*
 * Binds a NumericUpDownExtended to a range-typed property. The constructor converts the
 * description's minimum, maximum and default strings to decimal using the property's base type and
 * throws if any conversion fails. It also derives the number of decimal places from the default
 * string. Control changes flow back through SaveValueFromControl, and comma keystrokes are
 * discarded.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using CodeBase.Helper;
using DeviceBinding;
using UtilityUI.Controls;

namespace CodeBaseUI.Loader
{
    internal class NumericUpDownControl : HandleControl
    {
        /// <summary>
        /// Holds the converted default so that LoadValueToControl can fall back to it when a stored
        /// string will not convert.
        /// </summary>
        private decimal _defaultValue;

        public NumericUpDownControl(
            FormParameterLoader loader,
            IPropertyDescription propertyDescription,
            NumericUpDownExtended control)
            : base(loader, propertyDescription, control)
        {
            // Only range-typed properties supply the minimum and maximum used below.
            if (!this.PropertyDescription.IsRangeType)
            {
                throw new InvalidOperationException("This isn't a property of range type.");
            }

            decimal minimumValue;
            if (!TypeHelper.ConvertStringToDecimal(PropertyDescription.BaseType, PropertyDescription.MinValue, out minimumValue))
            {
                throw new ArgumentException("The minimum value defined in the Device Description cannot be converted to System.Decimal.");
            }

            decimal maximumValue;
            if (!TypeHelper.ConvertStringToDecimal(PropertyDescription.BaseType, PropertyDescription.MaxValue, out maximumValue))
            {
                throw new ArgumentException("The maximum value defined in the Device Description cannot be converted to System.Decimal.");
            }

            if (!TypeHelper.ConvertStringToDecimal(PropertyDescription.BaseType, PropertyDescription.DefaultValue, out this._defaultValue))
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to System.Decimal.");
            }

            // Decimal places are the characters after the first '.' in the default string. For
            // "12.50", index 2 and length 5 give 5 - 2 - 1 = 2. For "10" there is no '.', so the
            // count is 0.
            var defaultValue = this.PropertyDescription.DefaultValue;
            int index = defaultValue.IndexOf(".", StringComparison.OrdinalIgnoreCase);
            var count = index > -1 ? defaultValue.Length - index - 1 : 0;

            this.NumericControl.DecimalPlaces = count;
            this.NumericControl.Minimum = minimumValue;
            this.NumericControl.Maximum = maximumValue;

            this.NumericControl.Value = this._defaultValue;
            this.NumericControl.SetParameterName(PropertyDescription.VisibleName);

            // ValueChanged is subscribed only after the initial range and default are set, so that
            // setup does not write back to the property.
            this.NumericControl.ValueChanged += (s, e) => this.SaveValueFromControl();
            this.Control.KeyPress += this.OnKeyPress;
        }

        private NumericUpDownExtended NumericControl
        {
            get { return (NumericUpDownExtended)this.Control; }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1000:KeywordsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        protected override void LoadValueToControl(string parameterValue)
        {
            decimal value;
            // The stored value is converted with the same base type used for the range.
            if (TypeHelper.ConvertStringToDecimal(PropertyDescription.BaseType, parameterValue, out value))
            {
                if (this.NumericControl.Value != value)
                {
                    // A stored value outside the range widens the range instead of being clamped.
                    // For example, with Maximum 100 and a stored 150, Maximum becomes 150 and
                    // stays at that value.
                    if (value < this.NumericControl.Minimum)
                    {
                        this.NumericControl.Minimum = value;
                    }

                    if (value > this.NumericControl.Maximum)
                    {
                        this.NumericControl.Maximum = value;
                    }

                    this.NumericControl.Value = value;
                }
            }
            else
            {
                // A stored string that does not convert shows the description's default.
                this.NumericControl.Value = this._defaultValue;
            }
        }

        protected override string GetControlValue()
        {
            // Invariant culture always produces '.' as the decimal separator.
            return this.NumericControl.Value.ToString(CultureInfo.InvariantCulture);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows the comma key so it cannot be typed as a separator.
            if (e.KeyChar.ToString(CultureInfo.InvariantCulture).Equals(","))
            {
                e.Handled = true;
            }
        }
    }
}
