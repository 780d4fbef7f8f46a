using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using System;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.Nodes
{
    /// <summary>
    /// This class is the main node for a cross reference, where the POU name, library and the POU access are stored.
    /// </summary>
    internal sealed class CrossRefNode : ITreeTableNode2
    {
        /// <summary>
        /// These indices must stay in step with the column order set up in
        /// CrossReferencesTableModel.
        /// </summary>
        internal const int COLIDX_POU = 0;
        internal const int COLIDX_LIBRARY = 1;
        internal const int COLIDX_ACCESS = 2;

        private int _iSignatureId = 0;
        private string _stPouName = null;
        private string _stLibraryPath = null;
        private AccessFlag _eAccessFlag;
        private ILMCompiledApplicationSet _lmCompiledApplicationSet = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lmCompiledApplicationSet">The list of ILMCompiledApplication of the pouSetNode.</param>
        /// <param name="iSignId">A signature id of a POU.</param>
        /// <param name="eAccessFlag">Is the pou called or declared?</param>
        internal CrossRefNode(ILMCompiledApplicationSet lmCompiledApplicationSet, int iSignId,
           AccessFlag eAccessFlag)
        {
            _lmCompiledApplicationSet = lmCompiledApplicationSet;
            _iSignatureId = iSignId;
            _eAccessFlag = eAccessFlag;

            // Name and library are resolved once, at construction; later changes to the compiled
            // application set are not reflected in this node.
            _stPouName = CrossReferenceUtils.CreateCompletePOUName(lmCompiledApplicationSet, iSignId, out _stLibraryPath);
        }

        internal string PouName
        {
            get
            {
                return _stPouName;
            }
        }

        #region ITreeTableNode2 Members

        #region ITreeTableNode members

        /// <summary>
        /// Returns the value of the specified column for the node.
        /// </summary>
        /// <param name="nColumnIndex">A zero-based index of a column in the TreeTableModel.</param>
        /// <returns>The value of the column for the node.</returns>
        /// <exception cref="ArgumentOutOfRangeException">When the column index is out of the underlying table model, an 
        /// exception is thrown.</exception>
        public object GetValue(int nColumnIndex)
        {
            // Any column index other than the three defined ones throws.
            switch (nColumnIndex)
            {
                case CrossRefNode.COLIDX_POU:
                    return _stPouName;
                case CrossRefNode.COLIDX_LIBRARY:
                    return _stLibraryPath;
                case CrossRefNode.COLIDX_ACCESS:
                    string stAccess = null;
                    switch (_eAccessFlag)
                    {
                        case AccessFlag.CallAccess:
                            stAccess = Strings.CrossReferencesAccessCall;
                            break;

                        case AccessFlag.DeclareAccess:
                            stAccess = Strings.CrossReferencesAccessDeclaration;
                            break;

                        // Every flag other than call or declare, including the default used for
                        // variable references, is shown as plain access.
                        default:
                            stAccess = Strings.CrossReferencesAccessAccess;
                            break;
                    }
                    return stAccess;
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Sets the node's value of the specified column.
        /// </summary>
        /// <param name="nColumnIndex">A zero-based index of a column in the TableModel</param>
        /// <param name="value">The value to set as the node's value of the column at columnIndex.</param>
        /// <exception cref="InvalidOperationException">This exception is thrown when the cell is not editable.</exception>
        public void SetValue(int nColumnIndex, object value)
        {
            // Always throws, regardless of column; IsEditable returning false for every column
            // keeps the table from calling this.
            throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// Returns the child index of the specified node.
        /// </summary>
        /// <param name="node">A node.</param>
        /// <returns>The node's child index.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // no children
            return -1;
        }

        /// <summary>
        /// Swap children.
        /// </summary>
        /// <param name="nIndex1">Index of the first child.</param>
        /// <param name="nIndex2">Index of the second child.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Has no children --> do nothing!
        }

        /// <summary>
        /// Returns the child node at the specified index.
        /// </summary>
        /// <param name="nIndex">A zero-based index for a child node.</param>
        /// <returns>A child node corresponding to the index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">If there is no child node at the specified index, an exception is thrown.</exception>
        public ITreeTableNode GetChild(int nIndex)
        {
            // no children
            throw new ArgumentOutOfRangeException("nIndex");
        }

        /// <summary>
        /// Returns true if the specified node is considered to have children nodes. 
        /// </summary>
        public bool HasChildren
        {
            get
            {
                // no children
                return false;
            }
        }

        /// <summary>
        /// Returns the number of children nodes.
        /// </summary>
        public int ChildCount
        {
            get
            {
                // no children
                return 0;
            }
        }

        /// <summary>
        /// Returns whether the specified cell  is editable. 
        /// </summary>
        /// <param name="nColumnIndex">A zero-based index of a column in the TableModel.</param>
        /// <returns>True if the specified cell is editable.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns the node's parent node.
        /// </summary>
        /// <remarks>The root node should return null.</remarks>
        public ITreeTableNode Parent
        {
            get
            {
                // Always null, since every node is added as a root.
                return null;
            }
        }
        #endregion // ITreeTableNode members
        /// <summary>
        /// Returns the tooltip text for a given column. This node provides no tooltip, so an empty string is returned.
        /// </summary>
        /// <param name="nColumnIndex">A zero-based index of a column in the TableModel.</param>
        /// <returns>The tool tip text.</returns>
        public string GetToolTipText(int nColumnIndex)
        {
            return string.Empty;
        }
        #endregion // ITreeTableNode2 Members
    }
}
