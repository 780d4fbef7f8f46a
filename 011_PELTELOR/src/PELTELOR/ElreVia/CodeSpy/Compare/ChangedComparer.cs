/// <summary>
/// This class customizes the Windows sorting process to be understanding for code compiling Objects.
/// It is a advanced version of the Win List Item Comparer
/// 
///</summary>
using System;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// List Item comparing mechanism for Compare Layout
    /// <remarks>
    /// This method uses a a comparer in a comparer. We move along the comparers according to theselected column
    /// Also customized for special needs of code compiling Objects.
    /// </remarks>
    /// </summary>
    internal class ChangedComparer : System.Collections.IComparer
    {
        private ChangedComparer _comparer2ndLevel;
        private int _iColumn = -1;
        private bool _bAscending = true;

        #region Constructor
        /// <summary>
        /// Any column other than 0 gets a second-level comparer on column 0 ascending, so rows that
        /// tie are ordered by column 0.
        /// </summary>
        internal ChangedComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
            if (iColumnIndex != ChangedNode.COLIDX_POU)
            {
                // Column 0 itself has no second level, which keeps this nesting to one extra
                // comparer.
                _comparer2ndLevel = new ChangedComparer(ChangedNode.COLIDX_POU, true);
            }
        }
        #endregion Constructor

        #region IComparer
        public Int32 Compare(Object o1, Object o2)
        {
            int iResult = 0;

            // Same reference means equal, and this skips the casts for that case.
            if (o1 == o2) { return 0; }

            ChangedNode LHS = (ChangedNode)o1;
            ChangedNode RHS = (ChangedNode)o2;

            bool bStringCompare = false;
            bool bNumericCompare = false;
            String s1 = String.Empty;
            String s2 = String.Empty;
            int n1 = 0;
            int n2 = 0;

            // Columns 0 and 1 must hold strings and 2 to 4 must hold ints; any other index throws.
            switch (_iColumn)
            {
                case ChangedNode.COLIDX_POU:
                case ChangedNode.COLIDX_LIBPOU:                
                    s1 = (String)LHS.GetValue(_iColumn);
                    s2 = (String)RHS.GetValue(_iColumn);
                    bStringCompare = true;                
                    break;
                case ChangedNode.COLIDX_CODESIZE1:                
                case ChangedNode.COLIDX_CODESIZE2:                    
                case ChangedNode.COLIDX_DELTSIZE:                
                    n1 = (int)LHS.GetValue(_iColumn);
                    n2 = (int)RHS.GetValue(_iColumn);
                    bNumericCompare = true;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }

            if (bNumericCompare)
            {
                if (_bAscending)
                {
                    iResult = n1.CompareTo(n2);
                }
                else
                {
                    // Descending order swaps the operands rather than negating, so no negation of
                    // a result can overflow.
                    iResult = n2.CompareTo(n1);
                }
            }
            if (bStringCompare)
            {
                if (_bAscending)
                {
                    // String.CompareTo is culture-sensitive, so the row order can vary with the
                    // current culture.
                    iResult = s1.CompareTo(s2);
                }
                else
                {
                    iResult = s2.CompareTo(s1);
                }
            }

            //If "equal", we sort by the next level.
            if (iResult == 0 && _comparer2ndLevel != null)
            {
                // The tie-break always runs ascending, even when the primary column is sorted
                // descending.
                iResult = _comparer2ndLevel.Compare(o1, o2);
            }
            return iResult;
        }
        #endregion IComparer

    }

}
