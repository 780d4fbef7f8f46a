/*
 * Marker attribute, at most once per class, with no data of its own.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class EverythingOrNothingAttribute : Attribute
    {
        public EverythingOrNothingAttribute() { }
    }
}
