namespace CodeBase.Utils
{
    /// <summary>
    /// Helper class with formats of parameter constants.
    /// </summary>
    public static class ParameterConstants
    {
        /// <summary>
        /// std:STRING format string (case sensitive).
        /// </summary>
        public static readonly string StringStdType = "std:STRING";

        /// <summary>
        /// std:UINT format string (case sensitive).
        /// Use this format for parameter : Baud rate.
        /// </summary>
        public static readonly string UintStdType = "std:UINT";

        /// <summary>
        /// localTypes constant.
        /// </summary>
        public static readonly string LocalNamespace = "localTypes";

        /// <summary>
        /// Limits the described name of a array of specific size.
        /// </summary>
        /// <param name="customSize">Size of the custom array.</param>
        /// <returns>Array description with specific size.</returns>
        public static string CustomArraysizeStdType(int customSize)
        {
            // The upper bound is inclusive, so the declared array holds customSize + 1 elements.
            // For example 3 gives "std:ARRAY[0..3] OF STRING", which has 4 elements.
            return string.Format("std:ARRAY[0..{0}] OF STRING", customSize);
        }
    }
}
