/*
 * Signals that an XML element lacks a required attribute; it derives from the shared XmlException
 * so one catch covers these errors.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;


namespace Utility.Xml.Exceptions {

	[Serializable]
	public class MissingAttributeException : XmlException {

		public MissingAttributeException() {}

		/// <summary>
		/// parentXml must not be null, because its Name is read to build the message.
		/// </summary>
		public MissingAttributeException(XElement parentXml, String name) :
			base(String.Format("Expected attribute '{0}' was not found in parent element '{1}'.", 
				name, parentXml.Name)) {}

		public MissingAttributeException(String message) : 
			base(message) {}

		public MissingAttributeException(String message, Exception innerException) : 
			base(message, innerException) {}

		protected MissingAttributeException(SerializationInfo serializationInfo, StreamingContext streamingContext) :
			base(serializationInfo, streamingContext) {}

	}

}
