/*
 * Defines a serializable exception type whose constructors only pass an optional message and inner
 * exception to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace CodeBase.Gvl
{
    [Serializable]
    public class OpenedTransactionException : Exception
    {
        public OpenedTransactionException() { }

        public OpenedTransactionException(string message) : base(message) { }

        public OpenedTransactionException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Lets the serializer rebuild the exception from stored data.
        /// </summary>
        protected OpenedTransactionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
