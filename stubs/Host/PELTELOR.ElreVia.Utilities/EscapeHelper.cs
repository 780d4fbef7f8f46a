// Stands in for the host framework's EscapeHelper: it escapes the given characters (and the backslash) with a backslash, so a text fits one record.
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	public static class EscapeHelper
	{
		public static string Escape(string text, char[] characters)
		{
			if (text == null)
				return null;
			var sb = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (c == '\\')
					sb.Append(@"\\");
				else if (c == '\r' && characters.Contains(c))
					sb.Append(@"\r");
				else if (c == '\n' && characters.Contains(c))
					sb.Append(@"\n");
				else if (characters.Contains(c))
					sb.Append('\\').Append(c);
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
