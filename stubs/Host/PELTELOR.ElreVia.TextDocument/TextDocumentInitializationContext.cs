// Stands in for the host framework's TextDocumentInitializationContext: what the owning object hands to its text document.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextDocument
{
	public class TextDocumentInitializationContext
	{
		public TextDocumentInitializationContext(IObject ownerObject, TextDocumentUseCase useCase)
		{
			OwnerObject = ownerObject;
			UseCase = useCase;
		}

		public IObject OwnerObject { get; }

		public TextDocumentUseCase UseCase { get; }
	}
}
