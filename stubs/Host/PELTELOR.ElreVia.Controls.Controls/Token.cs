// Stands in for the host framework's Token: one coloured piece of a line in the source text editor.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public class Token
	{
		public const byte WHITESPACE = 1;
		public const byte TAB = 2;

		public Token(byte nType, int nOffset, int nLength)
		{
			Type = nType;
			Offset = nOffset;
			Length = nLength;
		}

		public byte Type { get; private set; }

		public int Offset { get; private set; }

		public int Length { get; private set; }
	}
}
