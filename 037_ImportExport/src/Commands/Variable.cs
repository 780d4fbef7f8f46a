namespace ImportExport.Commands
{
    using System;

    /// <summary>
    /// One variable row of the CSV file, as read on import or written on export.
    /// </summary>
    public class Variable
    {
        public string SignatureName { get; set; }

        public string Scope { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string DataType { get; set; }

        public string Initialization { get; set; }

        public string Comment { get; set; }

        public string Attributes { get; set; }

        /// <summary>
        /// The object the declaration stands in; empty for variables the object inherits.
        /// </summary>
        public Guid SourcePositionGuid { get; set; }
    }
}
