/*
 * Signals that an XML element lacks a required child element, and derives from the shared
 * XmlException like the missing-attribute case.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Linq;


namespace Utility.Xml.Exceptions {

	[Serializable]
	public class MissingElementException : XmlException {

		public MissingElementException() {}

		/// <summary>
		/// Formats name and parentXml.Name into the message, so parentXml must not be null.
		/// </summary>
		public MissingElementException(XElement parentXml, String name) :
			base(String.Format("Expected child element '{0}' was not found in parent element '{1}'.", 
				name, parentXml.Name)) {}

		public MissingElementException(String message) : 
			base(message) {}

		public MissingElementException(String message, Exception innerException) : 
			base(message, innerException) {}

		protected MissingElementException(SerializationInfo serializationInfo, StreamingContext streamingContext) :
			base(serializationInfo, streamingContext) {}

	}

}
