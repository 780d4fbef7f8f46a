/*
 * Copies a document's text line by line, prefixing each line that does not continue an unfinished
 * token with a "{p id}" marker holding that line's id. A line scanner is run on each line after it
 * is appended, and its context is carried to the next line to decide whether that line gets a
 * marker.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.STSnippetProvider;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Diagnostics;
using System.Text;

namespace PELTELOR.ElreVia.STSnippetProvider
{
	[TypeGuid("{A74FEBE2-C68C-48be-868E-A2DBD099AD27}")]
	public class STSnippetProvider : ISTSnippetProvider
	{
		public string GetLanguageModelSnippet(ITextDocument textDocument, IScanner scanner)
		{
			if (textDocument == null) { throw new ArgumentNullException("textDocument"); }
			if (scanner == null) { throw new ArgumentNullException("scanner"); }

			ILineScanner lineScanner = APEnvironment.CreateLineScanner();
			Debug.Assert(lineScanner != null);

			StringBuilder builder = new StringBuilder(textDocument.Length);
			ILineScannerContext scanContext = null;

			string lineTerminator = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) ? "\n" : System.Environment.NewLine;

			ILineScannerToken[] tokens = null;
			for (int i = 0; i < textDocument.LineCount; i++)
			{
				string line = textDocument.GetLineText(i);
				long lineId = textDocument.GetLineId(i);
				// The context comes from scanning the previous line, so the first line always gets
				// a marker.
				if (scanContext == null || scanContext.IncompleteTokenType == TokenType.None)
				{
					builder.Append("{p ");
					builder.Append(lineId);
					builder.Append("}");
				}
				builder.Append(line);
				builder.Append(lineTerminator);
				scanContext = lineScanner.ScanLine(scanner, line, scanContext, false, ref tokens);
			}
			return builder.ToString();
		}
	}

}
