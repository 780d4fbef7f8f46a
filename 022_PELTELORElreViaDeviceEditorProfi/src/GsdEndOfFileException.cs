/*
 * Signals an unexpected end of GSD input, with a default or given message, no error ID and line
 * -1.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	public class GsdEndOfFileException : GsdException
	{
		public GsdEndOfFileException() : 
			base("Unexpected EOF")
		{
		}

		public GsdEndOfFileException(string message) : 
			base(message)
		{
		}
	}
}
