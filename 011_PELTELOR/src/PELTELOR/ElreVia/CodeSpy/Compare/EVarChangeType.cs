namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Defines the type of change that can occur between two variables.
    /// </summary>
    internal enum EVarChangeType
    {
        /// <summary>
        /// Determines that no change has occured.
        /// </summary>
        None = 0,

        /// <summary>
        /// Determines that the variable's type has changed.
        /// </summary>
        Change,

        /// <summary>
        /// Determines that a variable has been added.
        /// </summary>
        Add,

        /// <summary>
        /// Determines that a valriable has been deleted.
        /// </summary>
        Delete
    }
}
