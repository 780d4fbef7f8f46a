using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PropertyGridHelper
{
    /// <summary>
    /// Raised before a property takes NewValue. Cancel starts as false.
    /// </summary>
    public class PropertyValueChangingEventArgs : EventArgs
    {
        public PropertyValueChangingEventArgs(CustomProperty Property, object NewValue)
        {
            this.Property = Property;
            this.NewValue = NewValue;
        }

        /// <summary>
        /// Property of impacted object.
        /// </summary>
        public CustomProperty Property { get; set; }

        /// <summary>
        /// New value of the property.
        /// </summary>
        public object NewValue { get; set; }

        /// <summary>
        /// This parameter can be set to true to cancel the PropertyChanging event.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Raised after the change; carries only the changed property, not the old or new value.
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        public PropertyValueChangedEventArgs(CustomProperty Property)
        {
            this.ChangedProperty = Property;
        }

        public CustomProperty ChangedProperty { get; set; }
    }
}
