namespace CodeBase.Helper
{
    public static class SignatureHelper
    {
        /// <summary>
        /// Attribute value: implicit_init_function
        /// </summary>
        public const string AttributeImplicitInitFunction = "implicit_init_function";

        /// <summary>
        /// Attribute value: subsequent
        /// </summary>
        public const string AttributeSubsequent = "subsequent";
    }
}
