/*
 * Orders AggregatedNode rows by one column, chosen together with a direction when the comparer is
 * built. Compare reads both rows' cells through AggregatedNode.GetValue, unboxes them by the
 * column's type and compares them in the requested direction. On a tie, it passes the pair to an
 * ascending comparer on the first project or library column.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    internal class AggregatedComparer : IComparer
    {
        /// <summary>
        /// Tie-breaker, set only when sorting by a column other than the two project or library
        /// name columns; for those it stays null, so equal names compare as 0.
        /// </summary>
        private AggregatedComparer _comparer2ndLevel = null;
        private int _iColumn = -1;
        private bool _bAscending = true;

        internal AggregatedComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;

            // The nested comparer is built for COLIDX_PROJLIB1, so this test is false inside it
            // and the chain stops after one level. The index is not checked here; an unknown index
            // throws only on the first Compare.
            if (AggregatedNode.COLIDX_PROJLIB1 != iColumnIndex && AggregatedNode.COLIDX_PROJLIB2 != iColumnIndex)
            {
                // then create a second level comparer for AggregatedNode
                _comparer2ndLevel = new AggregatedComparer(AggregatedNode.COLIDX_PROJLIB1, true);
            }
        }

        #region IComparer Members
        public int Compare(object o1, object o2)
        {
            int iResult = 0;
            if (o1 == o2)
            {
                return 0;
            }

            // Both arguments must be AggregatedNode instances; any other type fails these casts.
            AggregatedNode row1 = (AggregatedNode)o1;
            AggregatedNode row2 = (AggregatedNode)o2;
            
            // The switch below sets exactly one of these flags, so only one of the four comparison
            // blocks runs.
            bool bStringResult = false;
            bool bIntResult = false;
            bool bBoolResult = false;
            bool bDoubleResult = false;

            string stValue1 = string.Empty;
            string stValue2 = string.Empty;
            int iValue1 = 0;
            int iValue2 = 0;
            double dValue1 = 0.0;
            double dValue2 = 0.0;

            switch (_iColumn)
            {
                case AggregatedNode.COLIDX_PROJLIB1:
                case AggregatedNode.COLIDX_PROJLIB2:
                    stValue1 = (string)row1.GetValue(_iColumn);
                    stValue2 = (string)row2.GetValue(_iColumn);
                    bStringResult = true;
                    break;

                // Booleans are compared as their text, so ascending puts "False" before "True".
                case AggregatedNode.COLIDX_SAMEVERSION:
                    stValue1 = ((bool)row1.GetValue(_iColumn)).ToString();
                    stValue2 = ((bool)row2.GetValue(_iColumn)).ToString();
                    bBoolResult = true;
                    break;

                case AggregatedNode.COLIDX_CODESIZE1:
                case AggregatedNode.COLIDX_CODESIZE2:
                case AggregatedNode.COLIDX_DELTA:
                    // The unboxing casts must match the exact types GetValue returns for each
                    // column; a different boxed type fails the cast.
                    iValue1 = (int)row1.GetValue(_iColumn);
                    iValue2 = (int)row2.GetValue(_iColumn);
                    bIntResult = true;
                    break;

                case AggregatedNode.COLIDX_PERCENTAGE:
                    dValue1 = (double)row1.GetValue(_iColumn);
                    dValue2 = (double)row2.GetValue(_iColumn);
                    bDoubleResult = true;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(@"nColumnIndex");
            }

            // Comparing double values
            if (bDoubleResult)
            {
                // Normal sorting
                if (_bAscending)
                {
                    iResult = dValue1.CompareTo(dValue2);
                }
                // Reverse sorting
                else
                {
                    iResult = dValue2.CompareTo(dValue1);
                }
            }

            // Comparing int values
            if (bIntResult)
            {
                // Normal sorting
                if (_bAscending)
                {
                    iResult = iValue1.CompareTo(iValue2);
                }
                // Reverse sorting
                else
                {
                    // Descending swaps the operands instead of negating the result: for values 3
                    // and 7, 7.CompareTo(3) is positive, so the row holding 3 sorts after the one
                    // holding 7.
                    iResult = iValue2.CompareTo(iValue1);
                }
            }

            // Comparing string values
            if (bStringResult)
            {
                // Normal sorting
                if (_bAscending)
                {
                    iResult = stValue1.CompareTo(stValue2);
                }
                // Reverse sorting
                else
                {
                    iResult = stValue2.CompareTo(stValue1);
                }
            }

            // Comparing bool values -> converted to string
            if (bBoolResult)
            {
                // Normal sorting
                if (_bAscending)
                {
                    iResult = stValue1.CompareTo(stValue2);
                }
                // Reverse sorting
                else
                {
                    iResult = stValue2.CompareTo(stValue1);
                }
            }

            // If the result is equal
            if (0 == iResult)
            {
                // Example: sorting by COLIDX_DELTA with both deltas 5 gives 0 above, so the rows
                // are ordered by their first project or library name, ascending even when the main
                // sort is descending.
                if (null != this._comparer2ndLevel)
                {
                    iResult = this._comparer2ndLevel.Compare(o1, o2);
                }
            }

            return iResult;
        }
        #endregion
    }
}
