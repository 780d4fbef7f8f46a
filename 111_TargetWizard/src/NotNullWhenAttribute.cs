using System;

namespace CodingIntegrityHelpers
{
    /// <summary>
    /// Tells the reader that an out parameter is not null when the method returns the given value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    public sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }
}
