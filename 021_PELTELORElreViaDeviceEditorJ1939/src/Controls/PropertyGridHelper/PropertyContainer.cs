/*
 * Holds CustomProperty objects keyed by their Key and presents them to a PropertyGrid. The grid
 * calls GetProperties with attributes and gets a CustomPropertyDescriptor for each property whose
 * IsVisible is true. Add subscribes the container to each property's changing and changed events,
 * and Remove detaches them, so handlers on the container hear about edits with the container as
 * sender. The remaining descriptor members return the default reflected information for the
 * dictionary object itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// Carries the property that has just taken its new value; it is fixed at construction and
    /// exposed read-only.
    /// </summary>
    public class PropertyValueChangedEventArgs : EventArgs
    {
        public PropertyValueChangedEventArgs(CustomProperty Property)
        {
            _ChangedProperty = Property;

        }
        private CustomProperty _ChangedProperty;
        public CustomProperty ChangedProperty
        {
            get
            {
                return _ChangedProperty;

            }
        }
    }


    /// <summary>
    /// A dictionary keyed by CustomProperty.Key that also acts as a type descriptor, so a
    /// PropertyGrid shows its entries as properties. Each contained property's change event is
    /// raised again as this container's event.
    /// </summary>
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

        public CustomProperty Property { get; set; }

        public object NewValue { get; set; }

        public bool Cancel { get; set; }
    }


    public class PropertyContainer : Dictionary<UInt32/*Key*/, CustomProperty/*Value*/>, ICustomTypeDescriptor
    {
        public event PropertyValueChangingHandler PropertyValueChanging;

        /// <summary>
        /// Passes the property's own argument object on, with the container as sender. Because the
        /// instance is shared, a Cancel or NewValue set by container subscribers is seen by the
        /// property that raised it. With no subscribers nothing happens.
        /// </summary>
        void Property_PropertyValueChanging(object sender, PropertyValueChangingEventArgs e)
        {
            if (PropertyValueChanging != null)
                PropertyValueChanging(this, e);
        }

        public event PropertyValueChangedHandler PropertyValueChanged;
        /// <summary>
        /// Derived classes can override this to intercept changes; with no handlers attached
        /// nothing is raised.
        /// </summary>
        protected virtual void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            if (PropertyValueChanged != null)
                PropertyValueChanged(this, e);
        }

        /// <summary>
        /// The key comes from Property.Key. A duplicate key makes Dictionary.Add throw before any
        /// subscription, so the existing entry keeps its handlers. Entries stored through the
        /// inherited indexer or the two-argument Add get no subscriptions.
        /// </summary>
        public void Add(CustomProperty Property)
        {
            base.Add(Property.Key, Property);
            Property.PropertyValueChanged += Property_PropertyValueChanged;
            Property.PropertyValueChanging += Property_PropertyValueChanging;
        }

        void Property_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            OnPropertyValueChanged(e);
        }


        /// <summary>
        /// Hides, rather than overrides, Dictionary.Remove, so it runs only when called through a
        /// PropertyContainer reference. A missing key, or a key mapped to null, returns false and
        /// leaves the dictionary unchanged.
        /// </summary>
        public new bool Remove(UInt32 uiKey)
        {
            CustomProperty removedProperty = null;

            this.TryGetValue(uiKey, out removedProperty);

            if (removedProperty != null)
            {
                removedProperty.PropertyValueChanged -= Property_PropertyValueChanged;
                removedProperty.PropertyValueChanging -= Property_PropertyValueChanging;
                return base.Remove(uiKey);
            }
            else
            {
                return false;
            }
        }

        #region ICustomTypeDescriptor Members

        /// <summary>
        /// Passing true as noCustomTypeDesc makes TypeDescriptor use the default reflected
        /// description of this object instead of calling back into these ICustomTypeDescriptor
        /// methods, which would recurse.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Called to get the visible properties held by this container
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The order follows the dictionary's enumeration of Values. Hidden properties are
            // skipped, so an empty container, or one with no visible entries, yields an empty
            // collection. Attributes passed in by the grid are handed to every descriptor.
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();
            CustomProperty property = null;
            foreach (CustomProperty p in this.Values)
            {
                if (p.IsVisible)
                {
                    property = p;
                    properties.Add(new CustomPropertyDescriptor(ref property, attributes));
                }
            }

            return new PropertyDescriptorCollection(properties.ToArray());
        }

        /// <summary>
        /// Without an attribute filter this returns the reflected properties of the dictionary
        /// type, not the CustomProperty entries.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            return TypeDescriptor.GetProperties(this, true);
        }

        /// <summary>
        /// The container is reported as owner for every descriptor, including those built for its
        /// entries.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        #endregion ICustomTypeDescriptor Members
    }
}
