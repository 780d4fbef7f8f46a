// Stands in for the host framework's language model builder: the ST statements and expressions a code generator builds (a tree
// whose ToString is its ST text), ST snippets and declaration lists kept as their text, POUs and global variable lists holding what
// is set on them. The expressions are the host parser's (HostParser); no name is resolved and nothing is compiled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public partial class HostLanguageModelBuilder
	{
		private static readonly Dictionary<Operator, string> s_infix = new Dictionary<Operator, string>
		{
			{ Operator.ADD, "+" }, { Operator.SUB, "-" }, { Operator.MUL, "*" }, { Operator.DIV, "/" }, { Operator.MOD, "MOD" },
			{ Operator.EXPT, "**" }, { Operator.AND, "AND" }, { Operator.OR, "OR" }, { Operator.XOR, "XOR" },
			{ Operator.AndThen, "AND_THEN" }, { Operator.OrElse, "OR_ELSE" }, { Operator.GT, ">" }, { Operator.GE, ">=" },
			{ Operator.EQ, "=" }, { Operator.NE, "<>" }, { Operator.LE, "<=" }, { Operator.LT, "<" },
		};

		private static readonly Regex s_positionPragma = new Regex(@"^\s*\{p\s+(-?\d+)\s*\}");

		private long _lPosition = -1;

		/// <summary>
		/// The position of the elements created after this call.
		/// </summary>
		public IExprementPosition CreateExprementPosition(long lPosition)
		{
			_lPosition = lPosition;
			return new ExprementPosition(lPosition);
		}

		public ILMGlobVarlist CreateGlobVarlist(string stName, Guid guid) => new Pou(stName, guid);

		public ILMPOU CreatePou(string stName, Guid guid) => new Pou(stName, guid);

		public IVariableDeclarationList ParseInterfaceSnippet(string stSnippet, bool bAllowImplicit) => new DeclarationText(stSnippet);

		public IStatement ParseSTSnippet(string stSnippet, bool bAllowImplicit) => ParseSTSnippet(stSnippet);

		/// <summary>
		/// The snippet as one statement of its text; leading position pragmas ({p N}) set the position of the snippet.
		/// </summary>
		public ISequenceStatement ParseSTSnippet(string stSnippet)
		{
			string stText = stSnippet ?? string.Empty;
			Match match;
			while ((match = s_positionPragma.Match(stText)).Success)
			{
				_lPosition = long.Parse(match.Groups[1].Value);
				stText = stText.Substring(match.Length);
			}
			SequenceStatement seq = Positioned(new SequenceStatement());
			if (stText.Trim().Length > 0)
				seq.AddStatement(Positioned(new TextStatement(stText.Trim())));
			return seq;
		}

		public ISequenceStatement CreateSequenceStatement() => Positioned(new SequenceStatement());

		public ILabelStatement CreateLabelStatement(string stLabel) => Positioned(new LabelStatement(stLabel));

		/// <summary>
		/// The expression the text is, or null when the text is no (single) expression.
		/// </summary>
		public IExpression CreateExpression(string stExpression)
		{
			HostScanner scanner = new HostScanner(stExpression ?? string.Empty);
			IExpression expression = new HostParser(scanner).ParseExpression();
			IToken token;
			return expression != null && scanner.GetNext(out token) == TokenType.EndOfFile ? expression : null;
		}

		/// <summary>
		/// The expression the text is; text that is no expression stands as it is written.
		/// </summary>
		public IExpression CreateExpression(string stExpression, string stText)
		{
			return CreateExpression(stExpression) ?? new HostParser.VariableExpression(stText ?? stExpression ?? string.Empty);
		}

		public IExpression CreateVariableExpression(string stName) => new HostParser.VariableExpression(stName ?? string.Empty);

		public IExpression CreateNegatedExpression(IExpression expression)
		{
			return new HostParser.OperatorExpression(Operator.NOT, "NOT", Parenthesized(expression, Operator.NOT));
		}

		/// <summary>
		/// An operator of ST written between its operands (A + B + C); other operators (SEL, MUX, MAX, MOVE ...) as a call of their name.
		/// </summary>
		public IExpression CreateOperatorExpression(Operator op, IList<IExpression> operands)
		{
			string stInfix;
			if (op == Operator.NOT && operands.Count == 1)
				return CreateNegatedExpression(operands[0]);
			if (!s_infix.TryGetValue(op, out stInfix) || operands.Count < 2)
				return new CallExpression(new HostParser.VariableExpression(op.ToString().ToUpperInvariant()), operands.Select(o => (IAssignmentExpression)new HostParser.AssignmentExpression(null, o)).ToList(), null);
			IExpression result = Parenthesized(operands[0], op);
			for (int i = 1; i < operands.Count; i++)
				result = new HostParser.OperatorExpression(op, stInfix, result, Parenthesized(operands[i], op));
			return result;
		}

		public IExpression CreateConversionExpression(string stFromType, string stToType, IExpression expression)
		{
			return new CallExpression(new HostParser.VariableExpression(stFromType + "_TO_" + stToType), new List<IAssignmentExpression> { new HostParser.AssignmentExpression(null, expression) }, null);
		}

		public IExpression CreateCompoAccessExpression(string stInstance, string stComponent)
		{
			return new HostParser.CompoAccessExpression(new HostParser.VariableExpression(stInstance), new HostParser.VariableExpression(stComponent));
		}

		/// <summary>
		/// A parameter of a call: "LValue := RValue" for an input, "LValue => RValue" for an output; without LValue the value alone.
		/// </summary>
		public IAssignmentExpression CreateAssignmentExpression(IExpression exprLValue, IExpression exprRValue, bool bOutput)
		{
			return new HostParser.AssignmentExpression(exprLValue, exprRValue);
		}

		public ICallExpression2 CreateCallExpression(IExpression exprCondition, bool bNegatedCondition, string stCallee, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs)
		{
			IExpression condition = exprCondition != null && bNegatedCondition ? CreateNegatedExpression(exprCondition) : exprCondition;
			return new CallExpression(new HostParser.VariableExpression(stCallee), inputs, outputs) { Condition = condition };
		}

		public IExpressionStatement CreateExpressionStatement(IExpression expression) => Positioned(new ExpressionStatement(expression));

		/// <summary>
		/// An assignment (:=), or with Operator.Set / Operator.Reset the S= / R= assignment.
		/// </summary>
		public IStatement CreateAssignmentStatement(IExpression exprLValue, IExpression exprRValue, Operator kind, bool bOutput)
		{
			return Positioned(new AssignmentStatement(exprLValue, exprRValue, kind == Operator.Set ? "S=" : kind == Operator.Reset ? "R=" : ":=", bOutput));
		}

		public IStatement CreateCallStatement(ICallExpression call) => Positioned(new ExpressionStatement(call));

		public IStatement CreateIfStatement(IExpression exprCondition, IStatement statement)
		{
			return Positioned(new IfStatement(new[] { exprCondition }, new[] { statement }, null));
		}

		public IIfStatement CreateIfStatement(IList<IExpression> conditions, IList<ISequenceStatement2> statements, ISequenceStatement2 elseStatement)
		{
			return Positioned(new IfStatement(conditions.ToArray(), statements.Cast<IStatement>().ToArray(), elseStatement));
		}

		public IStatement CreateReturnStatement(IExpression exprCondition) => Positioned(new ControlStatement(exprCondition, "RETURN"));

		public IStatement CreateJumpStatement(IExpression exprCondition, string stLabel) => Positioned(new ControlStatement(exprCondition, "JMP " + stLabel));

		public IStatement CreateTypeAssertionStatement(string stInstance, string stType, bool bAddDotThis)
		{
			return Positioned(new TypeAssertionStatement(stInstance, stType, bAddDotThis));
		}

		public IStatement CreateErrorStatement(string stError) => Positioned(new MessageStatement("error", stError));

		public IStatement CreateErrorStatement(string stError, string stDetail)
		{
			return Positioned(new MessageStatement("error", string.IsNullOrEmpty(stDetail) ? stError : stError + ": " + stDetail));
		}

		public IStatement CreateWarningStatement(string stWarning) => Positioned(new MessageStatement("warning", stWarning));

		/// <summary>
		/// A VAR (or VAR_STAT ...) section of implicit variables (marked {implicit on}): each name with its type and the attributes written before it.
		/// </summary>
		public IVariableDeclarationListStatement CreateImplicitVariableDeclarationListStatement(Operator section, IList<string> names, IList<string> types, IList<string> attributes)
		{
			StringBuilder sb = new StringBuilder(section + "\r\n\t{implicit on}\r\n");
			for (int i = 0; i < names.Count; i++)
				sb.Append("\t" + (string.IsNullOrEmpty(attributes[i]) ? string.Empty : attributes[i] + " ") + names[i] + " : " + types[i] + ";\r\n");
			sb.Append("END_VAR");
			return Positioned(new DeclarationListStatement(sb.ToString()));
		}

		private T Positioned<T>(T statement) where T : Statement
		{
			statement.Position = new SourcePosition(0, Guid.Empty, _lPosition, 0, 0);
			return statement;
		}

		/// <summary>
		/// An operand of an operator in parentheses where the operator binds it otherwise (A OR B inside AND, NOT).
		/// </summary>
		private static IExpression Parenthesized(IExpression operand, Operator op)
		{
			HostParser.OperatorExpression inner = operand as HostParser.OperatorExpression;
			if (inner == null || inner.Operands.Length < 2 || (inner.Code == op && op != Operator.NOT))
				return operand;
			return new HostParser.ParenthesisExpression(operand);
		}

		private class ExprementPosition : IExprementPosition
		{
			public ExprementPosition(long lPosition)
			{
				Position = lPosition;
			}

			public long Position { get; }
		}

		private class Pou : ILMPOU, ILMGlobVarlist
		{
			public Pou(string stName, Guid guid)
			{
				Name = stName;
				Guid = guid;
			}

			public string Name { get; }

			public Guid Guid { get; }

			public IVariableDeclarationList Interface { get; set; }

			public ISequenceStatement Body { get; set; }
		}

		private class DeclarationText : IVariableDeclarationList
		{
			private readonly string _stText;

			public DeclarationText(string stText)
			{
				_stText = stText;
			}

			public override string ToString() => _stText;
		}

		internal class CallExpression : HostParser.Node, ICallExpression2
		{
			public CallExpression(IExpression callee, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs)
			{
				Callee = callee;
				InputAssigns = (inputs ?? new List<IAssignmentExpression>()).ToArray();
				OutputAssigns = (outputs ?? new List<IAssignmentExpression>()).ToArray();
			}

			public IExpression Callee { get; }

			public IExpression Condition { get; set; }

			public IAssignmentExpression[] InputAssigns { get; }

			public IAssignmentExpression[] OutputAssigns { get; }

			public IBreakpoint SetCallBreakpoint(int nLine, int nColumn) => null;

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString()
			{
				IEnumerable<string> parameters = InputAssigns.Select(a => a.ToString())
					.Concat(OutputAssigns.Select(a => a.LValue == null ? a.RValue.ToString() : a.LValue + " => " + a.RValue));
				return Callee + "(" + string.Join(", ", parameters) + ")";
			}
		}

		/// <summary>
		/// A statement; ToString gives its ST text.
		/// </summary>
		internal abstract class Statement : IStatement
		{
			private readonly List<string> _errors = new List<string>();

			public ICodeGeneratorAttributes CGAttributes { get; set; }

			public ISourcePosition Position { get; set; }

			public IBreakpoint SetBreakpoint(int nOffset, byte bySize) => null;

			public void AcceptVisitor(IExprVisitor visitor)
			{
			}

			public void AddError(string stError)
			{
				_errors.Add(stError);
			}

			public bool GetFlag(StatementFlag flag) => false;

			internal abstract void Write(StringBuilder sb, string stIndent);

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				Write(sb, string.Empty);
				return sb.ToString();
			}

			protected static void WriteBlock(StringBuilder sb, string stIndent, IStatement statement)
			{
				Statement inner = statement as Statement;
				if (inner != null)
					inner.Write(sb, stIndent + "\t");
				else if (statement != null)
					sb.Append(stIndent + "\t" + statement + "\r\n");
			}
		}

		internal class SequenceStatement : Statement, ISequenceStatement2, ISequenceStatement3
		{
			private readonly List<IStatement> _statements = new List<IStatement>();

			public IStatement[] Statements => _statements.ToArray();

			public IStatement[] StatementList => Statements;

			public void AddStatement(IStatement statement)
			{
				if (statement != null)
					_statements.Add(statement);
			}

			public void InsertStatement(int nIndex, IStatement statement)
			{
				_statements.Insert(nIndex, statement);
			}

			internal override void Write(StringBuilder sb, string stIndent)
			{
				foreach (IStatement statement in _statements)
				{
					Statement inner = statement as Statement;
					if (inner != null)
						inner.Write(sb, stIndent);
					else
						sb.Append(stIndent + statement + "\r\n");
				}
			}
		}

		private class TextStatement : Statement
		{
			private readonly string _stText;

			public TextStatement(string stText)
			{
				_stText = stText;
			}

			internal override void Write(StringBuilder sb, string stIndent)
			{
				foreach (string stLine in _stText.Replace("\r\n", "\n").Split('\n'))
					sb.Append(stIndent + stLine + "\r\n");
			}
		}

		private class DeclarationListStatement : TextStatement, IVariableDeclarationListStatement
		{
			public DeclarationListStatement(string stText)
				: base(stText)
			{
			}
		}

		private class LabelStatement : Statement, ILabelStatement
		{
			public LabelStatement(string stText)
			{
				Text = stText;
			}

			public string Text { get; }

			internal override void Write(StringBuilder sb, string stIndent)
			{
				sb.Append(stIndent + Text + ":\r\n");
			}
		}

		private class ExpressionStatement : Statement, IExpressionStatement
		{
			public ExpressionStatement(IExpression expression)
			{
				Expr = expression;
			}

			public IExpression Expr { get; }

			internal override void Write(StringBuilder sb, string stIndent)
			{
				sb.Append(stIndent + Expr + ";\r\n");
			}
		}

		private class AssignmentStatement : Statement
		{
			private readonly string _stOperator;

			public AssignmentStatement(IExpression exprLValue, IExpression exprRValue, string stOperator, bool bOutput)
			{
				LValue = exprLValue;
				RValue = exprRValue;
				_stOperator = stOperator;
				IsOutput = bOutput;
			}

			public IExpression LValue { get; }

			public IExpression RValue { get; }

			/// <summary>
			/// Set for the assignment of a box's value to its output.
			/// </summary>
			public bool IsOutput { get; }

			internal override void Write(StringBuilder sb, string stIndent)
			{
				sb.Append(stIndent + LValue + " " + _stOperator + " " + RValue + ";\r\n");
			}
		}

		private class ElseIf : IElseIf
		{
			public IStatement Controlled { get; set; }

			public IExpression Condition { get; set; }
		}

		private class IfStatement : Statement, IIfStatement
		{
			public IfStatement(IExpression[] conditions, IStatement[] statements, IStatement elseStatement)
			{
				Condition = conditions[0];
				IfThen = statements[0];
				ElseIf = conditions.Skip(1).Select((c, i) => (IElseIf)new ElseIf { Condition = c, Controlled = statements[i + 1] }).ToArray();
				IfElse = elseStatement;
			}

			public IStatement IfThen { get; }

			public IStatement IfElse { get; }

			public IElseIf[] ElseIf { get; }

			public IExpression Condition { get; }

			internal override void Write(StringBuilder sb, string stIndent)
			{
				sb.Append(stIndent + "IF " + Condition + " THEN\r\n");
				WriteBlock(sb, stIndent, IfThen);
				foreach (IElseIf elseIf in ElseIf)
				{
					sb.Append(stIndent + "ELSIF " + elseIf.Condition + " THEN\r\n");
					WriteBlock(sb, stIndent, elseIf.Controlled);
				}
				if (IfElse != null)
				{
					sb.Append(stIndent + "ELSE\r\n");
					WriteBlock(sb, stIndent, IfElse);
				}
				sb.Append(stIndent + "END_IF;\r\n");
			}
		}

		/// <summary>
		/// RETURN or JMP, taken when the condition is TRUE (always without one).
		/// </summary>
		private class ControlStatement : Statement, IReturnStatement, IJumpStatement
		{
			private readonly string _stKeyword;

			public ControlStatement(IExpression exprCondition, string stKeyword)
			{
				Condition = exprCondition;
				_stKeyword = stKeyword;
			}

			public IExpression Condition { get; }

			public string Label => _stKeyword.StartsWith("JMP ") ? _stKeyword.Substring(4) : null;

			internal override void Write(StringBuilder sb, string stIndent)
			{
				if (Condition == null)
				{
					sb.Append(stIndent + _stKeyword + ";\r\n");
					return;
				}
				sb.Append(stIndent + "IF " + Condition + " THEN\r\n" + stIndent + "\t" + _stKeyword + ";\r\n" + stIndent + "END_IF;\r\n");
			}
		}

		/// <summary>
		/// That an instance is of a block type: the compiler checks it; it is no text of ST.
		/// </summary>
		private class TypeAssertionStatement : Statement
		{
			public TypeAssertionStatement(string stInstance, string stType, bool bAddDotThis)
			{
				Instance = stInstance;
				TypeName = stType;
				AddDotThis = bAddDotThis;
			}

			public string Instance { get; }

			public string TypeName { get; }

			public bool AddDotThis { get; }

			internal override void Write(StringBuilder sb, string stIndent)
			{
			}
		}

		/// <summary>
		/// A message of the code generator, written as the message pragma of ST ({error '...'}, {warning '...'}).
		/// </summary>
		private class MessageStatement : Statement, IErrorStatement
		{
			public MessageStatement(string stKind, string stText)
			{
				Kind = stKind;
				Text = stText;
			}

			public string Kind { get; }

			public string Text { get; }

			internal override void Write(StringBuilder sb, string stIndent)
			{
				sb.Append(stIndent + "{" + Kind + " '" + (Text ?? string.Empty).Replace("$", "$$").Replace("'", "$'") + "'}\r\n");
			}
		}
	}
}
