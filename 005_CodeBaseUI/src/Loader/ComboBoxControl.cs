/*
 * Binds a drop-down ComboBox to an enumerated device property whose values are integers. The
 * constructor requires the property's default value to parse as an int, then binds the list to the
 * enumeration values, showing VisibleName and selecting by Value. Each selection change is saved
 * through SaveValueFromControl, and loading a non-integer value clears the selection.
 */
using DeviceBinding;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace CodeBaseUI.Loader
{
    internal class ComboBoxControl : HandleControl
    {
        public ComboBoxControl(FormParameterLoader loader, IPropertyDescription propertyDescription, ComboBox control)
            : base(loader, propertyDescription, control)
        {
            int defaultValue;
            if (!int.TryParse(PropertyDescription.DefaultValue, out defaultValue))
            {
                // Thrown from the constructor, so a description whose default is, for example,
                // "1.5" gets no combo control at all.
                throw new ArgumentException("The default value defined in the Device Description cannot be converted to System.Int32.");
            }

            // DropDownList stops free typing, so the user can only pick one of the bound entries.
            ComboControl.DropDownStyle = ComboBoxStyle.DropDownList;
            ComboControl.DisplayMember = nameof(PropertyDescription.VisibleName);
            ComboControl.ValueMember = "Value";
            ComboControl.DataSource = PropertyDescription.EnumerationValues;
            ComboControl.SelectedValueChanged += (s, e) => SaveValueFromControl();
        }
        private ComboBox ComboControl => (ComboBox)Control;

        private int ComboSelectedValue
        {
            // With no selection SelectedValue is null, and Convert.ToInt32 turns null into 0.
            get { return Convert.ToInt32(ComboControl.SelectedValue, CultureInfo.InvariantCulture); }
            set { ComboControl.SelectedValue = value.ToString(CultureInfo.InvariantCulture); }
        }

        protected override void LoadValueToControl(string parameterValue)
        {
            int value;
            if (int.TryParse(parameterValue, out value))
            {
                // Compared first so that an unchanged value does not reassign SelectedValue.
                if (ComboSelectedValue != value)
                {
                    ComboSelectedValue = value;
                }
            }
            else
            {
                ComboControl.SelectedIndex = -1;
            }
        }
        protected override string GetControlValue()
        {
            // Because the getter maps no selection to 0, a cleared combo saves "0".
            return ComboSelectedValue.ToString(CultureInfo.InvariantCulture);
        }
    }
}
