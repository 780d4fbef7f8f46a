/*
 * Sorts BreakpointNode rows by one column, chosen at construction together with the sort
 * direction. Compare reads that column's value from each node as a string and compares them with
 * String.CompareTo. Numbers are therefore compared as text, not by value. The result is negated
 * for descending order. Column 7 is compared through the text that
 * StepInSuccessors.GetStringRepresentation returns.
 */
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy
{
    class BreakpointComparer : IComparer
    {
        #region members
        /// <summary>
        /// Column index to sort by, set by the constructor. Compare accepts 0 to 7 only.
        /// </summary>
        private int _iColumn = -1;
        private bool _bAscending = true;
        #endregion

        #region methods

        /// <summary>
        /// The column index is not checked here, so an index outside 0 to 7 fails only at the first
        /// Compare call.
        /// </summary>
        internal BreakpointComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }


        #endregion

        #region IComparer Members
        public int Compare(object o1, object o2)
        {
            int iCompResult = 0;
            // The same reference, including two nulls, counts as equal before any cast or property
            // read.
            if (o1 == o2)
                return 0;

            // An argument that is not a BreakpointNode makes this cast throw InvalidCastException.
            // A single null argument passes the cast but fails at the first property access.
            BreakpointNode bpNode1 = (BreakpointNode)o1;
            BreakpointNode bpNode2 = (BreakpointNode)o2;
            string stIndex1 = String.Empty;
            string stIndex2 = String.Empty;
            string stCodeOffset1 = String.Empty;
            string stCodeOffset2 = String.Empty;
            string stSPPos1 = String.Empty;
            string stSPPos2 = String.Empty;
            string stSPOffset1 = String.Empty;
            string stSPOffset2 = String.Empty;
            string stLength1 = String.Empty;
            string stLength2 = String.Empty;
            string stAssemblySuccessors1 = String.Empty;
            string stAssemblySuccessors2 = String.Empty;
            string stSuccessors1 = String.Empty;
            string stSuccessors2 = String.Empty;
            string stStepInSuccessors1 = String.Empty;
            string stStepInSuccessors2 = String.Empty;
            // The comparison is culture-sensitive and works on text, so a column value of "10"
            // sorts before "9" because '1' compares lower than '9'.
            switch (_iColumn)
            {
                case 0:
                    stIndex1 = bpNode1.Index;
                    stIndex2 = bpNode2.Index;
                    iCompResult = stIndex1.CompareTo(stIndex2);
                    break;
                case 1:
                    stCodeOffset1 = bpNode1.CodeOffset;
                    stCodeOffset2 = bpNode2.CodeOffset;
                    iCompResult = stCodeOffset1.CompareTo(stCodeOffset2);
                    break;
                case 2:
                    stSPPos1 = bpNode1.SP_Pos;
                    stSPPos2 = bpNode2.SP_Pos;
                    iCompResult = stSPPos1.CompareTo(stSPPos2);
                    break;
                case 3:
                    stSPOffset1 = bpNode1.SP_Offset;
                    stSPOffset2 = bpNode2.SP_Offset;
                    iCompResult = stSPOffset1.CompareTo(stSPOffset2);
                    break;
                case 4:
                    stLength1 = bpNode1.Length;
                    stLength2 = bpNode2.Length;
                    iCompResult = stLength1.CompareTo(stLength2);
                    break;
                case 5:
                    stAssemblySuccessors1 = bpNode1.Assembly_Successors;
                    stAssemblySuccessors2 = bpNode2.Assembly_Successors;
                    iCompResult = stAssemblySuccessors1.CompareTo(stAssemblySuccessors2);
                    break;
                case 6:
                    stSuccessors1 = bpNode1.Successors;
                    stSuccessors2 = bpNode2.Successors;
                    iCompResult = stSuccessors1.CompareTo(stSuccessors2);
                    break;
                case 7:
                    stStepInSuccessors1 = bpNode1.StepInSuccessors.GetStringRepresentation();
                    stStepInSuccessors2 = bpNode2.StepInSuccessors.GetStringRepresentation();
                    iCompResult = stStepInSuccessors1.CompareTo(stStepInSuccessors2);
                    break;
                default:
                    // Thrown for any column index other than 0 to 7.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
            // Negation turns the ascending order into descending: a result of -1 for "A" against
            // "B" becomes 1, so "B" comes first.
            if (!_bAscending)
            {
                iCompResult = -iCompResult;
            }

            return iCompResult;
        }
        #endregion
    }
}
