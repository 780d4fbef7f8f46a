using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary {
    /// <summary>
    /// Comparer for the object pool.
    /// </summary>
    public class ODObjectComparer : IComparer {
        #region IComparer Members
        /// <summary>
        /// Compares two objects for ordering in the sorted object pool.
        /// </summary>
        /// <param name="x">object x </param>
        /// <param name="y">object y </param>
        /// <returns>It Returns
        ///	  Less than zero : x is less than y.
        ///	  Zero : x equals y.
        ///	  Greater than zero : x is greater than y.  </returns>
        public int Compare(object x, object y) {
            // The comparison is left to x; when x is not an IODObject, the result is equal.
            if (x is IODObject)
                return (x as IODObject).CompareTo(y);
            return 0;
        }
        #endregion
    }
}
