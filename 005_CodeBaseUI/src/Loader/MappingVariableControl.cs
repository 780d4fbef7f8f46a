/*
 * Binds a SingleLineMappingVariableControl to a property by passing its string value through
 * unchanged in both directions. Each ValueChanged is sent to SaveValueFromControl, which ignores
 * changes made during a reload.
 */
using System.Windows.Forms;
using CodeBaseUI.Controls;
using DeviceBinding;

namespace CodeBaseUI.Loader
{
    internal class MappingVariableControl : HandleControl
    {
        public MappingVariableControl(
            FormParameterLoader loader,
            IPropertyDescription propertyDescription,
            SingleLineMappingVariableControl control)
            : base(loader, propertyDescription, control)
        {
            this.MappingVariable.ValueChanged += (s, e) => this.SaveValueFromControl();
        }

        private SingleLineMappingVariableControl MappingVariable
        {
            get { return (SingleLineMappingVariableControl)this.Control; }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            // Writing only when the text differs avoids a ValueChanged round trip for an unchanged
            // value.
            if (this.MappingVariable.Text != parameterValue)
            {
                this.MappingVariable.Text = parameterValue;
            }
        }

        protected override string GetControlValue()
        {
            return this.MappingVariable.Text;
        }
    }
}
