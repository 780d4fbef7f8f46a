// Stands in for the host framework's TextUtilities: word bounds in a text.
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public static class TextUtilities
	{
		/// <summary>
		/// The offset where the word at nOffset starts; letters, digits, underscores and the given extra characters belong to a word.
		/// </summary>
		public static int FindWordStart(string stText, int nOffset, string stWordChars)
		{
			int nStart = Math.Min(Math.Max(nOffset, 0), stText.Length);
			while (nStart > 0 && IsWordChar(stText[nStart - 1], stWordChars))
				nStart--;
			return nStart;
		}

		/// <summary>
		/// The offset behind the end of the word at nOffset.
		/// </summary>
		public static int FindWordEnd(string stText, int nOffset, string stWordChars)
		{
			int nEnd = Math.Min(Math.Max(nOffset, 0), stText.Length);
			while (nEnd < stText.Length && IsWordChar(stText[nEnd], stWordChars))
				nEnd++;
			return nEnd;
		}

		private static bool IsWordChar(char c, string stWordChars)
		{
			return char.IsLetterOrDigit(c) || c == '_' || (stWordChars != null && stWordChars.IndexOf(c) >= 0);
		}
	}
}
