/*
 * Binds a WinForms CheckBox to one device property whose values are the strings True and False.
 * Each check change is handed back through SaveValueFromControl, and a value that does not parse
 * as bool shows as the indeterminate state.
 */
using DeviceBinding;
using System.Globalization;
using System.Windows.Forms;

namespace CodeBaseUI.Loader
{
    internal class CheckBoxControl : HandleControl
    {
        public CheckBoxControl(FormParameterLoader loader, IPropertyDescription propertyDescription, CheckBox control)
            : base(loader, propertyDescription, control)
        {
            // Range-type properties keep the box's existing text; the others show the property's
            // visible name.
            if (!PropertyDescription.IsRangeType)
            {
                CheckControl.Text = PropertyDescription.VisibleName;
            }
            CheckControl.CheckedChanged += (s, e) => SaveValueFromControl();
        }
        private CheckBox CheckControl => (CheckBox)Control;

        protected override void LoadValueToControl(string parameterValue)
        {
            bool value;
            if (bool.TryParse(parameterValue, out value))
            {
                // Checked reads true while the box is Indeterminate, so that state is tested as
                // well; otherwise a load of true would leave the box indeterminate.
                if (CheckControl.Checked != value || CheckControl.CheckState == CheckState.Indeterminate)
                {
                    CheckControl.CheckState = value ? CheckState.Checked : CheckState.Unchecked;
                }
            }
            else
            {
                CheckControl.CheckState = CheckState.Indeterminate;
            }
        }

        protected override string GetControlValue()
        {
            // Invariant culture gives True or False, the form bool.TryParse reads back in
            // LoadValueToControl; an indeterminate box reports True.
            return CheckControl.Checked.ToString(CultureInfo.InvariantCulture);
        }
    }
}
