// Stands in for the host framework's identifier info: a declared name with its signature and, for a variable, the variable.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostIdentifierInfo : IIdentifierInfo
	{
		public HostIdentifierInfo(string stName, ISignature signature, IVariable variable)
		{
			Name = stName;
			Signature = signature;
			Variable = variable;
		}

		public string Name { get; }

		public ISignature Signature { get; }

		public IVariable Variable { get; }

		public ICompiledType Type => Variable?.Type;

		public string Comment => Variable?.Comment;

		/// <summary>
		/// A variable's info names the variable, else it names the signature.
		/// </summary>
		public IdentifierInfoFlag Flags => Variable != null ? IdentifierInfoFlag.Variable : Signature != null ? IdentifierInfoFlag.Signature : IdentifierInfoFlag.None;
	}
}
