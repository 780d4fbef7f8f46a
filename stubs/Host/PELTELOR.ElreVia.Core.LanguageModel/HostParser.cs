// Stands in for the host framework's IEC parser (the compiler is not rebuilt): it reads an operand that is one identifier and builds the variable expression of it; other text gives no operand. ParseExpression (HostParser.Expression.cs) reads the expressions of ST.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public partial class HostParser : IParser2
	{
		private readonly IScanner _scanner;

		public HostParser(IScanner scanner)
		{
			_scanner = scanner;
		}

		/// <summary>
		/// Moves past the identifier at the scanner's position; at any other token the scanner stays and null is returned.
		/// </summary>
		public IExpression ParseOperand()
		{
			IToken token;
			if (_scanner.Match(TokenType.Identifier, true, out token) < 0)
				return null;
			return new VariableExpression(_scanner.GetIdentifier(token));
		}

		internal class VariableExpression : Node, IVariableExpression2
		{
			public VariableExpression(string stName)
			{
				Name = stName;
			}

			public string Name { get; }

			/// <summary>
			/// The signature that declares the name, or that it names, and the id of the variable it names, as the typifier finds them; -1 when none.
			/// </summary>
			public int SignatureId { get; internal set; } = -1;

			public int VariableId { get; internal set; } = -1;

			public override void AcceptVisitor(IExprVisitor visitor)
			{
				(visitor as IExprVisitor2)?.visit(this);
			}

			public override string ToString() => Name;
		}
	}
}
