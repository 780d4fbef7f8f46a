// Stands in for the host framework's line scanner: it finds only where block comments, which may span lines, open and close; the ST scanner it is handed is not used.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[TypeGuid("{5B0C9E0A-3D52-4F4B-9A51-2E7C41D8A6F3}")]
	public class HostLineScanner : ILineScanner
	{
		public ILineScannerContext ScanLine(IScanner scanner, string stLine, ILineScannerContext context, bool bFillTokens, ref ILineScannerToken[] tokens)
		{
			string stCommentEnd = (context as Context)?.CommentEnd;
			char chString = '\0';
			for (int i = 0; i < stLine.Length; i++)
			{
				string stPair = i + 1 < stLine.Length ? stLine.Substring(i, 2) : string.Empty;
				if (stCommentEnd != null)
				{
					if (stPair == stCommentEnd)
					{
						stCommentEnd = null;
						i++;
					}
				}
				else if (chString != '\0')
				{
					if (stLine[i] == chString)
						chString = '\0';
				}
				else if (stLine[i] == '\'' || stLine[i] == '"')
					chString = stLine[i];
				else if (stPair == "//")
					break;
				else if (stPair == "(*" || stPair == "/*")
				{
					stCommentEnd = stPair == "(*" ? "*)" : "*/";
					i++;
				}
			}
			return new Context { CommentEnd = stCommentEnd };
		}

		private class Context : ILineScannerContext
		{
			public string CommentEnd;

			public TokenType IncompleteTokenType
			{
				get { return CommentEnd != null ? TokenType.Comment : TokenType.None; }
			}
		}
	}
}
