#pragma warning disable
namespace CodeBase.Mappings
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Thrown when the address field name of a watch variable could not be located.
    /// </summary>
    [Serializable]
    public class IncorrectFieldNameException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CodeBase.Mappings.IncorrectFieldNameException"/> class.
        /// </summary>
        public IncorrectFieldNameException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeBase.Mappings.IncorrectFieldNameException"/> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        public IncorrectFieldNameException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeBase.Mappings.IncorrectFieldNameException"/> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The exception that caused this exception.</param>
        public IncorrectFieldNameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeBase.Mappings.IncorrectFieldNameException"/> class.
        /// </summary>
        /// <param name="info">The serialization data.</param>
        /// <param name="context">The serialization context.</param>
        protected IncorrectFieldNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
#pragma warning restore
