/*
 * Base type for this namespace's XML errors; it derives from System.Exception, not from
 * System.Xml.XmlException, despite sharing that name.
 */
using System;
using System.Runtime.Serialization;


namespace Utility.Xml.Exceptions {

	[Serializable]
	public class XmlException : Exception {

		public XmlException() {}

		public XmlException(String message) : 
			base(message) {}

		public XmlException(String message, Exception innerException) : 
			base(message, innerException) {}

		/// <summary>
		/// Lets subclasses restore their state when deserialized.
		/// </summary>
		protected XmlException(SerializationInfo serializationInfo, StreamingContext streamingContext) :
			base(serializationInfo, streamingContext) {}

	}

}
