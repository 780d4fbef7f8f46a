using System;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
    /// <summary>
    /// Defines the ST Detail View options, which can be displayed.
    /// </summary>
    [Flags()]
    public enum ESTDisplayOptions
    {
        /// <summary>
        /// Display nothing.
        /// </summary>
        None = 0,

        /// <summary>
        /// Display calculated Sizes.
        /// </summary>
        Calculated_Sizes = 1,

        /// <summary>
        /// Display IDs.
        /// </summary>
        IDs = 2,

        /// <summary>
        /// Display locations.
        /// </summary>
        Location = 4,

        /// <summary>
        /// Display CRCs.
        /// </summary>
        CRC = 8,

        /// <summary>
        /// Display libraries.
        /// </summary>
        Library = 16,

        /// <summary>
        /// Display disassembly.
        /// </summary>
        Disassembly=32,

        /// <summary>
        /// Display all options.
        /// </summary>
        All = 63

    }
}
