// Stands in for the host framework's IEC parser (the compiler is not rebuilt): it reads an operand that is one identifier and builds the variable expression of it; other text gives no operand.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostParser : IParser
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

		private class VariableExpression : IVariableExpression
		{
			public VariableExpression(string stName)
			{
				Name = stName;
			}

			public string Name { get; }

			public ICodeGeneratorAttributes CGAttributes { get; set; }

			public bool IsLiteral => false;

			public int ScratchOffset => 0;

			/// <summary>
			/// The parser resolves no names, so the expression has no type, variable, location or breakpoint.
			/// </summary>
			public ICompiledType Type => null;

			public IVariable GetVariable(IScope scope) => null;

			public IDataLocation DataLocation(IScope scope) => null;

			public ILiteralValue Literal(IScope scope) => null;

			public IBreakpoint SetBreakpoint(int nLine, int nColumn) => null;

			public void AcceptVisitor(IExprVisitor visitor)
			{
			}

			public override string ToString() => Name;
		}
	}
}
