namespace CodeBase.Helper
{
    /// <summary>
    /// Verifications Result.
    /// </summary>
    public enum VerificationsResult
    {
        /// <summary>
        /// No Error
        /// </summary>
        NoError,

        /// <summary>
        /// No Error
        /// </summary>
        Valid = NoError,

        /// <summary>
        /// Invalid Value
        /// </summary>
        InvalidValue,

        /// <summary>
        /// Out Of Range
        /// </summary>
        OutOfRange,

        /// <summary>
        /// Length Exceeded.
        /// </summary>
        LengthExceeded
    }
}
