/*
 * Signals an unexpected XML value; unlike the two missing-item exceptions it has no XElement
 * constructor, so callers supply the whole message.
 */
using System;
using System.Runtime.Serialization;


namespace Utility.Xml.Exceptions {

	[Serializable]
	public class UnexpectedValueException : XmlException {

		public UnexpectedValueException() {}

		public UnexpectedValueException(String message) : 
			base(message) {}

		public UnexpectedValueException(String message, Exception innerException) : 
			base(message, innerException) {}

		/// <summary>
		/// Called by the runtime when deserializing an instance.
		/// </summary>
		protected UnexpectedValueException(SerializationInfo serializationInfo, StreamingContext streamingContext) :
			base(serializationInfo, streamingContext) {}

	}

}
