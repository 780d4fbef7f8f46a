// Stands in for the host framework's QuotingHelper: writes a text as an IEC string literal.
using System;
using System.Text;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public class QuotingHelper
	{
		private readonly bool _bWString;

		/// <summary>
		/// With bWString the literal is a WSTRING one, in double quotes.
		/// </summary>
		public QuotingHelper(bool bWString)
		{
			_bWString = bWString;
		}

		/// <summary>
		/// Quotes the text; the escape character, both quotes and control characters are written as $-escapes.
		/// </summary>
		public string QuoteLiteral(string stText)
		{
			char quote = _bWString ? '"' : '\'';
			StringBuilder sb = new StringBuilder();
			sb.Append(quote);
			foreach (char c in stText)
			{
				switch (c)
				{
					case '$': sb.Append("$$"); break;
					case '\'': sb.Append("$'"); break;
					case '"': sb.Append("$\""); break;
					case '\n': sb.Append("$N"); break;
					case '\r': sb.Append("$R"); break;
					case '\t': sb.Append("$T"); break;
					case '\f': sb.Append("$P"); break;
					default:
						if (c < ' ')
							sb.Append('$').Append(((int)c).ToString(_bWString ? "X4" : "X2"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append(quote);
			return sb.ToString();
		}
	}
}
