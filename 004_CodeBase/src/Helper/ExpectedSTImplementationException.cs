namespace CodeBase.Helper
{
    using System;

    /// <summary>
    /// Thrown when an object has no embedded ST implementation where one is needed.
    /// </summary>
    public class ExpectedSTImplementationException : InvalidOperationException
    {
        public ExpectedSTImplementationException()
            : base("The object doesn't have an embedded ST implementation object.")
        {
        }
    }
}
