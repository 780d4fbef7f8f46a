/*
 * Marker attribute for properties, at most one per property, carrying no data.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class InterfaceNameBindAttribute : Attribute
    {
        public InterfaceNameBindAttribute() { }
    }
}
