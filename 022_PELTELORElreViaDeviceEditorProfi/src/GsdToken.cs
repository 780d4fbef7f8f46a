/*
 * Holds one scanner token as its text and type, both fixed at construction; the shared EndOfLine
 * and Whitespace instances are returned for those token kinds.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Stores a token from a GSD file.
	/// </summary>
	internal class GsdToken
	{
		private readonly string _string;
		private readonly GsdTokenType _type;

		internal static readonly GsdToken EndOfLine = new GsdToken("", GsdTokenType.EndOfLine);
		internal static readonly GsdToken Whitespace = new GsdToken("\t", GsdTokenType.Whitespace);

		internal GsdToken(string st, GsdTokenType type)
		{
			_string = st;
			_type = type;
		}

		internal string String
		{
			get { return _string; }
		}

		internal GsdTokenType TokenType
		{
			get { return _type; }
		}
	}
}
