namespace CodeBase.Helper
{
    using System;

    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Class that holds oem values of the different <see cref="Type"/>'s.
    /// </summary>
    internal class SplittedOemValues
    {
        private List<string> values;

        private List<Range> ranges;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplittedOemValues"/> class.
        /// </summary>
        /// <param name="oemValue">The oem value string.</param>
        /// <exception cref="ArgumentException">In case of unexpected values.</exception>
        public SplittedOemValues(string oemValue)
        {
            this.values = new List<string>();
            this.ranges = new List<Range>();

            if (!string.IsNullOrEmpty(oemValue))
            {
                // Empty elements, e.g. from a trailing ';', are kept as empty values.
                foreach (string element in oemValue.Split(new[] { ';' }).ToArray())
                {
                    // Any element with '-' is read as a range, so a negative single value like
                    // "-5" goes to Range and throws there.
                    if (element.Contains('-'))
                    {
                        this.ranges.Add(new Range(element));
                    }
                    else
                    {
                        this.values.Add(element);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public string[] Values
        {
            get
            {
                // A copy is returned each time, so callers cannot change the stored list.
                return this.values.ToArray();
            }
        }

        /// <summary>
        /// Gets the ranges.
        /// </summary>
        /// <value>
        /// The ranges.
        /// </value>
        public Range[] Ranges
        {
            get
            {
                return this.ranges.ToArray();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get
            {
                // Exactly one fixed value and no ranges leaves nothing to choose, which is treated
                // as read only.
                return this.Values.Length == 1 && this.Ranges.Length == 0;
            }
        }
    }
}
