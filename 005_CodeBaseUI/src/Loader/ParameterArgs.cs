using System;
using System.Globalization;
using System.Windows.Forms;
using CodeBase.Helper;
using DeviceBinding;
using NetExtensions;
using tztb;
using UtilityUI.Controls;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// Binds a device parameter to a control and its label.
    /// </summary>
    public class ParameterArgs
    {
        /// <summary>
        /// Reference to the control handler.
        /// </summary>
        private HandleControl _handleControl;

        /// <summary>
        /// Reference to a label.
        /// </summary>
        private Label _label;

        /// <summary>
        /// Reference to the loader of parameters.
        /// </summary>
        private FormParameterLoader _loader;

        /// <summary>
        /// Instance of the description of the property.
        /// </summary>
        private IPropertyDescription _propertyDescription;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterArgs"/> class.
        /// </summary>
        /// <param name="loader">Reference to the loader of the parameters.</param>
        /// <param name="propertyDescription">Instance of the description of the property.</param>
        public ParameterArgs(FormParameterLoader loader, IPropertyDescription propertyDescription)
        {
            this._loader = loader;
            this._propertyDescription = propertyDescription;
        }

        /// <summary>
        /// Event that's run after the property has changed.
        /// </summary>
        public event EventHandler<PropertyEventArgs> PropertyValueChanged;

        /// <summary>
        /// Event that's run after the control has been validated.
        /// </summary>
        public event EventHandler<PropertyEventArgs> Validated;

        /// <summary>
        /// Event that's run after the control has been reloaded.
        /// </summary>
        public event EventHandler<PropertyEventArgs> Reloaded;

        /// <summary>
        /// Gets the name of the property referred.
        /// </summary>
        public string PropertyName
        {
            get { return this._propertyDescription.PropertyName; }
        }

        /// <summary>
        /// Looked up through the adapter on every read, not cached.
        /// </summary>
        public PositionIdAttribute PositionId
        {
            get { return this._loader.Adapter.GetPositionId(this._loader.DeviceBinding, this.PropertyName); }
        }

        /// <summary>
        /// Reloads the control.
        /// </summary>
        public void Reload()
        {
            // Reload, Select, Validate and the validation switches all require LoadControl to have
            // run first; before that the handler is null.
            this._handleControl.Reload();
        }

        /// <summary>
        /// Selects the control.
        /// </summary>
        public void Select()
        {
            this._handleControl.Select();
        }

        /// <summary>
        /// Validates the parameter.
        /// </summary>
        public void Validate()
        {
            this._handleControl.Validate();
        }

        /// <summary>
        /// Suspends the validation process.
        /// </summary>
        public void SuspendValidation()
        {
            this._handleControl.MustValidate = false;
        }

        /// <summary>
        /// Resumes the validation process.
        /// </summary>
        public void ResumeValidation()
        {
            this._handleControl.MustValidate = true;
        }

        /// <summary>
        /// Sets a value indicating whether the control and the label must be visible.
        /// </summary>
        /// <param name="isVisible">The value indicating the visibility.</param>
        public void SetVisible(bool isVisible)
        {
            if (this._label != null)
            {
                this._label.Visible = isVisible;
            }

            this._handleControl.Visible = isVisible;
        }

        /// <summary>
        /// Sets the label of the control.
        /// </summary>
        /// <param name="text">The text of the label.</param>
        public void SetLabelText(string text)
        {
            if (this._label != null)
            {
                this._label.Text = text;
            }
        }

        /// <summary>
        /// Prepares the control that will interact with the variable from the device parameter.
        /// </summary>
        /// <param name="control">Reference to the control that will interact with the variable from the device parameter.</param>
        /// <param name="label">Reference to a label.</param>
        public void LoadControl(Control control, Label label)
        {
            this._handleControl = this.CreateHandleControl(control);
            // PropertyValueChanged is re-raised with this instance as sender, while Validated and
            // Reloaded pass the handler through as sender.
            this._handleControl.PropertyValueChanged += (s, e) => this.PropertyValueChanged?.Invoke(this, e);
            this._handleControl.Validated += (s, e) => this.Validated?.Invoke(s, e);
            this._handleControl.Reloaded += (s, e) => this.Reloaded?.Invoke(s, e);

            this._label = label;
            if (this._label != null)
            {
                this.LoadLabel();
            }
        }

        /// <summary>
        /// Loads the label text according if the property has specified a unit.
        /// </summary>
        private void LoadLabel()
        {
            if (this._label != null)
            {
                // A unit is appended in parentheses, so "Speed" with unit "km/h" shows "Speed
                // (km/h)".
                this._label.Text = string.IsNullOrEmpty(this._propertyDescription.Unit)
                    ? this._propertyDescription.VisibleName
                    : this._propertyDescription.VisibleName + " (" + this._propertyDescription.Unit + ")";
            }
        }

        /// <summary>
        /// Order matters: the specific control types are checked before TextBox, since a subclass
        /// of TextBox would otherwise get the plain text handler.
        /// </summary>
        private HandleControl CreateHandleControl(Control control)
        {
            if (control is NumericUpDownExtended)
            {
                return new NumericUpDownControl(this._loader, this._propertyDescription, (NumericUpDownExtended)control);
            }

            if (control is ComboBox)
            {
                return new ComboBoxControl(this._loader, this._propertyDescription, (ComboBox)control);
            }

            if (control is CheckBox)
            {
                return new CheckBoxControl(this._loader, this._propertyDescription, (CheckBox)control);
            }

            if (control is RadioButton)
            {
                return new RadioButtonControl(this._loader, this._propertyDescription, (RadioButton)control);
            }

            if (control is iptb.IPTextBox)
            {
                return new IPTextBoxControl(this._loader, this._propertyDescription, (iptb.IPTextBox)control);
            }

            if (control is TZTextBox)
            {
                return new TZTextBoxControl(this._loader, this._propertyDescription, (TZTextBox)control);
            }

            if (control is Controls.SingleLineMappingVariableControl)
            {
                return new MappingVariableControl(this._loader, this._propertyDescription, (Controls.SingleLineMappingVariableControl)control);
            }

            if (control is TextBox)
            {
                return new TextBoxControl(this._loader, this._propertyDescription, (TextBox)control);
            }

            throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unexpected control: {0}.", control));
        }
    }
}
