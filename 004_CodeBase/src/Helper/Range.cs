namespace CodeBase.Helper
{
    using System;

    /// <summary>
    /// Class to split OEM Ranges into multiple parts.
    /// </summary>
    public class Range
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Range"/> class.
        /// </summary>
        /// <param name="range">
        /// The range.
        /// </param>
        /// <exception cref="System.ArgumentException">
        /// Thrown if the input is not numeric.
        /// </exception>
        internal Range(string range)
        {
            // Only the first two parts are used; "1-2-3" ignores the third and "-5" gives an empty
            // minimum which fails to parse.
            string[] splitted = range.Split(new[] { '-' });

            string minValue = splitted[0];
            // A text without '-' throws IndexOutOfRangeException here, not ArgumentException;
            // SplittedOemValues only passes texts containing '-'.
            string maxValue = splitted[1];

            long result;

            // Parsing uses the current culture; no check is made that minimum is not above
            // maximum.
            if (long.TryParse(minValue, out result))
            {
                this.MinimumValue = result;
            }
            else
            {
                throw new ArgumentException("The ranges in OEM should be numeric, e.g. 0-10. ");
            }

            if (long.TryParse(maxValue, out result))
            {
                this.MaximumValue = result;
            }
            else
            {
                throw new ArgumentException("The ranges in OEM should be numeric, e.g. 0-10. ");
            }
        }

        /// <summary>
        /// Gets the minimum value of this range.
        /// </summary>
        /// <value>
        /// The minimum.
        /// </value>
        public long MinimumValue { get; private set; }

        /// <summary>
        /// Gets the maximum value of this range.
        /// </summary>
        /// <value>
        /// The maximum.
        /// </value>
        public long MaximumValue { get; private set; }
    }
}
