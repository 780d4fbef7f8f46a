// Stands in for the host framework's TextDocumentUseCase.

namespace PELTELOR.ElreVia.TextDocument
{
	public enum TextDocumentUseCase
	{
		Declaration,
		Implementation
	}
}
