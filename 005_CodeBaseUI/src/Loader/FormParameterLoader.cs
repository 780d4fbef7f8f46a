/*
 * Connects WinForms controls on an editor form to the properties of one device binding loaded from
 * the editor's object. LoadControl pairs each property that exists with a control through a
 * ParameterArgs, kept in one map by property name and one by control, records which properties
 * watch which, and forwards each ParameterArgs event. Reload reloads the binding and every
 * control, ValidateAll and the dependency handler validate controls, and Save writes the binding
 * back through the adapter. Verification messages are cached only while one of these batches runs,
 * so VerifyDeviceProperty calls during the batch reuse a single verification pass.
 */
using PELTELOR.ElreVia.Core.Objects;
using CodeBase;
using CodeBase.ThreeS.Utilities;
using CodeBaseUI;
using DeviceBinding;
using DeviceBinding.Verifiers;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace CodeBaseUI.Loader
{
    public class FormParameterLoader
    {
        /// <summary>
        /// Lets the control-based validation methods find a control's ParameterArgs; a control
        /// loaded twice maps to the latest one.
        /// </summary>
        private Dictionary<Control, ParameterArgs> _parametersByControl = new Dictionary<Control, ParameterArgs>();
        /// <summary>
        /// Keyed by property name; loading the same name again replaces the earlier entry.
        /// </summary>
        private Dictionary<string, ParameterArgs> _parameters = new Dictionary<string, ParameterArgs>();
        /// <summary>
        /// Maps a watched property to the properties watching it; when the watched one is
        /// validated, OnParameterValidated revalidates its watchers.
        /// </summary>
        private Dictionary<string, HashSet<string>> dependenciesByProperty = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Non-null only inside Reload, ValidateAll and OnParameterValidated; their finally blocks
        /// reset it, so later lookups verify afresh.
        /// </summary>
        private Dictionary<string, string> currentPropertiesMessages;

        #region EventHandlers
        public event EventHandler<PropertyEventArgs> PropertyValueChanged;
        public event EventHandler<PropertyEventArgs> ControlReloaded;
        public event EventHandler Reloaded;

        #endregion

        #region Properties
        public ErrorProvider ErrProvider { get; private set; }

        public IDeviceAdapter Adapter { get; private set; }

        public Type DeviceBindingType { get; private set; }

        public IEditor Editor { get; private set; }

        /// <summary>
        /// Asked of the object manager on each read; the validation entry points return early once
        /// the edited object no longer exists.
        /// </summary>
        public bool ExistsObject
        {
            get { return AP.Deps.ObjectMgr.ExistsObject(Editor.ProjectHandle, Editor.ObjectGuid); }
        }

        public IDeviceBinding DeviceBinding { get; private set; }

        [SuppressMessage(
            "StyleCop.CSharp.DocumentationRules",
            "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess",
            Justification = "TODO: Fix and remove this when possible.")]
        public bool IsReloading { get; private set; }

        public bool IsSuspendValueChangedEvents { get; set; }

        internal int? GroupId { get; private set; }

        internal bool IsDialog { get; private set; }

        /// <summary>
        /// Save with saveEditor alone writes only while this is true; RestoreDeviceBinding clears
        /// it.
        /// </summary>
        internal bool IsChanged { get; set; }

        internal bool IsSaveOnEndOnly { get; private set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The binding is loaded at once, so the adapter and editor must be usable when the loader
        /// is constructed.
        /// </summary>
        public FormParameterLoader(IDeviceAdapter deviceAdapter, IEditor editor, ErrorProvider errorProvider = null, int? groupId = null, bool isDialog = false, bool isSaveOnEndOnly = false)
        {
            this.Adapter = deviceAdapter;
            this.Editor = editor;
            this.ErrProvider = errorProvider;
            this.GroupId = groupId;
            this.IsDialog = isDialog;
            this.IsSaveOnEndOnly = isSaveOnEndOnly;

            this.LoadDeviceBinding();
        }
        #endregion

        #region Public methods

        public static bool HasOneVisible(IEnumerable<Control> controls)
        {
            // Aggregate visits every control even after finding a visible one; the result is true
            // if any has Visible set, and false for an empty sequence.
            return controls.Aggregate(false, (visible, c) => visible || c.Visible);
        }

        public static bool HasOneVisible(Control.ControlCollection controls)
        {
            return HasOneVisible(controls.Cast<Control>());
        }

        public void SetVisible(string propertyName, bool isVisible)
        {
            // An unknown property name is ignored through the null-conditional call.
            GetParameterArgs(propertyName)?.SetVisible(isVisible);
        }

        public void SetLabelText(string propertyName, string text)
        {
            GetParameterArgs(propertyName)?.SetLabelText(text);
        }

        public void LoadControl(string propertyName, Control control, Label label = null, string[] watchedProperties = null)
        {
            // A property the description lacks, or one with no data element in the edited object,
            // gets its control and label hidden instead of bound.
            var propertyDescription = Adapter.GetPropertyDescription(DeviceBinding, propertyName);
            if (VerifyParameterExists(propertyDescription))
            {
                var args = new ParameterArgs(this, propertyDescription);
                _parameters[propertyName] = args;
                // Registered in both maps before loading, so later lookups by name or by control
                // reach this args.
                _parametersByControl[control] = args;

                args.LoadControl(control, label);
                // Events are attached only after this first Reload, so the initial load raises
                // nothing to this loader's subscribers.
                args.Reload();


                watchedProperties = watchedProperties ?? Array.Empty<string>();
                foreach (var watchedProperty in watchedProperties)
                {
                    // Checked entry by entry, so watched names listed before the self-reference
                    // are already recorded when this throws.
                    if (watchedProperty == propertyName)
                    {
                        throw new InvalidOperationException("Can not watch the same property.");
                    }
                    // For example, LoadControl("B", c, null, new[] { "A" }) records B under A, and
                    // OnParameterValidated then revalidates B whenever A reports Validated.
                    dependenciesByProperty.GetValueOrNew(watchedProperty).Add(propertyName);
                }

                // The property event is re-raised with the args as sender, while Reloaded is
                // re-raised with this loader as sender.
                args.PropertyValueChanged += (s, e) => PropertyValueChanged?.Invoke(s, e);
                args.Validated += OnParameterValidated;
                args.Reloaded += (s, e) => ControlReloaded?.Invoke(this, e);
            }
            else
            {
                control.Visible = false;
                if (label != null)
                {
                    label.Visible = false;
                }
            }
        }

        public string VerifyDeviceProperty(string propertyName)
        {
            // Inside a batch the cached messages are reused; otherwise each call runs a full
            // verification, and a property with no message gets null.
            var properties = currentPropertiesMessages ?? VerifyDeviceProperties();
            if (properties == null)
            {
                return null;
            }
            return properties.GetValueOrDefault(propertyName);
        }

        public void Reload()
        {
            try
            {
                // IsReloading stays true for the whole pass and is cleared in finally, even if
                // loading throws.
                IsReloading = true;

                LoadDeviceBinding();
                // Verification runs after the binding is reloaded, so messages describe the
                // reloaded binding.
                currentPropertiesMessages = VerifyDeviceProperties();

                foreach (var args in _parameters.Values)
                {
                    args.Reload();
                }
            }
            finally
            {
                currentPropertiesMessages = null;
                IsReloading = false;
            }

            // Sits outside the try, so a reload that throws never raises Reloaded.
            Reloaded?.Invoke(this, EventArgs.Empty);
        }

        public void Save(bool saveEditor = false, bool forceSave = false)
        {
            // Nothing is written unless saveEditor or forceSave is set, and saveEditor alone also
            // needs IsChanged: Save(true) with IsChanged false does nothing, while Save(false,
            // true) saves regardless.
            if (saveEditor | forceSave)
            {
                if (IsChanged | forceSave)
                {
                    // When the editor hands out no object to modify, the call returns without
                    // saving.
                    if (Editor.GetObjectToModify() != null)
                    {
                        Adapter.SaveDevice(DeviceBinding, SaveMode.Replace, GroupId);
                    }
                }

            }
        }

        /// <summary>
        /// True when any loaded property claims the position under the matching rule of
        /// GetParameterArgs(long).
        /// </summary>
        public bool CanSelect(long position)
        {
            return GetParameterArgs(position) != null;
        }

        public void Select(long position)
        {
            GetParameterArgs(position)?.Select();
        }
        #endregion

        #region Validation
        public void ValidateAll()
        {
            // Without the edited object nothing is validated and no verification runs.
            if (!ExistsObject)
            {
                return;
            }

            try
            {
                // One verification for the whole loop; VerifyDeviceProperty calls made during it
                // read this cached result.
                currentPropertiesMessages = VerifyDeviceProperties();
                foreach (var argument in _parameters.Values)
                {
                    argument.Validate();
                }
            }
            finally
            {
                currentPropertiesMessages = null;
            }
        }

        public void ValidateControl(string propertyName)
        {
            if (!ExistsObject)
            {
                return;
            }

            // For an unknown name FirstOrDefault yields a default pair whose Value is null, so
            // Validate is skipped.
            var param = _parameters.FirstOrDefault(p => p.Key == propertyName);
            param.Value?.Validate();
        }

        public void ValidateControl(Control control)
        {
            if (!ExistsObject)
            {
                return;
            }

            if (_parametersByControl.TryGetValue(control, out var arg))
            {
                arg.Validate();
            }
        }

        public void SuspendValidation(Control control)
        {
            // A control never passed to LoadControl is ignored.
            if (_parametersByControl.TryGetValue(control, out var arg))
            {
                arg.SuspendValidation();
            }
        }

        public void ResumeValidation(Control control)
        {
            if (_parametersByControl.TryGetValue(control, out var arg))
            {
                arg.ResumeValidation();
            }
        }

        public void SuspendAllValidation()
        {
            foreach (var arg in _parameters.Values)
            {
                arg.SuspendValidation();
            }
        }

        public void ResumeAllValidation()
        {
            foreach (var arg in _parameters.Values)
            {
                arg.ResumeValidation();
            }
        }
        #endregion

        #region Helper methods
        internal void RestoreDeviceBinding()
        {
            // Reloads the binding's data through the adapter and marks the form unchanged, so a
            // following Save(true) does not write.
            Adapter.ReloadDevice(DeviceBinding);
            IsChanged = false;
        }

        private void LoadDeviceBinding()
        {
            // Only the first binding the adapter returns is used; with none, GetType on the null
            // result throws, so the editor's object must yield at least one.
            var deviceBinding = Adapter.LoadDevices(Editor.GetObjectToRead()).FirstOrDefault();
            DeviceBindingType = deviceBinding.GetType();
            this.DeviceBinding = deviceBinding;
        }

        private ParameterArgs GetParameterArgs(string propertyName)
        {
            return _parameters.GetValueOrDefault(propertyName);
        }

        private ParameterArgs GetParameterArgs(long position)
        {
            // A ParameterArgs matches when its base position equals the split base and it has
            // either no offset, which accepts any offset, or the same offset; the first match
            // found while iterating is returned.
            PositionHelperWrapper.SplitPosition(position, out var basePosition, out var offset);
            foreach (var argsInfo in _parameters)
            {
                var args = argsInfo.Value;

                var positionId = args.PositionId;
                if (positionId != null && positionId.Position == basePosition && (positionId.Offset == null || positionId.Offset == offset))
                {
                    return args;
                }
            }
            return null;
        }
        #endregion

        #region device verification

        private Dictionary<string, string> VerifyDeviceProperties()
        {
            var deviceBinding = DeviceBinding;

            // Messages are grouped by property name and only the first of each group is kept, so
            // two messages for one property leave just the first.
            var messages = from devbindMessage in Adapter.VerifyDeviceProperties(deviceBinding)
                           let propertyName = devbindMessage.PropertyName
                           let message = devbindMessage.FullMessage
                           group message by propertyName;

            return messages.ToDictionary(g => g.Key, g => g.FirstOrDefault());
        }
        private bool VerifyParameterExists(IPropertyDescription propertyDescription)
        {
            if (propertyDescription == null)
            {
                return false;
            }

            // Checked against the editor's read object, so a property missing from that object is
            // not bound.
            var dataElement = Adapter.GetDataElement(DeviceBindingType, Editor.GetObjectToRead(), propertyDescription);
            return dataElement != null;
        }
        #endregion

        private void OnParameterValidated(object sender, PropertyEventArgs e)
        {
            var propertyName = e.PropertyName;
            // Only properties named as watched in some LoadControl call have dependents; the
            // others return without verifying.
            if (!dependenciesByProperty.TryGetValue(propertyName, out var dependencies))
            {
                return;
            }

            try
            {
                // Verified once for all dependents of this property.
                currentPropertiesMessages = VerifyDeviceProperties();
                foreach (var dependencyName in dependencies)
                {
                    // A dependent name with no loaded args is skipped.
                    if (_parameters.TryGetValue(dependencyName, out var args))
                    {
                        args.Validate();
                    }
                }
            }
            finally
            {
                currentPropertiesMessages = null;
            }
        }
    }
}
