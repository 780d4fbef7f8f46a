/*
 * Marks a property as exportable; it carries no data and applies once per property.
 */
using System;

namespace ImportExport.Attributes
{
    [AttributeUsage(AttributeTargets.Property , AllowMultiple = false)]
    public sealed class ExportableAttribute : Attribute
    {
        public ExportableAttribute()
        {
        }
    }
}
