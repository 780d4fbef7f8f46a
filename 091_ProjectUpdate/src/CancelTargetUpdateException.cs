/*
 * Declares an exception type that adds no fields or behaviour of its own and only passes a
 * message, an inner exception or serialized data on to System.Exception.
 */
using System.Runtime.Serialization;

namespace ProjectUpdate
{
    [System.Serializable]
    public class CancelTargetUpdateException : System.Exception
    {
        public CancelTargetUpdateException() { }
        public CancelTargetUpdateException(string message) : base(message) { }
        public CancelTargetUpdateException(string message, System.Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Rebuilds the exception from serialized data, which formatter-based serialization of a
        /// [Serializable] type needs.
        /// </summary>
        protected CancelTargetUpdateException(
            System.Runtime.Serialization.SerializationInfo serializationInfo,
            System.Runtime.Serialization.StreamingContext streamingContext) : base(serializationInfo, streamingContext) { }
    }
}
