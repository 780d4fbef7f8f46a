// Stands in for the host framework's IEC parser: the expressions of ST (operators by IEC precedence, NOT and the minus sign, parentheses, integer, real, boolean, duration, date/time and string literals, names with components, indexes, calls and conversions), read over the scanner's tokens.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public partial class HostParser
	{
		private static readonly Dictionary<string, Operator>[] s_binaryLevels =
		{
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "OR", Operator.BoolOr } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "XOR", Operator.BoolXor } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "AND", Operator.BoolAnd }, { "&", Operator.BoolAnd } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "=", Operator.BoolCmpEQ }, { "<>", Operator.BoolCmpNE } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "<", Operator.BoolCmpLT }, { ">", Operator.BoolCmpGT }, { "<=", Operator.BoolCmpLE }, { ">=", Operator.BoolCmpGE } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "+", Operator.BoolAdd }, { "-", Operator.BoolSub } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "*", Operator.BoolMul }, { "/", Operator.BoolDiv }, { "MOD", Operator.BoolMod } },
			new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "**", Operator.BitPower } },
		};

		/// <summary>
		/// Reads one expression from the scanner's position and leaves the scanner behind it; null, with the scanner where it was, when the text there is no expression.
		/// </summary>
		public IExpression ParseExpression()
		{
			IToken start = _scanner.CurrentToken;
			IExpression expression = ParseLevel(0);
			if (expression == null)
				_scanner.SetPosition(start);
			return expression;
		}

		/// <summary>
		/// An elementary type named at the scanner's position (as BYTE), or an array of one with integer borders (ARRAY[1..3, 0..1] OF INT);
		/// null for any other declaration, which the stand-in does not read.
		/// </summary>
		public ICompiledType ParseTypeDeclaration()
		{
			IToken token;
			if (_scanner.Match(TokenType.Identifier, true, out token) < 0)
				return null;
			if (!string.Equals(_scanner.GetIdentifier(token), "ARRAY", StringComparison.OrdinalIgnoreCase))
				return HostCompiledType.FromName(_scanner.GetIdentifier(token));
			List<IArrayDimension> dimensions = new List<IArrayDimension>();
			string stNext = ReadOperator();
			while (stNext == "[" || stNext == ",")
			{
				IExpression lower = ParseExpression();
				if (!(lower is ILiteralExpression) || !Expect(".") || !Expect("."))
					return null;
				IExpression upper = ParseExpression();
				if (!(upper is ILiteralExpression))
					return null;
				dimensions.Add(new HostArrayType.Dimension(lower, upper));
				stNext = ReadOperator();
			}
			ICompiledType baseType = stNext == "]" && Expect("OF") ? ParseTypeDeclaration() : null;
			return baseType is HostCompiledType ? new HostArrayType(baseType, dimensions.ToArray()) : null;
		}

		private IExpression ParseLevel(int nLevel)
		{
			if (nLevel == s_binaryLevels.Length)
				return ParseUnary();
			IExpression left = ParseLevel(nLevel + 1);
			while (left != null)
			{
				IToken before = _scanner.CurrentToken;
				string stOperator = ReadOperator();
				Operator op;
				if (stOperator == null || !s_binaryLevels[nLevel].TryGetValue(stOperator, out op))
				{
					_scanner.SetPosition(before);
					break;
				}
				IExpression right = ParseLevel(nLevel + 1);
				if (right == null)
					return null;
				left = new OperatorExpression(op, stOperator, left, right);
			}
			return left;
		}

		/// <summary>
		/// NOT or a sign before an operand: a minus before a number makes a negative literal (-2.5, REAL#-2.5), before any other operand a negation.
		/// </summary>
		private IExpression ParseUnary()
		{
			IToken before = _scanner.CurrentToken;
			string stOperator = ReadOperator();
			if (stOperator == "NOT" || stOperator == "-")
			{
				bool bNumber = stOperator == "-" && (Peek() == TokenType.TOKEN_INTEGER || Peek() == TokenType.Number);
				IExpression operand = ParseUnary();
				IExpression negative = bNumber ? (operand as LiteralExpression)?.Negated() : null;
				return negative ?? (operand == null ? null : new OperatorExpression(stOperator == "-" ? Operator.NEG : Operator.NOT, stOperator, operand));
			}
			_scanner.SetPosition(before);
			return ParsePrimary();
		}

		private IExpression ParsePrimary()
		{
			IToken token;
			TokenType type = _scanner.GetNext(out token);
			IExpression expression;
			switch (type)
			{
				case TokenType.TOKEN_INTEGER:
					ulong ulValue;
					bool bUnsigned, bOverflow;
					Operator literalType;
					_scanner.GetInteger(token, out ulValue, out bUnsigned, out literalType, out bOverflow);
					return bOverflow ? null : new LiteralExpression(_scanner.GetTokenText(token), _scanner.GetTokenText(token).Contains("#-") ? -(long)ulValue : (long)ulValue, null);
				case TokenType.Number:
					double dValue;
					bool bRealOverflow;
					_scanner.GetReal(token, out dValue, out literalType, out bRealOverflow);
					return bRealOverflow ? null : new LiteralExpression(_scanner.GetTokenText(token), (long)dValue, null) { RealValue = dValue };
				case TokenType.BoolLiteral:
					return new LiteralExpression(_scanner.GetTokenText(token), _scanner.GetBoolean(token) ? 1 : 0, null);
				case TokenType.TOKEN_DURATION:
					uint uiDuration = 0;
					bool bDurationOverflow = false;
					_scanner.GetDuration(token, ref uiDuration, ref bDurationOverflow);
					return bDurationOverflow ? null : new LiteralExpression(_scanner.GetTokenText(token), uiDuration, null);
				case TokenType.TOKEN_DATETIME:
					// The seconds since 1970 (of a time of day the milliseconds since midnight); a day or time that does not exist is no literal.
					object date;
					TypeClass dateClass;
					try
					{
						new HostConverterFromIEC().GetLiteralValue(_scanner.GetTokenText(token), out date, out dateClass);
					}
					catch (FormatException)
					{
						return null;
					}
					TimeSpan since = (DateTime)date - new DateTime(1970, 1, 1);
					return new LiteralExpression(_scanner.GetTokenText(token), dateClass == TypeClass.T_TIMEOFDAY ? (long)since.TotalMilliseconds : (long)since.TotalSeconds, null);
				case TokenType.StringLiteral:
				case TokenType.WStringLiteral:
					string stText = _scanner.GetTokenText(token);
					return new LiteralExpression(stText, 0, stText.Substring(1, stText.Length - 2));
				case TokenType.Identifier:
					expression = new VariableExpression(_scanner.GetIdentifier(token));
					break;
				case TokenType.Operator:
					if (_scanner.GetTokenText(token) == ".")
					{
						// A leading "." names the global scope (".GVL.x"): the name after it is read as written.
						if (_scanner.GetNext(out token) != TokenType.Identifier)
							return null;
						expression = new VariableExpression(_scanner.GetIdentifier(token));
						break;
					}
					if (_scanner.GetTokenText(token) != "(")
						return null;
					expression = ParseLevel(0);
					if (expression == null || !Expect(")"))
						return null;
					return new ParenthesisExpression(expression);
				default:
					return null;
			}
			while (true)
			{
				IToken before = _scanner.CurrentToken;
				string stNext = ReadOperator();
				if (stNext == ".")
				{
					if (_scanner.GetNext(out token) != TokenType.Identifier)
						return null;
					expression = new CompoAccessExpression(expression, new VariableExpression(_scanner.GetIdentifier(token)));
				}
				else if (stNext == "[")
				{
					List<IExpression> indexes = ParseList("]", false, null);
					if (indexes == null)
						return null;
					expression = new IndexAccessExpression(expression, indexes.ToArray());
				}
				else if (stNext == "(")
				{
					List<string> names = new List<string>();
					List<IExpression> arguments = ParseList(")", true, names);
					if (arguments == null)
						return null;
					// A conversion function of two elementary types (INT_TO_REAL) with one argument by position converts that argument.
					string[] types = (expression as VariableExpression)?.Name.ToUpperInvariant().Split(new[] { "_TO_" }, StringSplitOptions.None);
					if (types?.Length == 2 && arguments.Count == 1 && names[0] == null && types.All(t => t.Length > 0 && HostCompiledType.FromName(t) != null))
						expression = new ConversionExpression(expression.ToString(), HostCompiledType.FromName(types[0]).Class, HostCompiledType.FromName(types[1]).Class, arguments[0]);
					else
						expression = new CallExpression(expression, arguments.Select((a, i) => (IAssignmentExpression)new AssignmentExpression(names[i] == null ? null : new VariableExpression(names[i]), a)).ToArray());
				}
				else
				{
					_scanner.SetPosition(before);
					return expression;
				}
			}
		}

		/// <summary>
		/// The comma-separated expressions up to the closing text; with bNamed each may be preceded by "name :=".
		/// </summary>
		private List<IExpression> ParseList(string stClose, bool bNamed, List<string> names)
		{
			List<IExpression> list = new List<IExpression>();
			IToken before = _scanner.CurrentToken;
			if (ReadOperator() == stClose)
				return list;
			_scanner.SetPosition(before);
			while (true)
			{
				if (bNamed)
				{
					IToken token;
					before = _scanner.CurrentToken;
					string stName = _scanner.GetNext(out token) == TokenType.Identifier ? _scanner.GetIdentifier(token) : null;
					if (stName == null || ReadOperator() != ":=")
					{
						stName = null;
						_scanner.SetPosition(before);
					}
					names.Add(stName);
				}
				IExpression expression = ParseLevel(0);
				if (expression == null)
					return null;
				list.Add(expression);
				string stNext = ReadOperator();
				if (stNext == stClose)
					return list;
				if (stNext != ",")
					return null;
			}
		}

		private bool Expect(string stText)
		{
			return ReadOperator() == stText;
		}

		/// <summary>
		/// The next operator (joined with a second character where the two make one: <=, >=, <>, :=, **) or keyword, or null when the next token is neither.
		/// </summary>
		private string ReadOperator()
		{
			IToken token;
			TokenType type = _scanner.GetNext(out token);
			if (type == TokenType.Identifier)
				return _scanner.GetIdentifier(token).ToUpperInvariant();
			if (type != TokenType.Operator)
				return null;
			string stText = _scanner.GetTokenText(token);
			IToken next = _scanner.CurrentToken;
			if (next.Type == TokenType.Operator)
			{
				IToken second;
				_scanner.GetNext(out second);
				string stPair = stText + _scanner.GetTokenText(second);
				if (stPair == "<=" || stPair == ">=" || stPair == "<>" || stPair == ":=" || stPair == "**")
					return stPair;
				_scanner.SetPosition(next);
			}
			return stText;
		}

		/// <summary>
		/// A node of the parse tree; the typifier sets its type.
		/// </summary>
		internal abstract class Node : IExpression5, IExpression3
		{
			public ICodeGeneratorAttributes CGAttributes { get; set; }

			public virtual bool IsLiteral => false;

			public int ScratchOffset => 0;

			public ICompiledType Type { get; set; }

			/// <summary>
			/// Where the variable that the expression names lies, as the build laid it out; null for any other expression.
			/// </summary>
			public IDataLocation DataLocation(IScope scope) => Declared(scope)?.DataLocation;

			/// <summary>
			/// The variable that a name (bare, behind its signature's name as GVL.x, or behind an instance as PLC_PRG.m1.speed) declares in the scope;
			/// null for any other expression.
			/// </summary>
			internal IVariable Declared(IScope scope)
			{
				if (scope == null || !(this is IVariableExpression || this is ICompoAccessExpression))
					return null;
				return Declared(scope, ToString());
			}

			private static IVariable Declared(IScope scope, string stText)
			{
				int nDot = stText.LastIndexOf('.');
				if (nDot < 0)
					return scope.FindVariable(stText).FirstOrDefault();
				return Owners(scope, stText.Substring(0, nDot)).SelectMany(s => s.All ?? new IVariable[0])
					.FirstOrDefault(v => string.Equals(v.Name, stText.Substring(nDot + 1), StringComparison.OrdinalIgnoreCase));
			}

			/// <summary>
			/// The signatures whose members follow the prefix of a path: those it names, else the function block's or structure's that is the type of
			/// the variable it names.
			/// </summary>
			private static ISignature[] Owners(IScope scope, string stPrefix)
			{
				ISignature[] signatures = scope.FindSignature(stPrefix);
				if (signatures.Length > 0)
					return signatures;
				ICompiledType type = Declared(scope, stPrefix)?.Type;
				return type?.Class == TypeClass.T_USERDEF ? scope.FindSignature(type.ToString()) : signatures;
			}

			public IVariable GetVariable(IScope scope) => Declared(scope);

			/// <summary>
			/// The signature that declares the variable the expression names, else the signature that a name names; null for any other expression.
			/// </summary>
			public ISignature GetSignature(IScope scope) => SignatureOf(scope, Declared(scope));

			/// <summary>
			/// GetSignature for the variable that Declared gave the expression in the scope (null for none).
			/// </summary>
			internal ISignature SignatureOf(IScope scope, IVariable variable)
			{
				string stText = ToString();
				int nDot = stText.LastIndexOf('.');
				if (variable == null)
					return this is IVariableExpression && scope != null ? scope.FindSignature(stText).FirstOrDefault() : null;
				if (nDot >= 0)
					return Owners(scope, stText.Substring(0, nDot)).FirstOrDefault(s => (s.All ?? new IVariable[0]).Contains(variable));
				return (scope as HostScope)?.Declarer(variable) ?? (scope as HostPrecompileScope)?.GetIdentifierInfo(stText).FirstOrDefault(i => i.Variable == variable)?.Signature;
			}

			public ISignature GetSignatureEx(IScope scope) => GetSignature(scope);

			public virtual ILiteralValue Literal(IScope scope) => null;

			public IBreakpoint SetBreakpoint(int nOffset, byte bySize) => null;

			/// <summary>
			/// The parser keeps no source positions.
			/// </summary>
			public ISourcePosition Position => null;

			public abstract void AcceptVisitor(IExprVisitor visitor);
		}

		internal class OperatorExpression : Node, IOperatorExpression
		{
			private readonly string _stText;

			public OperatorExpression(Operator code, string stText, params IExpression[] operands)
			{
				Code = code;
				_stText = stText;
				Operands = operands;
			}

			public Operator Code { get; }

			public IExpression[] Operands { get; }

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => Operands.Length == 1 ? _stText + " " + Operands[0] : Operands[0] + " " + _stText + " " + Operands[1];
		}

		/// <summary>
		/// An expression in parentheses: the tree holds the inner expression, only its text keeps them.
		/// </summary>
		internal class ParenthesisExpression : Node, IExpression
		{
			public ParenthesisExpression(IExpression inner)
			{
				Inner = inner;
			}

			public IExpression Inner { get; }

			public override void AcceptVisitor(IExprVisitor visitor) => Inner.AcceptVisitor(visitor);

			public override string ToString() => "(" + Inner + ")";
		}

		internal class LiteralExpression : Node, ILiteralExpression
		{
			private readonly string _stText;

			public LiteralExpression(string stText, long lValue, string stValue)
			{
				_stText = stText;
				LongValue = lValue;
				StringValue = stValue;
			}

			public override bool IsLiteral => true;

			public long LongValue { get; }

			/// <summary>
			/// The text between the quotes of a string literal; null for a number.
			/// </summary>
			public string StringValue { get; }

			private double? _dReal;

			/// <summary>
			/// The value of a real literal; the whole number of the others.
			/// </summary>
			public double RealValue { get { return _dReal ?? LongValue; } internal set { _dReal = value; } }

			public ulong ULongValue => (ulong)LongValue;

			/// <summary>
			/// STRING for a string literal, LREAL for a real one, else LINT: the parser keeps every number as a 64-bit value.
			/// </summary>
			public TypeClass ConstantType => StringValue != null ? TypeClass.T_STRING : _dReal == null ? TypeClass.T_LINT : TypeClass.T_LREAL;

			public bool Negative => RealValue < 0;

			public ILiteralValue LiteralValue => null;

			/// <summary>
			/// The number with a minus written before it, as one literal (-2.5, REAL#-2.5); null for a based or already signed number.
			/// </summary>
			internal LiteralExpression Negated()
			{
				int nDigits = char.IsDigit(_stText[0]) ? 0 : _stText.IndexOf('#') + 1;
				if (_stText.IndexOf('#', nDigits) >= 0 || _stText[nDigits] == '-')
					return null;
				return new LiteralExpression(_stText.Insert(nDigits, "-"), -LongValue, null) { _dReal = -_dReal };
			}

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => _stText;
		}

		internal class CompoAccessExpression : Node, ICompoAccessExpression
		{
			public CompoAccessExpression(IExpression left, IExpression right)
			{
				Left = left;
				Right = right;
			}

			public IExpression Left { get; }

			public IExpression Right { get; }

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => Left + "." + Right;
		}

		internal class IndexAccessExpression : Node, IIndexAccessExpression
		{
			public IndexAccessExpression(IExpression var, IExpression[] accesses)
			{
				Var = var;
				Accesses = accesses;
			}

			public IExpression Var { get; }

			public IExpression[] Accesses { get; }

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => Var + "[" + string.Join(",", Accesses.Select(a => a.ToString())) + "]";
		}

		internal class AssignmentExpression : Node, IAssignmentExpression
		{
			public AssignmentExpression(IExpression lValue, IExpression rValue)
			{
				LValue = lValue;
				RValue = rValue;
			}

			/// <summary>
			/// The parameter's name; null for an argument given by its position.
			/// </summary>
			public IExpression LValue { get; }

			public IExpression RValue { get; }

			public Operator KindOf => Operator.ST;

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => LValue == null ? RValue.ToString() : LValue + " := " + RValue;
		}

		/// <summary>
		/// A conversion written as the call of its conversion function, as INT_TO_REAL(x).
		/// </summary>
		internal class ConversionExpression : Node, IConversionExpression
		{
			private readonly string _stFunction;

			public ConversionExpression(string stFunction, TypeClass from, TypeClass to, IExpression exp)
			{
				_stFunction = stFunction;
				From = from;
				To = to;
				Exp = exp;
			}

			public IExpression Exp { get; }

			public TypeClass From { get; }

			public TypeClass To { get; }

			public bool Implicit => false;

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => _stFunction + "(" + Exp + ")";
		}

		internal class CallExpression : Node, ICallExpression
		{
			public CallExpression(IExpression callee, IAssignmentExpression[] inputAssigns)
			{
				Callee = callee;
				InputAssigns = inputAssigns;
			}

			public IExpression Callee { get; }

			public IExpression Condition => null;

			public IAssignmentExpression[] InputAssigns { get; }

			public IAssignmentExpression[] OutputAssigns { get; } = new IAssignmentExpression[0];

			public override void AcceptVisitor(IExprVisitor visitor) => (visitor as IExprVisitor2)?.visit(this);

			public override string ToString() => Callee + "(" + string.Join(", ", InputAssigns.Select(a => a.ToString())) + ")";
		}
	}
}
