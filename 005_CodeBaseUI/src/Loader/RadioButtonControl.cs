/*
 * Binds a RadioButton's Checked state to a boolean-style property, stored as the strings "True"
 * and "False". For properties that are not range types, the button's text becomes the property's
 * visible name. CheckedChanged sends edits back through SaveValueFromControl.
 */
using System.Globalization;
using System.Windows.Forms;
using DeviceBinding;

namespace CodeBaseUI.Loader
{
    internal class RadioButtonControl : HandleControl
    {
        public RadioButtonControl(FormParameterLoader loader, IPropertyDescription propertyDescription, RadioButton control)
            : base(loader, propertyDescription, control)
        {
            if (!this.PropertyDescription.IsRangeType)
            {
                this.RadioButton.Text = PropertyDescription.VisibleName;
            }

            this.RadioButton.CheckedChanged += (s, e) => this.SaveValueFromControl();
        }

        private RadioButton RadioButton
        {
            get { return (RadioButton)this.Control; }
        }

        protected override string GetControlValue()
        {
            // Gives "True" or "False", which bool.TryParse reads back in LoadValueToControl.
            return this.RadioButton.Checked.ToString(CultureInfo.InvariantCulture);
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            bool value;
            // Any value that is not a boolean string, including null, leaves the button unchecked.
            value = bool.TryParse(parameterValue, out value) ? value : default(bool);
            this.RadioButton.Checked = value;
        }
    }
}
