using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using CodeBase.Helper;
using DeviceBinding;
using NetExtensions;
using UtilityUI;

namespace CodeBaseUI.Loader
{
    /// <summary>
    /// Controls handler.
    /// </summary>
    internal abstract class HandleControl
    {
        /// <summary>
        /// Reference to the loader of the parameters.
        /// </summary>
        private readonly FormParameterLoader _loader;

        /// <summary>
        /// Reference to the property info.
        /// </summary>
        private readonly PropertyInfo _propertyInfo;

        /// <summary>
        /// Reference to the tab page parent of an control.
        /// </summary>
        private TabPage _tabPage;

        /// <summary>
        /// Indicator signs if it needs to select the control.
        /// </summary>
        private bool _needSelectControl;

        /// <summary>
        /// Indicator signs if it is reloading.
        /// </summary>
        private bool _isReloading;

        /// <summary>
        /// Initializes a new instance of the <see cref="HandleControl"/> class.
        /// </summary>
        /// <param name="loader">Reference to the loader of the parameters.</param>
        /// <param name="propertyDescription">Instance of the description of the property.</param>
        /// <param name="control">Instance of the control.</param>
        protected HandleControl(FormParameterLoader loader, IPropertyDescription propertyDescription, Control control)
        {
            // The control is required, yet loader and description are used without a check, so a
            // null for either fails below with a NullReferenceException.
            Contracts.RequireArgNotNull(control, "control");
            this.PropertyDescription = propertyDescription;
            this._loader = loader;
            // Resolved once by name against the binding type; if no public property has that name
            // this is null and every later read or write of the value throws.
            this._propertyInfo = this._loader.DeviceBindingType.GetProperty(this.PropertyDescription.PropertyName);
            this.Control = control;
            // Enabling, disabling, showing or hiding the control re-runs validation so the error
            // indicator follows the control's state.
            this.Control.EnabledChanged += this.Control_EnabledChanged;
            this.Control.VisibleChanged += this.Control_VisibleChanged;
            this.MustValidate = true;
        }

        /// <summary>
        /// Event that's run after the property has been changed.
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
        /// Gets the tab page that contains the control.
        /// </summary>
        public TabPage ParentTabPage
        {
            get
            {
                // The lookup is cached after the first success; a control moved to another tab
                // page afterwards keeps the old page.
                if (this._tabPage == null)
                {
                    this._tabPage = FindParentTabControl(this.Control);
                }

                return this._tabPage;
            }
        }

