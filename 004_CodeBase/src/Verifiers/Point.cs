using System;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Represents a connection point.
    /// </summary>
    public class Point
    {        /// <summary>
        /// Initializes a new instance of the <see cref="Point"/> class.
        /// </summary>
        /// <param name="bindingType">Type of binding.</param>
        /// <param name="variableName">Bound variable.</param>
        /// <param name="size">Size of bound variable.</param>
        /// <param name="index">The index.</param>
        public Point(Type bindingType, string variableName, int size, int? index)
        {
            // Size is what PointsVerifier adds up; a null index is a separate key from any
            // numbered index.
            BindingType = bindingType;
            VariableName = variableName;
            Size = size;
            Index = index;
        }

        /// <summary>
        /// Gets or sets BindingType.
        /// </summary>
        public Type BindingType { get; private set; }

        /// <summary>
        /// Gets or sets the name of the bound variable.
        /// </summary>
        public string VariableName { get; private set; }

        /// <summary>
        /// Gets or sets Size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public int Size { get; private set; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int? Index { get; private set; }

    }

}
