/*
 * Declares a serializable exception type with the usual constructors: empty, message only, and
 * message with inner exception.
 */
namespace Protocols.PreventModification
{
	using System;
	using System.Runtime.Serialization;

	[Serializable]
	public class PreventObjectModificationException : Exception
	{
		public PreventObjectModificationException()
		{
		}
		public PreventObjectModificationException(string message) : base(message)
		{
		}
		public PreventObjectModificationException(string message, Exception innerException) : base(message, innerException)
		{
		}
		/// <summary>
		/// Binary serialization calls this constructor to rebuild the exception from stored data.
		/// </summary>
		protected PreventObjectModificationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