        /// <summary>
        /// Gets the parent tab control.
        /// </summary>
        public TabControl ParentTabControl
        {
            // Null when the page is not hosted directly in a TabControl.
            get { return this.ParentTabPage?.Parent as TabControl; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the validation must be carried out.
        /// </summary>
        public bool MustValidate { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the control is visible. It's visible if <c>true</c> and invisible
        /// otherwise.
        /// </summary>
        internal bool Visible
        {
            get { return this.Control.Visible; }
            set { this.Control.Visible = value; }
        }

        /// <summary>
        /// Gets the description property.
        /// </summary>
        protected IPropertyDescription PropertyDescription { get; private set; }

        /// <summary>
        /// Gets the referenced control.
        /// </summary>
        protected Control Control { get; private set; }

        /// <summary>
        /// Gets the name of the property referred.
        /// </summary>
        protected string PropertyName
        {
            get { return this.PropertyDescription.PropertyName; }
        }

        /// <summary>
        /// Gets or sets the actual value of the property as string.
        /// </summary>
        private string ParameterValue
        {
            get
            {
                // Enums are exchanged as their numeric value and everything else in invariant
                // culture, so a decimal property reads as "1.5" on any locale.
                var value = this.PropertyValue;
                if (this.PropertyDescription.PropertyInfo.PropertyType.IsEnum)
                {
                    // For an enum the hash code is its underlying integer, so a value of 2 becomes
                    // "2"; Enum.Parse in the setter accepts that numeric string back.
                    return value.GetHashCode().ToString(CultureInfo.InvariantCulture);
                }

                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            set
            {
                var pType = this.PropertyDescription.PropertyInfo.PropertyType;
                object pValue = null;
                if (pType.IsEnum)
                {
                    pValue = Enum.Parse(pType, value, true);
                }
                else
                {
                    pValue = Convert.ChangeType(value, pType, CultureInfo.InvariantCulture);
                }

                // Nothing is written, saved or raised when the parsed value equals the current
                // one, but validation below still runs.
                if (!Equals(this.PropertyValue, pValue))
                {
                    this.PropertyValue = pValue;
                    // Inside a dialog the change only stays on the binding; outside it is saved as
                    // an undoable edit unless saving is deferred to the end.
                    if (!this._loader.IsDialog)
                    {
                        // When the editor has no object to modify, the edit is dropped: the
                        // binding is restored and the control reloaded with the restored value.
                        if (this._loader.Editor.GetObjectToModify() != null)
                        {
                            if (!this._loader.IsSaveOnEndOnly)
                            {
                                this._loader.Adapter.SaveDevice(this._loader.DeviceBinding, SaveMode.Undoable, this._loader.GroupId);
                            }
                        }
                        else
                        {
                            this._loader.RestoreDeviceBinding();
                            this.Reload();
                        }
                    }
                }

                // Runs after every set, including the reload path, so the error indicator matches
                // the final value.
                this.Validate();
            }
        }

        /// <summary>
        /// Gets or sets the actual value of the property.
        /// </summary>
        private object PropertyValue
        {
            get { return this._propertyInfo.GetValue(this._loader.DeviceBinding, null); }
            set
            {
                // Marks the loader changed and raises the event on every write, even one that
                // stores the same value.
                this._propertyInfo.SetValue(this._loader.DeviceBinding, value, null);
                this._loader.IsChanged = true;
                this.PropertyValueChanged?.Invoke(this, new PropertyEventArgs(this.PropertyName));
            }
        }

        /// <summary>
        /// Reloads the instance.
        /// </summary>
        internal void Reload()
        {
            try
            {
                // The flag makes SaveValueFromControl ignore the change events raised while the
                // control is filled, so a reload never writes back or saves.
                this._isReloading = true;
                this.LoadValueToControl(this.ParameterValue);
                this.Reloaded?.Invoke(this, new PropertyEventArgs(this.PropertyName));
            }
            finally
            {
                // Cleared in finally so an exception during loading cannot leave the handler
                // permanently ignoring user edits.
                this._isReloading = false;
            }
        }

        internal void SetErrorProvider(string message)
        {
            this._loader.ErrProvider?.SetError(this.Control, message);
        }

        /// <summary>
        /// Validates the parameter.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        internal void Validate()
        {
            // Without an object to edit there is nothing to validate, and Validated is not raised
            // either.
            if (!this._loader.ExistsObject)
            {
                return;
            }

            var propertyName = this.PropertyName;
            if (this._loader.ErrProvider != null)
            {
                try
                {
                    // Hidden or suspended controls have their error cleared instead of checked, so
                    // no indicator shows on something the user cannot see.
                    if (this.Control.Visible && this.MustValidate)
                    {
                        var deviceBinding = this._loader.DeviceBinding;
                        // Mapping variables are refreshed first so the checks see current
                        // variables.
                        AP.Deps.DeviceAdapterFactory.ReloadMappingVariables(deviceBinding);
                        var verificationMessage = this._loader.Adapter.Verifier(
                            deviceBinding,
                            propertyName);
                        // The adapter's message takes precedence; the loader's own check runs only
                        // when the adapter returns none.
                        var message = verificationMessage?.Text ??
                                      this._loader.VerifyDeviceProperty(propertyName);
                        this.SetErrorProvider(message);
                    }
                    else
                    {
                        this.SetErrorProvider(null);
                    }
                }
                catch (Exception)
                {
                    // Any failure during checking is shown as a generic invalid-value error rather
                    // than propagated out of event handlers.
                    this.SetErrorProvider(Strings.HandleControl_InvalidValue);
                }
            }

            // Raised whenever an object exists, whether or not an error provider is set.
            this.Validated?.Invoke(this, new PropertyEventArgs(propertyName));
        }

        /// <summary>
        /// Selects the control if it's visible, otherwise select the tab page that parents it and, after that, selects
        /// the control.
        /// </summary>
        internal void Select()
        {
            if (this.Control.CanFocus)
            {
                this.Control.Select();
            }
            else if (this.ParentTabControl != null)
            {
                // A control on an unselected tab cannot take focus, so selection is deferred until
                // the tab control changes its selected tab.
                this.ParentTabControl.SelectedIndexChanged += this.TabControl_SelectedIndexChanged;
                this._needSelectControl = true;
            }
        }

        /// <summary>
        /// Loads the value from the control to the property value.
        /// </summary>
        protected void SaveValueFromControl()
        {
            // Changes made while reloading or while the loader suspends value events are ignored.
            if (this._isReloading || this._loader.IsSuspendValueChangedEvents)
            {
                return;
            }

            var value = this.GetControlValue();
            // Compares the string forms, so the property setter, with its save and validation,
            // runs only when the text differs.
            if (!StringComparer.Ordinal.Equals(this.ParameterValue, value))
            {
                this.ParameterValue = value;
            }
        }

        /// <summary>
        /// Loads the value from the property value to the control.
        /// </summary>
        /// <param name="parameterValue">The string corresponding to the value of the property's value.</param>
        protected abstract void LoadValueToControl(string parameterValue);

        /// <summary>
        /// Gets the value from the control.
        /// </summary>
        /// <returns>The string corresponding to the value.</returns>
        protected abstract string GetControlValue();

        /// <summary>
        /// Finds the parent tab control.
        /// </summary>
        /// <param name="control">Instance of the child control.</param>
        /// <returns>Instance of the parent control.</returns>
        private static TabPage FindParentTabControl(Control control)
        {
            // Walks up parents until a TabPage is found; a control with no TabPage ancestor
            // yields null.
            if (control.Parent == null)
            {
                return null;
            }

            return control.Parent is TabPage ? control.Parent as TabPage : FindParentTabControl(control.Parent);
        }

        /// <summary>
        /// Selects the control when the tab page visibility has changed.
        /// </summary>
        /// <param name="sender">Instance of the sender.</param>
        /// <param name="e">Event arguments.</param>
        private void TabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Unsubscribes on the first tab change, whichever tab was chosen, so the handler fires
            // once per Select call.
            this.ParentTabControl.SelectedIndexChanged -= this.TabControl_SelectedIndexChanged;
            if (this._needSelectControl)
            {
                this.Control.Select();
                this._needSelectControl = false;
            }
        }

        /// <summary>
        /// Validates the control when the control's visibility has changed.
        /// </summary>
        /// <param name="sender">Instance of the sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Control_VisibleChanged(object sender, EventArgs e)
        {
            // Validation is skipped until a primary project exists.
            if (AP.Deps.Engine.Projects.PrimaryProject != null)
            {
                this.Validate();
            }
        }

        /// <summary>
        /// Validates the control when the control's enabled state has changed.
        /// </summary>
        /// <param name="sender">Instance of the sender.</param>
        /// <param name="e">Event arguments.</param>
        private void Control_EnabledChanged(object sender, EventArgs e)
        {
            if (AP.Deps.Engine.Projects.PrimaryProject != null)
            {
                this.Validate();
            }
        }
    }
}
