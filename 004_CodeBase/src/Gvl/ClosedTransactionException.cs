/*
 * Defines a serializable exception type whose constructors only pass an optional message and inner
 * exception to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CodeBase.Gvl
{
    [Serializable]
    public class ClosedTransactionException : Exception
    {
        public ClosedTransactionException() { }

        public ClosedTransactionException(string message) : base(message) { }

        public ClosedTransactionException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Lets the serializer rebuild the exception from stored data.
        /// </summary>
        protected ClosedTransactionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
