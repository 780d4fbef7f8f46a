/*
 * Orders data locations by area, then by offset, then, unless IgnoreBit is set, by bit number. A
 * null location sorts before any non-null one, and two nulls are equal. Among locations with the
 * same area and offset, one that is not a bit location sorts before one that is.
 */
namespace CodeBase.Comparers
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;

    public class DataLocationComparer : IComparer<IDataLocation>
    {
        public DataLocationComparer()
            : this(false)
        {
        }

        /// <summary>
        /// With ignoreBit true, two locations with the same area and offset compare equal whatever
        /// their bit parts; the parameterless constructor passes false.
        /// </summary>
        public DataLocationComparer(bool ignoreBit)
        {
            IgnoreBit = ignoreBit;
        }

        public const int XIsEqualToY = 0;

        public const int XIsLessThanY = -1;

        public const int XIsGreaterThanY = 1;

        public bool IgnoreBit { get; }

        public int Compare(IDataLocation x, IDataLocation y)
        {
            bool xIsNull = x == null;
            bool yIsNull = y == null;
            if (xIsNull && yIsNull)
            {
                return DataLocationComparer.XIsEqualToY;
            }

            if (xIsNull)
            {
                return DataLocationComparer.XIsLessThanY;
            }

            if (yIsNull)
            {
                return DataLocationComparer.XIsGreaterThanY;
            }

            // Area and offset results are passed through from CompareTo unchanged, so callers
            // should test the sign rather than compare with the constants.
            int result = x.Area.CompareTo(y.Area);
            if (result != 0)
            {
                return result;
            }

            result = x.Offset.CompareTo(y.Offset);
            if (result != 0)
            {
                return result;
            }

            if (this.IgnoreBit)
            {
                return DataLocationComparer.XIsEqualToY;
            }

            return this.CompareBit(x, y); 
        }

        /// <summary>
        /// Example: at the same area and offset, a plain location sorts before a bit location with
        /// bit 3; bit locations with bits 3 and 5 compare by BitNr, so x=3 gives a negative result.
        /// </summary>
        private int CompareBit(IDataLocation x, IDataLocation y)
        {
            bool xHasNotBit = !x.IsBitLocation;
            bool yHasNotBit = !y.IsBitLocation;
            if (xHasNotBit && yHasNotBit)
            {
                return DataLocationComparer.XIsEqualToY;
            }

            if (xHasNotBit)
            {
                return DataLocationComparer.XIsLessThanY;
            }

            if (yHasNotBit)
            {
                return DataLocationComparer.XIsGreaterThanY;
            }

            return x.BitNr.CompareTo(y.BitNr);
        }
    }
}
