using System;

namespace Protocols.PreventModification
{
    /// <summary>
    /// Flags, so options can be combined with bitwise OR.
    /// </summary>
    [Flags]
    public enum ModificationOption
    {
        None    = 0b0000,
        Modify  = 0b0001,
        Rename  = 0b0010,
        Remove  = 0b0100,
        Edit    = 0b1000,
        /// <summary>
        /// Combines Edit and Modify, 8 + 1 = 9.
        /// </summary>
        EditOrModify = 0b1001,
        /// <summary>
        /// All four flags, 1 + 2 + 4 + 8 = 15.
        /// </summary>
        All     = 0b1111,
        /// <summary>
        /// Other names of the flags above, as callers use them.
        /// </summary>
        Off     = None,
        Delete  = Remove,
        Add     = Edit,
        ModifyText = Modify,
        RenameIdentifiers = Rename,
        ExportModify = Modify,
        SetModify = Edit
    }
}
