// Stands in for the host framework's structured-text implementation of an object: the code is a text document (041's), which is also its
// implementation snippet.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STObject
{
	[TypeGuid("{3b83b776-fb25-43b8-99f2-3c507c9143fc}")]
	public class HostSTImplementationObject : GenericObject2, ISTImplementationObject, IEmbeddedObject, PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelSnippetProvider
	{
		[DefaultSerialization("TextDocument")]
		private ITextDocument _textDocument = ComponentManager.Singleton.CreateInstance<ITextDocument>(VarDeclObject.HostTextVarDeclObject.TextDocumentGuid);

		public IObject OwnerObject { get; set; }

		public ITextDocument TextDocument => _textDocument;

		/// <summary>
		/// The owner hands its id generator to the text document.
		/// </summary>
		public void Attach(IObject owner)
		{
			OwnerObject = owner;
			if (owner.UniqueIdGenerator != null)
				(_textDocument as ITextDocument3)?.Initialize(new TextDocumentInitializationContext(owner, TextDocumentUseCase.Implementation));
		}

		/// <summary>
		/// A structured-text body declares nothing of its own.
		/// </summary>
		public string GetDeclarationSnippet() => string.Empty;

		public string GetImplementationSnippet() => _textDocument.Text;
	}
}
