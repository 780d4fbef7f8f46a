using System;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Extends the AbstractExportableTableModel by the feature
    /// to sort by columns just by clicking the column (as the old implementation
    /// did).
    /// </summary>
    public abstract class AbstractSortableExportableTableModel : AbstractExportableTableModel
    {
        /// <summary>
        /// One state per column. Only the column sorted last holds Ascending or Descending. All
        /// others are reset to Unknown.
        /// </summary>
        private ESortState[] _arrSortStatus;

        /// <summary>
        /// Returns a column comparer. It is used to sort this model by columns.
        /// </summary>
        /// <param name="iSortByWhichColumn">index of the column to sort by</param>
        /// <param name="bAscending">sort direction</param>
        /// <returns></returns>
        internal abstract IComparer GetComparer(int iSortByWhichColumn, bool bAscending);
        /// <summary>
        /// This method creates the internal sorting status structure which provides
        /// alternating sorting.
        /// 
        /// Note: Call this constructor in case, that you set new columns after the initiation
        /// of the instance.
        /// </summary>
        /// <param name="iCountColumns"></param>
        internal AbstractSortableExportableTableModel(int iCountColumns)
        {
            // The column count is fixed at construction. Sorting by a column at or beyond this
            // count is silently ignored.
            _arrSortStatus = new ESortState[iCountColumns];
            for (int i = 0; i < iCountColumns; i++)
            {
                _arrSortStatus[i] = ESortState.Unknown;
            }
        }
        /// <summary>
        /// This method sorts this model by column. If this method is called several
        /// times, the sort order toggles.
        /// </summary>
        /// <param name="iColumnIndex">index of the column to sort for</param>
        internal void SortByColumn(int iColumnIndex)
        {
            if (iColumnIndex < 0 || iColumnIndex >= _arrSortStatus.Length)
            {
                return;
            }
            ESortState eSortState = _arrSortStatus[iColumnIndex];
            bool bIsAscending = false;
            // The first click, or the click after a descending sort, sorts ascending. The next
            // click on that column sorts descending. Switching columns always starts ascending
            // again.
            if (eSortState == ESortState.Unknown || eSortState == ESortState.Descending)
            {
                bIsAscending = true;
            }
            for (int i = 0; i < _arrSortStatus.Length; i++)
            {
                _arrSortStatus[i] = ESortState.Unknown;
            }
            if (bIsAscending)
            {
                _arrSortStatus[iColumnIndex] = ESortState.Ascending;
            }
            else
            {
                _arrSortStatus[iColumnIndex] = ESortState.Descending;
            }
            // Sorts from the sentinel. The false argument is passed through to the underlying
            // model's Sort.
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, GetComparer(iColumnIndex, bIsAscending));
        }
        /// <summary>
        /// This method sorts this model by column.
        /// </summary>
        /// <param name="iColumnIndex">index of the column to sort for</param>
        /// <param name="bAscending">sort direction</param>
        internal void SortByColumn(int iColumnIndex, bool bAscending)
        {
            // Same as the toggling overload, except the direction is given and the stored state is
            // overwritten with it.
            if (iColumnIndex < 0 || iColumnIndex >= _arrSortStatus.Length)
            {
                return;
            }
            // Reset all Unknown
            for (int i = 0; i < _arrSortStatus.Length; i++)
            {
                _arrSortStatus[i] = ESortState.Unknown;
            }
            if (bAscending)
            {
                _arrSortStatus[iColumnIndex] = ESortState.Ascending;
            }
            else
            {
                _arrSortStatus[iColumnIndex] = ESortState.Descending;
            }
            UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, GetComparer(iColumnIndex, bAscending));
        }
    }
}
