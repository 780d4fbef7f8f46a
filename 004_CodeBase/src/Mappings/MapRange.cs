namespace CodeBase.Mappings
{
    using System;
    using NetExtensions;

    /// <summary>
    /// Stores a variable mapping with all relevant information for a sorted mapping list.
    /// </summary>
    public class MapRange : IEquatable<MapRange>, IComparable<MapRange>, IComparable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MapRange" /> class.
        /// </summary>
        public MapRange(IMapRangeable owner, int group, int index, int size, string range)
            : this(owner, group, index, size, range, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MapRange" /> class.
        /// </summary>
        public MapRange(IMapRangeable owner, int group, int index, int size, string range, int minIndex, int maxIndex)
        {
            // Owner must not be null. Owner and Range take no part in equality, hashing or
            // ordering.
            Contracts.RequireArgNotNull<IMapRangeable>(owner, nameof(owner));
            this.Owner = owner;
            this.Group = group;
            this.Index = index;
            this.Size = size;
            this.Range = range;
            this.MinIndex = minIndex;
            this.MaxIndex = maxIndex;
        }

        /// <summary>
        /// Gets the owner of this map information.
        /// </summary>
        public IMapRangeable Owner { get; }

        /// <summary>
        /// Gets the base of this memory location.
        /// </summary>
        public int Group { get; }

        /// <summary>
        /// Gets the index of this memory location.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the size of this memory location.
        /// </summary>
        public int Size { get; }

        /// <summary>
        /// Gets the absolute address information of this memory location.
        /// </summary>
        public string Range { get; }

        /// <summary>
        /// Gets the minimum index of the underlying array or variable.
        /// </summary>
        public int MinIndex { get; }

        /// <summary>
        /// Gets the maximum index of the underlying array or variable.
        /// </summary>
        public int MaxIndex { get; }

        /// <summary>
        /// Equality comparator.
        /// </summary>
        /// <param name="left">First operand. May not be <c>null</c>.</param>
        /// <param name="right">Second operand. May not be <c>null</c>.</param>
        /// <returns>True when both operands are deemed equal.</returns>
        public static bool operator ==(MapRange left, MapRange right)
        {
            // Two null operands are equal. A null left operand is never equal to a non-null right
            // one.
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Inequality comparator.
        /// </summary>
        /// <param name="left">First operand. May not be <c>null</c>.</param>
        /// <param name="right">Second operand. May not be <c>null</c>.</param>
        /// <returns>True when both operands are deemed non-equal.</returns>
        public static bool operator !=(MapRange left, MapRange right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Smaller comparator.
        /// </summary>
        /// <param name="left">First operand. May not be <c>null</c>.</param>
        /// <param name="right">Second operand. May not be <c>null</c>.</param>
        /// <returns>True when <paramref name="left"/> is smaller than <paramref name="right"/>.</returns>
        public static bool operator <(MapRange left, MapRange right)
        {
            // left must not be null, since CompareTo is called on it.
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Larger comparator.
        /// </summary>
        /// <param name="left">First operand. May not be <c>null</c>.</param>
        /// <param name="right">Second operand. May not be <c>null</c>.</param>
        /// <returns>True when <paramref name="left"/> is larger than <paramref name="right"/>.</returns>
        public static bool operator >(MapRange left, MapRange right)
        {
            return left.CompareTo(right) > 0;
        }

        /// <summary>
        /// Smaller or equal comparator.
        /// </summary>
        /// <param name="left">First operand. May not be <c>null</c>.</param>
        /// <param name="right">Second operand. May not be <c>null</c>.</param>
        /// <returns>True when <paramref name="left"/> is smaller than or equal to <paramref name="right"/>.</returns>
        public static bool operator <=(MapRange left, MapRange right)
        {
            // This uses full equality, not CompareTo. With equal Index but a different Size,
            // CompareTo returns 0 and yet this returns false.
            return left == right || left < right;
        }

        /// <summary>
        /// Larger or equal comparator.
        /// </summary>
        /// <param name="left">First operand. May not be <c>null</c>.</param>
        /// <param name="right">Second operand. May not be <c>null</c>.</param>
        /// <returns>True when <paramref name="left"/> is larger than or equal to <paramref name="right"/>.</returns>
        public static bool operator >=(MapRange left, MapRange right)
        {
            return left == right || left > right;
        }

        /// <inheritdoc/>
        public int CompareTo(object obj)
        {
            // An object that is not a MapRange is treated as null and sorts before this instance
            // (result 1).
            return this.CompareTo(obj as MapRange);
        }

        /// <inheritdoc/>
        public int CompareTo(MapRange other)
        {
            if (other is null)
            {
                // null sorts before any MapRange.
                return 1;
            }

            // Order is by Index only. Group, Size and the min/max indices do not affect sorting,
            // so a zero result does not imply Equals.
            return this.Index.CompareTo(other.Index);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as MapRange);
        }

        /// <inheritdoc/>
        public bool Equals(MapRange other)
        {
            if (other is null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality covers Group, Index, Size, MinIndex and MaxIndex. Two ranges differing only
            // in Owner or Range are equal.
            return this.Group == other.Group && this.Index == other.Index && this.Size == other.Size && this.MinIndex == other.MinIndex && this.MaxIndex == other.MaxIndex;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The hash uses the same five fields as Equals, so equal ranges always hash alike.
            return (this.Group, this.Index, this.Size, this.MinIndex, this.MaxIndex).GetHashCode();
        }
    }
}
