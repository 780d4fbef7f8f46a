// Stands in for the host framework's SyntaxErrorException: a script syntax error with the line, column and path it was found at.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public class SyntaxErrorException : Exception
	{
		public SyntaxErrorException(string stMessage, Exception innerException, int nLine, int nColumn, string stPath = null)
			: base(stMessage, innerException)
		{
			Line = nLine;
			Column = nColumn;
			Path = stPath;
		}

		public int Line { get; }

		public int Column { get; }

		public string Path { get; }
	}
}
