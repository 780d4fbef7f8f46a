// Stands in for the host framework's ILStackEntry (the NWL object's IL bracket stack entry).
using System;

namespace PELTELOR.ElreVia.NWLObject
{
	public class ILStackEntry
	{
		public ILStackEntry(string stCurrentLine, string stLastInFixOperator, string stLineNumber, string stLastAssign, bool bInCall)
		{
			CurrentLine = stCurrentLine;
			LastInFixOperator = stLastInFixOperator;
			LastAssign = stLastAssign;
		}

		public string CurrentLine { get; }

		public string LastInFixOperator { get; }

		public string LastAssign { get; }
	}
}
