namespace CodeBase.Gvl
{
    using System.Globalization;

    /// <summary>
    /// Defines a type holding two integer values.
    /// </summary>
    public class ArrayDimensionPair
    {
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="firstIndex">The first element of the pair.</param>
        /// <param name="secondIndex">The second element of the pair.</param>
        public ArrayDimensionPair(int firstIndex, int secondIndex)
        {
            // Invariant culture keeps the bounds as plain digits, as declaration text needs.
            CultureInfo ci = CultureInfo.InvariantCulture;

            FirstIndex = firstIndex.ToString(ci);
            SecondIndex = secondIndex.ToString(ci);
        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="firstIndex">The first element of the pair.</param>
        /// <param name="secondIndex">The second element of the pair.</param>
        public ArrayDimensionPair(string firstIndex, string secondIndex)
        {
            // Strings are kept as given, so a bound can be a constant name rather than a number.
            FirstIndex = firstIndex;
            SecondIndex = secondIndex;
        }

        /// <summary>
        /// Gets or sets the first element of the pair.
        /// </summary>
        public string FirstIndex { get; set; }

        /// <summary>
        /// Gets or sets the second element of the pair.
        /// </summary>
        public string SecondIndex { get; set; }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Produces the range form of a declaration, for example 0 and 9 give "0..9".
            CultureInfo ci = CultureInfo.InvariantCulture;
            return string.Format(ci, "{0}..{1}", FirstIndex, SecondIndex);
        }
    }
}
