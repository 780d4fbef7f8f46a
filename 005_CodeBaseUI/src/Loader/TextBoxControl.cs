/*
 * Binds a plain TextBox to a property's string value with no conversion. The constructor throws
 * unless TypeHelper reports the default value as Valid. A KeyPress filter drops characters that
 * TypeHelper rejects for this property. Every TextChanged calls SaveValueFromControl, so each
 * accepted keystroke goes through the property write, save and validation path.
 */
using System;
using System.Windows.Forms;
using CodeBase.Helper;
using DeviceBinding;

namespace CodeBaseUI.Loader
{
    internal class TextBoxControl : HandleControl
    {
        public TextBoxControl(FormParameterLoader loader, IPropertyDescription propertyDescription, TextBox control)
            : base(loader, propertyDescription, control)
        {
            if (TypeHelper.VerifyIsValidValue(PropertyDescription, PropertyDescription.DefaultValue) != VerificationsResult.Valid)
            {
                throw new ArgumentException("The default value defined in the Device Description is not a valid value.");
            }

            this.TextControl.KeyPress += this.TextControl_KeyPress;
            this.TextControl.TextChanged += (s, e) => this.SaveValueFromControl();
        }

        private TextBox TextControl
        {
            get { return (TextBox)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            // Writing only when the text differs avoids a TextChanged round trip.
            if (this.TextControl.Text != parameterValue)
            {
                this.TextControl.Text = parameterValue;
            }
        }

        protected override string GetControlValue()
        {
            return this.TextControl.Text;
        }

        private void TextControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking the key handled keeps a rejected character out of the text box.
            if (!TypeHelper.VerifyIsValidChar(PropertyDescription, e.KeyChar))
            {
                e.Handled = true;
            }
        }
    }
}
