/*
 * Marks a class for device export under a table name, with an optional restricted-import flag and
 * an extra-data type, read back through its properties.
 */
using System;

namespace ImportExport.Attributes
{
    [AttributeUsage(AttributeTargets.Class , AllowMultiple = false)]
    public sealed class DeviceExportableAttribute : Attribute
    {
        public DeviceExportableAttribute(string tableName) 
        {  
            TableName = tableName;            
        }

        /// <summary>
        /// Chains to the one-argument constructor, so the other constructor leaves RestrictedImport
        /// false.
        /// </summary>
        public DeviceExportableAttribute(string tableName, bool restrictedImport) : this(tableName)
        {
            RestrictedImport = restrictedImport;
        }

        public string TableName { get; private set; }

        public bool RestrictedImport { get; private set; }

        public Type ExtraDataType { get; set; }
    }
}
