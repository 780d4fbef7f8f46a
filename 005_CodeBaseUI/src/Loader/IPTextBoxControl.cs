using System;
using System.Net;
using System.Windows.Forms;
using CodeBase.Helper;
using DeviceBinding;
using iptb;

namespace CodeBaseUI.Loader
{
    internal class IPTextBoxControl : HandleControl
    {
        public IPTextBoxControl(FormParameterLoader loader, IPropertyDescription propertyDescription, IPTextBox control)
            : base(loader, propertyDescription, control)
        {
            if (!TypeHelper.IsIPAddress(PropertyDescription.DefaultValue))
            {
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to System.Net.IPAddress.");
            }

            this.IPControl.Text = IPAddress.Any.ToString();
            this.IPControl.ValueChanged += (s, e) => this.SaveValueFromControl();
        }

        private IPTextBox IPControl
        {
            get { return (IPTextBox)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            if (TypeHelper.IsIPAddress(parameterValue))
            {
                string ipAddr = TypeHelper.ToIPAddress(parameterValue);
                // Writing only when the text differs avoids raising ValueChanged for an unchanged
                // address.
                if (this.IPControl.Text != ipAddr)
                {
                    this.IPControl.Text = ipAddr;
                }
            }
            else
            {
                // A stored value that is not an IP address clears the box instead of leaving the
                // previous text.
                this.IPControl.Text = string.Empty;
            }
        }

        protected override string GetControlValue()
        {
            return TypeHelper.FromIPAddress(this.IPControl.Text);
        }
    }
}
