// Stands in for the host framework's ITextDocument.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextDocument
{
	public interface ITextDocument
	{
		int Length { get; }

		int LineCount { get; }

		string Text { get; set; }

		string GetText(int nOffset, int nLength);

		string GetLineText(int nLine);

		int GetLineStartOffset(int nLine);

		int GetLineEndOffset(int nLine);

		int GetLineLength(int nLine);

		int FindLineByOffset(int nOffset);

		long GetLineId(int nLine);

		void SetLineId(int nLine, long nId);

		IArchivable GetLineTag(int nLine);

		void SetLineTag(int nLine, IArchivable value);

		void Insert(int nOffset, string stText);

		void Remove(int nOffset, int nLength);

		void SetUniqueIdGenerator(IUniqueIdGenerator idGen);

		event EventHandler TextDocumentEdited;
	}
}
