using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Represents a Pou or Library with its changed Variables and Disassembly
    /// </summary>
    public class ChangedSignature
    {
        #region Properties
        /// <summary>
        /// The literal text "null" marks an unset value; FullName tests for this exact string, so a
        /// real null or empty parent name would be joined with a leading dot.
        /// </summary>
        internal string NamePOUParent { get; set; } = "null";
        internal string NamePOU { get; set; } = "null";
        internal string Library { get; set; } = "null";
        internal int CodeSizeOld { get; set; } = -1;
        internal int CodeSizeNew { get; set; } = -1;
        #endregion

        #region Contructors
        /// <summary>
        /// All three lists start empty, so a fresh instance reports no details until the lists are
        /// filled.
        /// </summary>
        internal ChangedSignature()
        {
            this.ChangedVariables = new List<ChangedVar>();
            this.DisassemblyOld = new List<STCodeLine>();
            this.DisassemblyNew = new List<STCodeLine>();
        }
        #endregion

        #region Methods
        /// <summary>
        /// With parent "FB_A" and name "M1" this gives "FB_A.M1"; without a parent it is just the
        /// POU name.
        /// </summary>
        internal string FullName
        {
            get
            {
                if (NamePOUParent == "null")
                {
                    return NamePOU;
                }
                else
                {
                    return NamePOUParent + "." + NamePOU;
                }
            }
        }
        #endregion

        #region Public
        /// <summary>
        /// List with changed Variables
        /// </summary>
        public List<ChangedVar> ChangedVariables { get; set; }
        /// <summary>
        /// List of Declaration and Disassembly lines in old file
        /// </summary>
        internal List<STCodeLine> DisassemblyOld { get; set; }
        /// <summary>
        /// List of Declaration and Disassembly lines in modified file
        /// </summary>
        internal List<STCodeLine> DisassemblyNew { get; set; }
        /// <summary>
        /// Does any Disassembly exist?
        /// </summary>
        internal bool DisassemblyExists
        {
            get
            {
                // A null list counts as empty, so either side having lines is enough.
                if ((DisassemblyOld != null && DisassemblyOld.Count > 0) || (DisassemblyNew != null && DisassemblyNew.Count > 0))
                    return true;

                return false;
            }
        }
        /// <summary>
        /// Does it contain changed Variables?
        /// </summary>
        internal bool ChangedVariablesExist
        {
            get { return ChangedVariables != null && ChangedVariables.Count > 0; }
        }
        /// <summary>
        /// Does the underlying CompilerObject contain any Details?
        /// </summary>
        internal bool ContainsDetails
        {
            // Same test as ChangedVariablesExist, repeated inline.
            get { return DisassemblyExists || (ChangedVariables != null && ChangedVariables.Count > 0); }
        }
        #endregion

        #region Helpers for the Report
        internal string FileNameOld { get; set; }

        internal string FileNameNew { get; set; }
        #endregion
    }
}
