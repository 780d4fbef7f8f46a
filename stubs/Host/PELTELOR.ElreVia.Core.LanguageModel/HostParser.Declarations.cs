// Stands in for the host framework's IEC parser: a list of variable declarations ("a, b : INT := 5; c : T := (x := 1);"), each with
// its names, its type (an elementary type is known by name, as is an array of one; any other is read over) and its initialisation: a structure "(x := 1, ..)",
// an array "[1, 2, ..]" or an expression.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public partial class HostParser : IParser3
	{
		/// <summary>
		/// The declarations up to the end of the text, one statement each; null when a declaration can't be read.
		/// </summary>
		public IStatement ParseVariableDeclarationList()
		{
			HostLanguageModelBuilder.SequenceStatement list = new HostLanguageModelBuilder.SequenceStatement();
			IToken token;
			while (Peek() == TokenType.Identifier)
			{
				List<IExpression> names = new List<IExpression>();
				string stNext;
				do
				{
					if (_scanner.GetNext(out token) != TokenType.Identifier)
						return null;
					names.Add(new VariableExpression(_scanner.GetIdentifier(token)));
				}
				while ((stNext = ReadOperator()) == ",");
				if (stNext != ":")
					return null;
				IToken typeStart = _scanner.CurrentToken;
				IType type = ParseTypeDeclaration();
				_scanner.SetPosition(typeStart);
				IToken typeToken;
				string stTypeName = _scanner.GetNext(out typeToken) == TokenType.Identifier ? _scanner.GetIdentifier(typeToken) : null;
				_scanner.SetPosition(typeStart);
				int nTypeTokens = 0;
				while ((stNext = ReadOperator()) != ":=" && stNext != ";")
				{
					if (Peek() == TokenType.EOF)
						return null;
					nTypeTokens++;
				}
				IExpression init = stNext == ":=" ? ParseInitialization() : null;
				if (stNext == ":=" && (init == null || ReadOperator() != ";"))
					return null;
				list.AddStatement(new VariableDeclarationStatement(names.ToArray(), nTypeTokens == 1 || type is IArrayType ? type : null, init) { TypeName = nTypeTokens == 1 ? stTypeName : null });
			}
			return list;
		}

		private TokenType Peek()
		{
			IToken before = _scanner.CurrentToken;
			IToken token;
			TokenType type = _scanner.GetNext(out token);
			_scanner.SetPosition(before);
			return type;
		}

		private IExpression ParseInitialization()
		{
			IToken before = _scanner.CurrentToken;
			string stOpen = ReadOperator();
			if (stOpen == "[")
			{
				List<IExpression> items = new List<IExpression>();
				do
				{
					IExpression item = ParseInitialization();
					if (item == null)
						return null;
					items.Add(item);
				}
				while ((stOpen = ReadOperator()) == ",");
				return stOpen == "]" ? new ArrayInitialization(items.ToArray()) : null;
			}
			if (stOpen == "(")
			{
				IToken token;
				IToken inner = _scanner.CurrentToken;
				if (_scanner.GetNext(out token) == TokenType.Identifier && ReadOperator() == ":=")
				{
					_scanner.SetPosition(inner);
					List<IAssignmentExpression> inits = new List<IAssignmentExpression>();
					do
					{
						if (_scanner.GetNext(out token) != TokenType.Identifier || ReadOperator() != ":=")
							return null;
						string stName = _scanner.GetIdentifier(token);
						IExpression value = ParseInitialization();
						if (value == null)
							return null;
						inits.Add(new AssignmentExpression(new VariableExpression(stName), value));
					}
					while ((stOpen = ReadOperator()) == ",");
					return stOpen == ")" ? new StructureInitialization(inits.ToArray()) : null;
				}
			}
			_scanner.SetPosition(before);
			return ParseExpression();
		}

		internal class VariableDeclarationStatement : HostLanguageModelBuilder.Statement, IVariableDeclarationStatement
		{
			public VariableDeclarationStatement(IExpression[] names, IType type, IExpression init)
			{
				VariableNames = names;
				DeclaredType = type;
				InitializationExpression = init;
			}

			public IExpression[] VariableNames { get; }

			public IExpression InitializationExpression { get; }

			public IExpression AddressLocation => null;

			public IType DeclaredType { get; }

			/// <summary>
			/// The name the type is written with when it is one identifier (also a type that is no elementary type); else null.
			/// </summary>
			internal string TypeName { get; set; }

			internal override void Write(System.Text.StringBuilder sb, string stIndent)
			{
				sb.Append(stIndent + string.Join(", ", VariableNames.Select(n => n.ToString())) + " : " + DeclaredType + (InitializationExpression == null ? "" : " := " + InitializationExpression) + ";\r\n");
			}
		}

		internal class StructureInitialization : Node, IStructureInitialization
		{
			public StructureInitialization(IAssignmentExpression[] inits)
			{
				CompoInits = inits;
			}

			public IAssignmentExpression[] CompoInits { get; }

			public override void AcceptVisitor(IExprVisitor visitor)
			{
			}

			public override string ToString() => "(" + string.Join(", ", CompoInits.Select(i => i.ToString())) + ")";
		}

		internal class ArrayInitialization : Node, IArrayInitialization
		{
			public ArrayInitialization(IExpression[] values)
			{
				InitValues = values;
			}

			public IExpression[] InitValues { get; }

			public override void AcceptVisitor(IExprVisitor visitor)
			{
			}

			public override string ToString() => "[" + string.Join(", ", InitValues.Select(i => i.ToString())) + "]";
		}
	}
}
