// Stands in for the host framework's ITextDocument3.

namespace PELTELOR.ElreVia.TextDocument
{
	public interface ITextDocument3 : ITextDocument2
	{
		void Initialize(TextDocumentInitializationContext initializationContext);
	}
}
