using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using System;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy
{
    /// <summary>
    /// Orders breakpoint rows by one table column, with columns 0 to 7 mapped to the node fields
    /// below.
    /// </summary>
    class BreakpointComparer : IComparer
    {
        #region members
        private int _iColumn = -1;
        private bool _bAscending = true;
        #endregion

        #region methods

        internal BreakpointComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }


        #endregion

        #region IComparer Members
        /// <summary>
        /// Both arguments must be BreakpointNode objects; any other type throws an
        /// InvalidCastException at the casts.
        /// </summary>
        public int Compare(object o1, object o2)
        {
            int iCompResult = 0;
            // Reference equality short-circuits, so the same node compares equal without reading
            // its fields.
            if (o1 == o2)
                return 0;

            BreakpointNode bpNode1 = (BreakpointNode)o1;
            BreakpointNode bpNode2 = (BreakpointNode)o2;
            string str1 = String.Empty;
            string str2 = String.Empty;
            string str3 = String.Empty;
            string str4 = String.Empty;
            string str5 = String.Empty;
            string str6 = String.Empty;
            string str7 = String.Empty;
            string str8 = String.Empty;
            string str9 = String.Empty;
            string str10 = String.Empty;
            string str11 = String.Empty;
            string str12 = String.Empty;
            string str13 = String.Empty;
            string str14 = String.Empty;
            string str15 = String.Empty;
            string str16 = String.Empty;
            switch (_iColumn)
            {
                case 0:
                    str1 = bpNode1.Index;
                    str2 = bpNode2.Index;
                    // Columns are compared as strings, not numbers, so "10" sorts before "9".
                    iCompResult = str1.CompareTo(str2);
                    break;
                case 1:
                    str3 = bpNode1.CodeOffset;
                    str4 = bpNode2.CodeOffset;
                    iCompResult = str3.CompareTo(str4);
                    break;
                case 2:
                    str5 = bpNode1.SP_Pos;
                    str6 = bpNode2.SP_Pos;
                    iCompResult = str5.CompareTo(str6);
                    break;
                case 3:
                    str7 = bpNode1.SP_Offset;
                    str8 = bpNode2.SP_Offset;
                    iCompResult = str7.CompareTo(str8);
                    break;
                case 4:
                    str9 = bpNode1.Length;
                    str10 = bpNode2.Length;
                    iCompResult = str9.CompareTo(str10);
                    break;
                case 5:
                    str11 = bpNode1.Assembly_Successors;
                    str12 = bpNode2.Assembly_Successors;
                    iCompResult = str11.CompareTo(str12);
                    break;
                case 6:
                    str13 = bpNode1.Successors;
                    str14 = bpNode2.Successors;
                    iCompResult = str13.CompareTo(str14);
                    break;
                case 7:
                    // StepInSuccessors is read through its string form, so it sorts by that text.
                    str15 = bpNode1.StepInSuccessors.GetStringRepresentation();
                    str16 = bpNode2.StepInSuccessors.GetStringRepresentation();
                    iCompResult = str15.CompareTo(str16);
                    break;
                default:
                    // A column index outside 0 to 7 is only detected here, on the first
                    // comparison, not in the constructor.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
            if (!_bAscending)
            {
                // Descending order negates the ascending result; for example, a result of 1
                // becomes -1.
                iCompResult = -iCompResult;
            }

            return iCompResult;
        }
        #endregion
    }
}
