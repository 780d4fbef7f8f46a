/*
 * Binds a TZTextBox to a time-zone property, using TypeHelper.ToTimeZone for display and
 * FromTimeZone to convert text back to the stored form. The constructor throws unless TypeHelper
 * reports the description's default value as Valid, and ValueChanged routes edits to
 * SaveValueFromControl.
 */
using System;
using System.Windows.Forms;
using CodeBase.Helper;
using DeviceBinding;
using tztb;

namespace CodeBaseUI.Loader
{
    internal class TZTextBoxControl : HandleControl
    {
        public TZTextBoxControl(FormParameterLoader loader, IPropertyDescription propertyDescription, TZTextBox control)
            : base(loader, propertyDescription, control)
        {
            if (TypeHelper.VerifyIsValidValue(PropertyDescription, PropertyDescription.DefaultValue) != VerificationsResult.Valid)
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to Time Zone format.");
            }

            this.TZTextBox.ValueChanged += (s, e) => this.SaveValueFromControl();
        }

        private TZTextBox TZTextBox
        {
            get { return (TZTextBox)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            var timeZone = TypeHelper.ToTimeZone(parameterValue);
            // Writing only when the converted text differs avoids raising ValueChanged for an
            // unchanged value.
            if (this.TZTextBox.Text != timeZone)
            {
                this.TZTextBox.Text = timeZone;
            }
        }

        protected override string GetControlValue()
        {
            return TypeHelper.FromTimeZone(this.TZTextBox.Text);
        }
    }
}
