/*
 * Models a closed interval of integers given by a start and a positive count, with containment and
 * overlap tests.
 */
namespace Utility
{
    using System;

    public class Range
    {
        public Range(int start, int count)
        {
            if (count <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(count), "The argument must be greater than zero.");
            }

            this.Start = start;
            // End is inclusive: start 5 and count 3 give End 7; checked makes an overflowing end
            // throw OverflowException instead of wrapping.
            this.End = checked(start + count - 1);
            this.Count = count;
        }

        public int Start { get; }

        public int End { get; }

        public int Count { get; }

        public bool Contains(int value)
            => this.Start <= value && !(value > this.End);

        public bool Contains(Range other)
            => this.Contains(other.Start) && this.Contains(other.End);

        /// <summary>
        /// The last clause covers other fully enclosing this, e.g. this 5..7 and other 4..9, where
        /// neither end of other lies inside this.
        /// </summary>
        public bool Intersects(Range other)
            => this.Contains(other.Start) || this.Contains(other.End) || other.Contains(this);

        public override string ToString()
            => $"Range: {this.Start} to {this.End}";
    }
}
