// Stands in for the host framework's textual declaration of an object: the declaration is a text document (041's).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.VarDeclObject
{
	[TypeGuid("{a9ed5b7e-75c5-4651-af16-d2c27e98cb94}")]
	public class HostTextVarDeclObject : GenericObject2, ITextVarDeclObject, IInterface, IEmbeddedObject
	{
		internal static readonly System.Guid TextDocumentGuid = new System.Guid("{F3878285-8E4F-490b-BB1B-9ACBB7EB04DB}");

		[DefaultSerialization("TextDocument")]
		private ITextDocument _textDocument = ComponentManager.Singleton.CreateInstance<ITextDocument>(TextDocumentGuid);

		public IObject OwnerObject { get; set; }

		public ITextDocument TextDocument => _textDocument;

		/// <summary>
		/// The owner hands its id generator to the text document.
		/// </summary>
		public void Attach(IObject owner)
		{
			OwnerObject = owner;
			if (owner.UniqueIdGenerator != null)
				(_textDocument as ITextDocument3)?.Initialize(new TextDocumentInitializationContext(owner, TextDocumentUseCase.Declaration));
		}

		public string GetDeclarationSnippet() => _textDocument.Text;

		/// <summary>
		/// The declaration is added as a line of its own in front of the last line (the END_VAR of the declaration's last block).
		/// </summary>
		public void Declare(IVarDeclaration varDecl)
		{
			int nLine = System.Math.Max(0, _textDocument.LineCount - 1);
			_textDocument.Insert(_textDocument.GetLineStartOffset(nLine), string.Format("\t{0} : {1}{2};\n", varDecl.Name, varDecl.Type,
				string.IsNullOrEmpty(varDecl.InitValue) ? string.Empty : " := " + varDecl.InitValue));
		}
	}
}
