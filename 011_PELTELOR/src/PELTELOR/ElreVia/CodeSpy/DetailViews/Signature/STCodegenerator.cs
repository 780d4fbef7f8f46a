/*
 * Turns a parsed program tree back into indented structured text, one highlighted token at a time,
 * by walking its statements and expressions as a visitor. Each visit method writes its own
 * keywords and calls AcceptVisitor on its children, and m_iIndent sets the tab depth of each new
 * line. Two stacks carry state through the walk. One holds the scope used to resolve variables,
 * pushed and popped around assignments, call parameters and global-scope access. The other
 * records, for each statement of a sequence, whether a compound statement already placed its
 * disassembly, so the sequence adds disassembly lines only for statements that did not.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Globalization;
using PELTELOR.ElreVia.CodeSpy.Disassembler;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	/// <summary>
	/// Visitor that writes every statement and expression kind it receives into the code lines of
	/// an STWriterHelper. A caller builds it with one of the constructors, sets the optional
	/// line-break and indentation properties, and hands a parse tree or compiled POU to visit. It
	/// then reads the result from CodeLines or StringRepresentation, with the disassembly prolog
	/// and epilog written around the walk when needed.
	/// </summary>
	internal class STCodegenerator : IExprVisitor6
	{
		/// <summary>
		/// One entry of the scope stack: the scope for resolving variables at this depth, plus a
		/// flag set for entries pushed around call parameters.
		/// </summary>
		private class ETypeStackContent
		{
			public IScope scope;
			public bool bInCall;
		}
		/// <summary>
		/// One entry of the statement stack, pushed by visit(ISequenceStatement) for each statement
		/// it visits.
		/// </summary>
		private class StatementStackContent
		{
			/// <summary>
			/// Set by the compound statements (WHILE, REPEAT, FOR, IF, CASE) once they have written
			/// their own disassembly, so the enclosing sequence does not write it a second time.
			/// </summary>
			public bool bOutputDone;
		}

		/// <summary>
		/// When true, AddTypeInfo adds the expression's type in braces after each typed expression.
		/// </summary>
		private bool m_bDisplayTypes;
		/// <summary>
		/// When true, visit(IVariableExpression) adds the variable's data location in braces after
		/// its name.
		/// </summary>
		private bool m_bAddLocation;
		/// <summary>
		/// Checked together with m_scope in visit(IVariableExpression) before a signature name
		/// replaces the variable name; neither field is set in this class.
		/// </summary>
		private bool m_bLookForSignatures;
		private IScope m_scope;

		/// <summary>
		/// Empty source text; the scanner below is built on it and is only used to map Operator
		/// values to their keyword or symbol text.
		/// </summary>
		private static string stText = string.Empty;
		/// <summary>
		/// Operators whose text is written with Operator highlighting when they join infix
		/// operands; any other infix operator text gets Keyword highlighting.
		/// </summary>
		private static HashSet<Operator> s_hsOperators = new HashSet<Operator>();
		private IScanner Scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stText, false, false, true, true);
		/// <summary>
		/// Scope stack of ETypeStackContent entries; the constructor pushes the first entry, so
		/// TopOfStack is never null while the visitor is in use.
		/// </summary>
		private Stack m_stackAttributes = new Stack();

		private STWriterHelper _stwriter;

		/// <summary>
		/// indentation
		/// </summary>
		private int m_iIndent = 0;
		
        /// <summary>
        /// Statement stack of StatementStackContent entries. It is empty outside
        /// visit(ISequenceStatement), so TopOfStackStatement is null there.
        /// </summary>
        private Stack _stackStatements = new Stack();
		private bool _bPragmaStatement = false;

		/// <summary>
		/// Copied from the disassembler writer at construction and false for the constructors that
		/// take no disassembler.
		/// </summary>
		private bool _bDisassemblyExists;
		/// <summary>
		/// Only the constructor that takes a compiled POU creates this writer. Every
		/// WriteDisassembly call, and StatementsWithInstructionOffsets, depends on it.
		/// </summary>
		private DisassemblerWriter _disassembler_writer;
		private bool _bArrayInitialisationNewLines;
		private bool _bStructInitialisationNewlines;
		/// <summary>
		/// Set while the count of a repeated array initialiser is being visited, so the integer
		/// literal stores its value in _iMultiArrayInitNumber instead of writing it.
		/// visit(IArrayInitialization) then reads and clears it.
		/// </summary>
		private bool _bMultiArrayInit;
		/// <summary>
		/// Repeat count captured from the last integer literal visited while _bMultiArrayInit was
		/// set. It starts at -1 before any capture.
		/// </summary>
		private int _iMultiArrayInitNumber = -1;

		/// <summary>
		/// Fills the set of symbol operators once per process, before any instance highlights an
		/// infix expression.
		/// </summary>
		static STCodegenerator() 
		{
			s_hsOperators.Add(Operator.LBRACKET);
			s_hsOperators.Add(Operator.LT);
			s_hsOperators.Add(Operator.ST);
			s_hsOperators.Add(Operator.NE);
			s_hsOperators.Add(Operator.R_ASSIGN);
			s_hsOperators.Add(Operator.AMPERSAND);
			s_hsOperators.Add(Operator.POWER);
			s_hsOperators.Add(Operator.LPAREN);
			s_hsOperators.Add(Operator.STEMP);
			s_hsOperators.Add(Operator.SEMICOLON);
			s_hsOperators.Add(Operator.HASH);
			s_hsOperators.Add(Operator.REF_ASSIGN);
			s_hsOperators.Add(Operator.GE);
			s_hsOperators.Add(Operator.COMMA);
			s_hsOperators.Add(Operator.COLON);
			s_hsOperators.Add(Operator.SUB);
			s_hsOperators.Add(Operator.RPAREN);
			s_hsOperators.Add(Operator.EQ);
			s_hsOperators.Add(Operator.ADD);
			s_hsOperators.Add(Operator.DIV);
			s_hsOperators.Add(Operator.RANGE);
			s_hsOperators.Add(Operator.PERCENT);
			s_hsOperators.Add(Operator.GT);
			s_hsOperators.Add(Operator.S_ASSIGN);
			s_hsOperators.Add(Operator.ASSIGN);
			s_hsOperators.Add(Operator.DEREF);
			s_hsOperators.Add(Operator.LE);
			s_hsOperators.Add(Operator.MUL);
			s_hsOperators.Add(Operator.RBRACKET);
		}
		/// <summary>
		/// Plain generator: no type annotations, no locations and a null scope. Variables are then
		/// written by name only.
		/// </summary>
		public STCodegenerator()
			: this(false, false, null)
		{
		}
		/// <summary>
		/// The scope is pushed as the bottom entry of the scope stack even when it is null, which
		/// keeps TopOfStack non-null. The Scope property then returns null and the scope-dependent
		/// lookups are skipped.
		/// </summary>
		public STCodegenerator(bool bDisplayTypes, bool bDisplayLocation, IScope scope)
		{
			_stwriter = new STWriterHelper();
			Push(scope);
			m_bDisplayTypes = bDisplayTypes;
			m_bAddLocation = bDisplayLocation;	
		}

		/// <summary>
		/// Generator that interleaves disassembly with the code. DetermineDisassembly runs here,
		/// before any visit, so DisassemblyExists and the per-position output are ready when the
		/// tree is walked.
		/// </summary>
		public STCodegenerator(ICompiledPOU cpou, PELTELOR.ElreVia.CodeSpy.Disassembler.ICodeBytesOnlyDisassembler disassembler, bool bShowDisassembly)
			: this(false, false, null)
		{
			_disassembler_writer = new DisassemblerWriter(cpou, disassembler, bShowDisassembly);
			_disassembler_writer.DetermineDisassembly();
			_bDisassemblyExists = _disassembler_writer.DisassemblyExists;
		}

		/// <summary>
		/// Appends the disassembly lines for a source position, passing the current code-line count
		/// so the writer can relate them to the code lines written so far.
		/// </summary>
		private void WriteDisassembly(ISourcePosition position)
		{
			STWriter.AppendCodeLines(_disassembler_writer.WriteFromPosition(position, STWriter.CodeLines.Count));
		}

		/// <summary>
		/// Writes the disassembly writer's opening lines. It is meant to be called before the tree
		/// is visited.
		/// </summary>
		internal void WriteDisassemblyProlog()
		{
			STWriter.AppendCodeLines(_disassembler_writer.WriteDisassemblyStart());
		}

		/// <summary>
		/// Writes the disassembly writer's closing lines after the tree has been visited.
		/// </summary>
		internal void WriteDisassemblyEpilog()
		{
			STWriter.AppendCodeLines(_disassembler_writer.WriteDisassemblyEnd());
		}

		/// <summary>
		/// Joins the ToString of every code line in order. No separator is added here, so any line
		/// breaks must come from the code lines themselves.
		/// </summary>
		public string StringRepresentation
		{
			get
			{
				LStringBuilder sbResult = new LStringBuilder();
				foreach (STCodeLine codeLine in STWriter.CodeLines)
				{
					sbResult.Append(codeLine.ToString());
				}
				return sbResult.ToString();
			}
		}

	    private STWriterHelper STWriter { get { return _stwriter; } }

	    public List<STCodeLine> CodeLines { get { return STWriter.CodeLines; } }

	    public STCodeLine CurrentCodeLine { get { return STWriter.CurrentCodeLine; } }

	    public bool DisassemblyExists { get { return _bDisassemblyExists; } }

	    public bool ArrayInitializationNewLines { set { _bArrayInitialisationNewLines = value; } }

	    public bool StructInitializationNewLines { set { _bStructInitialisationNewlines = value; } }

	    /// <summary>
	    /// Starting tab depth for Indent. It must be set before visiting to move the whole output
	    /// right, e.g. 1 makes top-level statements start with one tab.
	    /// </summary>
	    public int InitialIndendation { set { m_iIndent = value; } }

	    /// <summary>
	    /// Relies on _disassembler_writer, so it is only usable after the constructor that takes a
	    /// compiled POU.
	    /// </summary>
	    public Dictionary<int, int> StatementsWithInstructionOffsets { get { return _disassembler_writer.StatementsInstructionOffsets; } }

	    /// <summary>
	    /// Current scope entry, or null when the stack is empty; the Scope property dereferences it
	    /// directly.
	    /// </summary>
	    private ETypeStackContent TopOfStack
	    {
		    get
		    {
			    if (m_stackAttributes.Count == 0)
				    return null;
			    return m_stackAttributes.Peek() as ETypeStackContent;
		    }
	    }

	    private IScope Scope { get { return TopOfStack.scope; } }

	    private bool InCall
	    {
		    get { return TopOfStack != null && TopOfStack.bInCall; }
		    set { TopOfStack.bInCall = true; }
	    }

	    /// <summary>
	    /// Pushes a scope with the call flag cleared; each Push must be matched by one Pop in the
	    /// same visit method so the scope does not leak into sibling nodes.
	    /// </summary>
	    private void Push(IScope scope)
	    {
		    ETypeStackContent content = new ETypeStackContent();
		    content.scope = scope;
		    content.bInCall = false;

		    m_stackAttributes.Push(content);
	    }

	    /// <summary>
	    /// Variant used around call parameters, where bInCall is true for the parameter's
	    /// assignment.
	    /// </summary>
	    private void Push(IScope scope, bool bInCall)
	    {
		    ETypeStackContent content = new ETypeStackContent();
		    content.scope = scope;
		    content.bInCall = bInCall;

		    m_stackAttributes.Push(content);
	    }

	    private void Pop()
	    {
		    m_stackAttributes.Pop();
	    }

	    private StatementStackContent TopOfStackStatement
	    {
		    get
		    {
			    if (_stackStatements.Count == 0)
				    return null;
			    return _stackStatements.Peek() as StatementStackContent;
		    }
	    }

	    /// <summary>
	    /// Reads false when no statement entry is on the stack.
	    /// </summary>
	    private bool bOutputDone { get { return TopOfStackStatement != null && TopOfStackStatement.bOutputDone; } set { TopOfStackStatement.bOutputDone = true; } }

	    /// <summary>
	    /// Called by the sequence visitor before each statement, always with false; compound
	    /// statements flip the flag on this entry.
	    /// </summary>
	    private void PushStatement(bool bOutputDone)
	    {
		    StatementStackContent content = new StatementStackContent();
		    content.bOutputDone = bOutputDone;
		    _stackStatements.Push(content);
	    }

	    private void PopStatement()
	    {
		    _stackStatements.Pop();
	    }

	    /// <summary>
	    /// Builds one tab per indentation level, e.g. m_iIndent 2 gives two tab characters; 0 or a
	    /// negative depth gives an empty string.
	    /// </summary>
	    internal string Indent
	    {
		    get
		    {
			    string stResult = string.Empty;
			    for (int i = 0; i < m_iIndent; i++)
			    {
				    stResult += "\t";
			    }
			    return stResult;
		    }
	    }

        /// <summary>
        /// Writes nothing unless type display is on; otherwise it writes the type in braces, or
        /// {unknown} when the expression has no type, e.g. {INT} for an integer-typed operand.
        /// </summary>
        private void AddTypeInfo(IExpression expr)
        {
		    if (!m_bDisplayTypes)
				return;
		    if (expr.Type == null)
		    {
				STWriter.AddToken("{unknown}");
				return;
		    }
			STWriter.AddToken("{");
			STWriter.AddToken("" + expr.Type);
			STWriter.AddToken("}");
	    }

	    private void visitVersionContainingExpression(string stPragma, Operator eComparson, Version version)
	    {
		    STWriter.AddToken(stPragma, ESTOptions.Pragma);
		    STWriter.AddToken("(", ESTOptions.Pragma);
		    STWriter.AddToken(Scanner.GetOperatorText(eComparson), ESTOptions.Pragma);
		    STWriter.AddToken(",", ESTOptions.Pragma);
		    STWriter.AddToken("'" + (null == version ? "???" : version.ToString()) + "'", ESTOptions.Pragma);
		    STWriter.AddToken(")", ESTOptions.Pragma);
	    }

	    /// <summary>
	    /// Visits a statement. A try/catch statement is written with __TRY/__CATCH/__FINALLY/__ENDTRY unless it holds a replaced sequence, which is visited instead.
	    /// </summary>
	    /// <param name="statement">any IStatement that could be a TryCatchStatement with replaced sequence</param>
	    private void VisitStatement(IStatement statement)
	    {
		    // Only a try/catch with a non-null Try part takes the try path; any other statement,
		    // or a try/catch without Try, goes through its own AcceptVisitor.
		    if (statement is _ITryCatchStatement && ((_ITryCatchStatement)statement).Try != null)
		    {
			    _ITryCatchStatement TryStatement = (_ITryCatchStatement)statement;
			    if (TryStatement._ReplacedSequence != null)
			    {
				    // When a replaced sequence exists, that sequence is written in place of the
				    // __TRY/__CATCH/__FINALLY/__ENDTRY structure.
				    TryStatement._ReplacedSequence.AcceptVisitor(this);
			    }
			    else
			    {
				    STWriter.AddToken(Indent + "__TRY", ESTOptions.Keyword);
				    STWriter.NewLine();
				    // Each block is visited one level deeper, and the level is restored before the
				    // next keyword so that __CATCH, __FINALLY and __ENDTRY line up with __TRY.
				    m_iIndent++;
				    TryStatement.Try.AcceptVisitor(this);
				    m_iIndent--;
				    if (TryStatement.Catch != null)
				    {
					    STWriter.AddToken(Indent + "__CATCH", ESTOptions.Keyword);
					    STWriter.NewLine();
					    m_iIndent++;
					    TryStatement.Catch.AcceptVisitor(this);
					    m_iIndent--;
				    }
				    if (TryStatement.Finally != null)
				    {
					    STWriter.AddToken(Indent + "__FINALLY", ESTOptions.Keyword);
					    STWriter.NewLine();
					    m_iIndent++;
					    TryStatement.Finally.AcceptVisitor(this);
					    m_iIndent--;
				    }
				    STWriter.AddToken(Indent + "__ENDTRY", ESTOptions.Keyword);
				    STWriter.NewLine();
			    }
		    }
		    else
		    {
			    statement.AcceptVisitor(this);
		    }
	    }

	    #region IExprVisitor5 Members
	    public void visit(ICompiledPOU cpou)
	    {
		    // A compiled POU is written by walking its parse tree from the root.
		    cpou.ParseTree.AcceptVisitor(this);
	    }

	    public void visit(IEmptyStatement empty)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    public void visit(ISequenceStatement seq)
	    {
		    // For each statement, a fresh statement-stack entry is pushed, the statement is
		    // visited and the entry is popped. The disassembly for the statement's position is
		    // written afterwards, unless the statement already wrote it or has no position.
		    foreach (IStatement statement in seq.Statements)
		    {
			    if (!statement.GetFlag(StatementFlag.SourceBased))
			    {
				    STWriter.AddToken("{nobp_flag}", ESTOptions.Pragma);
			    }
			    PushStatement(false);
			    VisitStatement(statement);
			    // The flag must be read before PopStatement, because the pop discards the entry
			    // the statement wrote into.
			    bool bOutputDone = TopOfStackStatement.bOutputDone;
			    PopStatement();
			    if (!bOutputDone && statement.Position != null)
			    {
				    WriteDisassembly(statement.Position);
			    }
		    }
	    }

	    /// <summary>
	    /// Writes WHILE cond DO, the loop's disassembly right after the header line, the body one
	    /// level deeper and END_WHILE. It needs an entry on the statement stack, which the
	    /// enclosing sequence provides.
	    /// </summary>
	    public void visit(IWhileStatement whilst)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("WHILE ", ESTOptions.Keyword);
		    whilst.Condition.AcceptVisitor(this);
		    STWriter.AddToken(" DO", ESTOptions.Keyword);
		    STWriter.NewLine();
		    WriteDisassembly(whilst.Position);
		    m_iIndent++;
		    whilst.Controlled.AcceptVisitor(this);
		    m_iIndent--;
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("END_WHILE", ESTOptions.Keyword);
		    STWriter.NewLine();
		    // Marks this statement's disassembly as written, so visit(ISequenceStatement) does not
		    // add it again after END_WHILE.
		    TopOfStackStatement.bOutputDone = true;
	    }

	    /// <summary>
	    /// The body is written before the condition, as in the source. The condition's disassembly
	    /// follows the UNTIL line, and the loop is closed with END_REPEAT.
	    /// </summary>
	    public void visit(IRepeatStatement repeat)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("REPEAT", ESTOptions.Keyword);
		    STWriter.NewLine();
		    m_iIndent++;
		    repeat.Controlled.AcceptVisitor(this);
		    m_iIndent--;
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("UNTIL ", ESTOptions.Keyword);
		    repeat.Condition.AcceptVisitor(this);
		    STWriter.NewLine();
		    WriteDisassembly(repeat.Condition.Position);
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("END_REPEAT", ESTOptions.Keyword);
		    STWriter.NewLine();
		    TopOfStackStatement.bOutputDone = true;
	    }

	    /// <summary>
	    /// Writes FOR counter := start TO bound [BY step] DO. An assignment as the counter start is
	    /// written part by part with a fixed := operator; any other start expression is visited as
	    /// it stands.
	    /// </summary>
	    public void visit(IForStatement forloop)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("FOR", ESTOptions.Keyword);
		    STWriter.AddToken(" ");
		    if (forloop.CounterStart != null)
		    {
			    IAssignmentExpression ass = forloop.CounterStart as IAssignmentExpression;
			    if (ass != null)
			    {
				    ass.LValue.AcceptVisitor(this);
				    STWriter.AddToken(" ");
				    STWriter.AddToken(":=", ESTOptions.Operator);
				    STWriter.AddToken(" ");
				    ass.RValue.AcceptVisitor(this);
			    }
			    else
			    {
				    forloop.CounterStart.AcceptVisitor(this);
			    }
		    }
		    STWriter.AddToken(" ");
		    STWriter.AddToken("TO", ESTOptions.Keyword);
		    STWriter.AddToken(" ");
		    forloop.UpperBound.AcceptVisitor(this);
		    if (forloop.By != null)
		    {
			    STWriter.AddToken(" ");
			    STWriter.AddToken("BY", ESTOptions.Keyword);
			    STWriter.AddToken(" ");
			    forloop.By.AcceptVisitor(this);
		    }
		    STWriter.AddToken(" ");
		    STWriter.AddToken("DO", ESTOptions.Keyword);
		    STWriter.NewLine();
		    // Disassembly for the start value and the upper bound goes after the header line, and
		    // the step's disassembly goes after the body. These positions are taken with
		    // null-conditional access, since CounterStart and By may be absent.
		    WriteDisassembly(forloop.CounterStart?.Position);
		    WriteDisassembly(forloop.UpperBound.Position);
		    m_iIndent++;
		    forloop.Controlled.AcceptVisitor(this);
		    m_iIndent--;
		    WriteDisassembly(forloop.By?.Position);
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("END_FOR", ESTOptions.Keyword);
		    STWriter.NewLine();
		    TopOfStackStatement.bOutputDone = true;
	    }

	    public void visit(IExitStatement exit)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("EXIT", ESTOptions.Keyword);
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    public void visit(IContinueStatement cont)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("CONTINUE", ESTOptions.Keyword);
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    /// <summary>
	    /// A copy of the current scope is pushed for the whole assignment and popped at the end, so
	    /// anything pushed inside the operands cannot change the scope seen by the caller.
	    /// </summary>
	    public void visit(IAssignmentExpression assign)
	    {
		    Push(Scope);
		    // For the ST kind the value is written first and the target last, around the scanner
		    // text for that operator, e.g. value ST target.
		    if (assign.KindOf == Operator.ST)
		    {
			    assign.RValue.AcceptVisitor(this);
			    STWriter.AddToken(" ");
			    STWriter.AddToken(Scanner.GetOperatorText(assign.KindOf), ESTOptions.Operator);
			    STWriter.AddToken(" ");
			    assign.LValue.AcceptVisitor(this);
		    }
		    else if (assign.KindOf == Operator.STEMP)
		    {
			    assign.LValue.AcceptVisitor(this);
			    STWriter.AddToken(" ");
			    STWriter.AddToken(":=", ESTOptions.Operator);
			    STWriter.AddToken(" ");
			    assign.RValue.AcceptVisitor(this);
		    }
		    else
		    {
			    assign.LValue.AcceptVisitor(this);
			    STWriter.AddToken(" ");
			    STWriter.AddToken(Scanner.GetOperatorText(assign.KindOf), ESTOptions.Operator);
			    STWriter.AddToken(" ");
			    // A frame-pointer value is written through its own ToString instead of being
			    // visited.
			    if (assign.RValue is _IFramePointerExpression)
			    {
				    STWriter.AddToken("" + assign.RValue);
			    }
			    else
				    assign.RValue.AcceptVisitor(this);
		    }
		    Pop();
	    }

	    /// <summary>
	    /// Writes IF cond THEN, the IF statement's disassembly, then each ELSIF and the ELSE branch
	    /// with its body one level deeper, and finally END_IF;. Only the position of the IF
	    /// statement itself gets disassembly here; the sequences inside the branches add their own.
	    /// </summary>
	    public void visit(IIfStatement ifst)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("IF", ESTOptions.Keyword);
		    STWriter.AddToken(" ");
		    ifst.Condition.AcceptVisitor(this);
		    STWriter.AddToken(" ");
		    STWriter.AddToken("THEN", ESTOptions.Keyword);
		    STWriter.NewLine();
		    WriteDisassembly(ifst.Position);
		    m_iIndent++;
		    ifst.IfThen.AcceptVisitor(this);
		    m_iIndent--;
		    if (ifst.ElseIf != null)
		    {
			    foreach (IElseIf elif in ifst.ElseIf)
			    {
				    STWriter.AddToken(Indent);
				    STWriter.AddToken("ELSEIF", ESTOptions.Keyword);
				    STWriter.AddToken(" ");
				    elif.Condition.AcceptVisitor(this);
				    STWriter.AddToken(" ");
				    STWriter.AddToken("THEN", ESTOptions.Keyword);
				    STWriter.NewLine();
				    m_iIndent++;
				    elif.Controlled.AcceptVisitor(this);
				    m_iIndent--;
			    }
		    }
		    if (ifst.IfElse != null)
		    {
			    STWriter.AddToken(Indent);
			    STWriter.AddToken("ELSE", ESTOptions.Keyword);
			    STWriter.NewLine();
			    m_iIndent++;
			    ifst.IfElse.AcceptVisitor(this);
			    m_iIndent--;
		    }
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("END_IF", ESTOptions.Keyword);
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
		    TopOfStackStatement.bOutputDone = true;
	    }

	    /// <summary>
	    /// A conditional return is written as RETURN(cond); followed by a newline, and an
	    /// unconditional one as RETURN;.
	    /// </summary>
	    public void visit(IReturnStatement returnst)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("RETURN", ESTOptions.Keyword);
		    if (returnst.Condition != null)
		    {
			    STWriter.AddToken("(", ESTOptions.Operator);
			    returnst.Condition.AcceptVisitor(this);
			    STWriter.AddToken(")", ESTOptions.Operator);
		    }
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    /// <summary>
	    /// Writes JMP, the parenthesised condition when there is one, then the label text and a
	    /// semicolon.
	    /// </summary>
	    public void visit(IJumpStatement gotost)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("JMP ", ESTOptions.Keyword);
		    if (gotost.Condition != null)
		    {
			    STWriter.AddToken("(", ESTOptions.Operator);
			    gotost.Condition.AcceptVisitor(this);
			    STWriter.AddToken(")", ESTOptions.Operator);
		    }
		    STWriter.AddToken(gotost.Label);
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    public void visit(ILabelStatement label)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken(label.Text);
		    STWriter.AddToken(":", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    public void visit(ICommentStatement comment)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("(*", ESTOptions.Comment_Normal);
		    STWriter.AddToken(comment.Text, ESTOptions.Comment_Normal);
		    STWriter.AddToken("*)", ESTOptions.Comment_Normal);
		    STWriter.NewLine();
	    }

	    public void visit(IPragmaStatement pragma)
	    {
		    if (pragma.Text.StartsWith("{") && pragma.Text.EndsWith("}"))
			{
				STWriter.AddToken(pragma.Text, ESTOptions.Pragma);
			}
            else
			{
				STWriter.AddToken("{", ESTOptions.Pragma);
				STWriter.AddToken(pragma.Text, ESTOptions.Pragma);
				STWriter.AddToken("}", ESTOptions.Pragma);
			}
		    STWriter.NewLine();
	    }

	    public void visit(IExpressionStatement expstat)
	    {
		    STWriter.AddToken(Indent);
		    expstat.Expr.AcceptVisitor(this);
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    public void visit(IVariableDeclarationStatement vds)
	    {
		    STWriter.AddToken(Indent);

		    // Names are separated by ", " with no separator after the last, e.g. three names give
		    // a, b, c.
		    for (int i = 0; i < vds.VariableNames.Length; ++i)
		    {
			    vds.VariableNames[i].AcceptVisitor(this);
			    if (i < vds.VariableNames.Length - 1)
			    {
				    STWriter.AddToken(",", ESTOptions.Operator);
				    STWriter.AddToken(" ");
			    }
		    }
		    if (vds.AddressLocation != null)
		    {
				STWriter.AddToken(" ");
				STWriter.AddToken("AT", ESTOptions.Keyword);
				STWriter.AddToken(" ");
		    }
		    STWriter.AddToken(":", ESTOptions.Operator);
		    STWriter.AddToken("" + vds.GetType());
		    if (vds.InitializationExpression != null)
		    {
				STWriter.AddToken(" ");
				STWriter.AddToken(":=", ESTOptions.Operator);
				STWriter.AddToken(" ");
			    vds.InitializationExpression.AcceptVisitor(this);
		    }
		    STWriter.AddToken(";", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    /// <summary>
	    /// Declaration lists are not expected to reach this visitor; the assertion only fires in
	    /// debug builds, and release builds write nothing.
	    /// </summary>
	    public void visit(IVariableDeclarationListStatement vdls)
	    {
		    Debug.Assert(false, "STCodegenerator visit IVariableDeclarationListStatement should not be called.");
	    }

	    /// <summary>
	    /// Writes the POU keyword, name and, where there is one, the type text; each declaration
	    /// list is then visited.
	    /// </summary>
	    public void visit(IPOUDeclarationStatement pds)
	    {
		    STWriter.AddToken(Scanner.GetOperatorText(pds.Class));
		    STWriter.AddToken(" ");
		    STWriter.AddToken(pds.Name);
		    if (pds.GetType() != null)
		    {
			    STWriter.AddToken(" ");
			    STWriter.AddToken("" + pds.GetType());
		    }
		    STWriter.NewLine();
		    
		    foreach (IVariableDeclarationListStatement vdls in pds.DeclarationLists)
		    {
			    vdls.AcceptVisitor(this);
		    }
	    }

	    public void visit(ITypeDeclarationStatement altdts)
	    {
		    STWriter.AddToken("TYPE ");
		    STWriter.AddToken(altdts.Name);
		    STWriter.AddToken(":", ESTOptions.Operator);
		    STWriter.NewLine();
		    m_iIndent++;
		    // An enum list writes its own parentheses. With the ReplaceVAR_ENUM flag set, an extra
		    // pair surrounds it, giving for example ((A, B := 2)).
		    if (altdts.EnumDeclarationList != null)
		    {
			    if ((altdts.Flags & TypeFlags.ReplaceVAR_ENUM) == TypeFlags.ReplaceVAR_ENUM)
				    STWriter.AddToken("(", ESTOptions.Operator);
			    altdts.EnumDeclarationList.AcceptVisitor(this);
			    if ((altdts.Flags & TypeFlags.ReplaceVAR_ENUM) == TypeFlags.ReplaceVAR_ENUM)
				    STWriter.AddToken(")", ESTOptions.Operator);
		    }
		    else if (altdts.AliasType != null)
		    {
			    STWriter.AddToken(altdts.AliasType.ToString());
		    }
		    if (altdts.InitialValue != null)
		    {
				STWriter.AddToken(" ");
				STWriter.AddToken(":=", ESTOptions.Operator);
				STWriter.AddToken(" ");
			    STWriter.AddToken(altdts.InitialValue.ToString());
		    }
		    STWriter.AddToken(";", ESTOptions.Operator);
		    m_iIndent--;
		    STWriter.AddToken("END_TYPE", ESTOptions.Keyword);
		    STWriter.NewLine();
	    }

	    public void visit(IEnumDeclarationStatement edecl)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken(edecl.Name);
		    if (edecl.Value != null)
		    {
				STWriter.AddToken(" ");
				STWriter.AddToken(":=", ESTOptions.Operator);
				STWriter.AddToken(" ");
			    STWriter.AddToken(edecl.Value.ToString());
		    }
	    }

	    /// <summary>
	    /// Writes the items inside parentheses. iCount is compared with the collection size so that
	    /// a comma follows every item except the last, e.g. 3 items give 2 commas.
	    /// </summary>
	    public void visit(IEnumDeclarationListStatement eds)
	    {
		    ICollection<IEnumDeclarationStatement> colStatements = eds.Enumerations;
		    STWriter.AddToken("(", ESTOptions.Operator);
		    int iCount = 0;
		    foreach (IEnumDeclarationStatement state in eds.Enumerations)
		    {
			    ++iCount;
			    state.AcceptVisitor(this);
			    if (iCount < colStatements.Count)
				    STWriter.AddToken(",", ESTOptions.Operator);
		    }
		    STWriter.AddToken(")", ESTOptions.Operator);
	    }

	    /// <summary>
	    /// Writes callee(inputs, outputs). A condition wraps the whole call as CALC(cond,
	    /// callee(...)), and the extra closing parenthesis is added at the end.
	    /// </summary>
	    public void visit(ICallExpression call)
	    {
		    if (call.Condition != null)
		    {
			    STWriter.AddToken("CALC", ESTOptions.Keyword);
			    STWriter.AddToken("(", ESTOptions.Operator);
			    call.Condition.AcceptVisitor(this);
				STWriter.AddToken(",", ESTOptions.Operator);
			    STWriter.AddToken(" ");
		    }

		    call.Callee.AcceptVisitor(this);
		    STWriter.AddToken("(", ESTOptions.Operator);
		    bool bMoreInputs = false;

			// When the first input assignment has a null target, the inputs are positional and
			// only their values are written, e.g. F(1, 2). Otherwise every input is written as a
			// full assignment, e.g. F(a := 1, b := 2).
			if (call.InputAssigns.Length > 0 && call.InputAssigns[0].LValue is INullExpression)
			{
				List<IExpression> exprs = new List<IExpression>();
				foreach (IAssignmentExpression a in call.InputAssigns)
				{
					exprs.Add(a.RValue);
				}
				for (var i = 0; i < exprs.Count; ++i)
				{
					exprs[i].AcceptVisitor(this);
					bMoreInputs = true;
					if (i != exprs.Count - 1)
					{
						STWriter.AddToken(",", ESTOptions.Operator);
						STWriter.AddToken(" ");
					}
				}
			}
			else
			{
				IList<IAssignmentExpression> assignments = call.InputAssigns;
				for (var i = 0; i < assignments.Count; ++i)
				{
					// Each parameter assignment is visited under a pushed copy of the scope with
					// the call flag set, and the copy is popped right after.
					Push(Scope, true);
					assignments[i].AcceptVisitor(this);
					Pop();
					bMoreInputs = true;
					if (i != assignments.Count - 1)
					{
						STWriter.AddToken(",", ESTOptions.Operator);
						STWriter.AddToken(" ");
					}
				}
			}

			// Worked example: two inputs and one output give F(a := 1, b := 2, q ...), with a
			// comma before the output. No inputs and two outputs give F(q1 ..., q2 ...), with a
			// comma only between the outputs.
			IList<IAssignmentExpression> outputAssigns = call.OutputAssigns;
			// A comma is written before every output when there was at least one input; with no
			// inputs, a comma is written before every output except the first.
			for (var i = 0; i < outputAssigns.Count; ++i)
			{
				if (bMoreInputs || i > 0)
				{
					STWriter.AddToken(",", ESTOptions.Operator);
					STWriter.AddToken(" ");
				}
				Push(Scope, true);
				outputAssigns[i].AcceptVisitor(this);
				Pop();
			}
		    STWriter.AddToken(")", ESTOptions.Operator);
		    if (call.Condition != null)
		    {
				STWriter.AddToken(")", ESTOptions.Operator);
		    }
			// The type annotation is written after the closing parenthesis, so it applies to the
			// whole call.
			AddTypeInfo(call);
	    }

	    public void visit(ICallInstanceExpression callInstance)
	    {
		    STWriter.AddToken("__@RegPINST");
	    }

	    /// <summary>
	    /// Operators listed here are written in function form by visit(IOperatorExpression), e.g.
	    /// MAX(a, b). Any operator not listed returns false and is written in infix form.
	    /// </summary>
	    internal static bool IsPrefixOperator(Operator op)
	    {
		    switch (op)
		    {
			    case Operator.NOP:
			    case Operator.TIME:
			    case Operator.LTIME:
			    case Operator.ABS:
			    case Operator.SQRT:
			    case Operator.LN:
			    case Operator.LOG:
			    case Operator.EXP:
			    case Operator.SIN:
			    case Operator.COS:
			    case Operator.TAN:
			    case Operator.ASIN:
			    case Operator.ACOS:
			    case Operator.ATAN:
			    case Operator.EXPT:
			    case Operator.SEL:
			    case Operator.MUX:
			    case Operator.LIMIT:
			    case Operator.MIN:
			    case Operator.MAX:
			    case Operator.SHL:
			    case Operator.SHR:
			    case Operator.ROL:
			    case Operator.ROR:
			    case Operator.ADR:
			    case Operator.BITADR:
			    case Operator.SIZEOF:
			    case Operator.TRUNC:
			    case Operator.TRUNC_INT:
			    case Operator.INDEXOF:
			    case Operator.NOT:
			    case Operator.ISVALIDREF:
			    case Operator.QUERYINTERFACE:
			    case Operator.XSIZEOF:
			    case Operator.DELETE:
			    case Operator.QUERYPOINTER:
			    case Operator.VARINFO:
			    case Operator.POSITION:
			    case Operator.POUNAME:
			    case Operator.CLASSNAME:
			    case Operator.ISVALIDPTR:
			    case Operator.ROUND:
			    case Operator.MEMCPY:
			    case Operator.MEMSET:
			    case Operator.LOWER_BOUND:
			    case Operator.UPPER_BOUND:
			    case Operator.LEN:
			    case Operator.COMPARE_AND_SWAP:
			    case Operator.TESTANDSET:
			    case Operator.XADD:
			    case Operator.VECTOR_DOT:
			    case Operator.VECTOR_MAX:
			    case Operator.VECTOR_MIN:
			    case Operator.VECTOR_SQRT:
			    case Operator.VECTOR_ABS:
			    case Operator.CURRENTTASKNAME:
			    case Operator.CURRENTTASKINDEX:
			    case Operator.APPLICATIONNAME:
			    case Operator.TASK:
			    case Operator.COMPONENT:
			    case Operator.PACK:
			    case Operator.UNPACK:
			    case Operator.SWAP:
			    case Operator.BITCAST:
			    case Operator.TYPEOF:
			        return true;
		    }

			return false;
	    }

	    public void visit(IOperatorExpression op)
	    {
		    // Prefix operators are written as keyword(op1, op2, ...).
		    if (IsPrefixOperator(op.Code))
		    {
				STWriter.AddToken(Scanner.GetOperatorText(op.Code), ESTOptions.Keyword);
				STWriter.AddToken("(", ESTOptions.Operator);
			    IList<IExpression> operands = op.Operands;
			    for (int i = 0; i < operands.Count; ++i)
			    {
				    operands[i].AcceptVisitor(this);
				    if (i < operands.Count - 1)
				    {
						STWriter.AddToken(",", ESTOptions.Operator);
						STWriter.AddToken(" ");
				    }
			    }
				STWriter.AddToken(")", ESTOptions.Operator);
		    }
		    else
		    {
			    // Infix operators are written inside parentheses with the operator text between
			    // each pair of operands, e.g. (a + b + c). With a single operand, only (a) is
			    // written, because the separator appears only between operands.
			    string stOp = string.Empty;
			    stOp = Scanner.GetOperatorText(op.Code);
			    IList<IExpression> operands = op.Operands;
				STWriter.AddToken("(", ESTOptions.Operator);
			    for (int i = 0; i < operands.Count; ++i)
			    {
				    operands[i].AcceptVisitor(this);
				    if (i < operands.Count - 1)
				    {
					    STWriter.AddToken(" ");
					    // Symbolic operators in s_hsOperators get Operator highlighting; other
					    // operator text between operands is highlighted as a keyword.
					    if (s_hsOperators.Contains(op.Code))
						    STWriter.AddToken(stOp, ESTOptions.Operator);
					    else
						    STWriter.AddToken(stOp, ESTOptions.Keyword);
					    STWriter.AddToken(" ");
				    }
			    }
				STWriter.AddToken(")", ESTOptions.Operator);
		    }
			AddTypeInfo(op);
	    }

	    /// <summary>
	    /// Written as __CAST(base,type). Either the type expression, the explicitly given type, or
	    /// both follow the comma, depending on which is set.
	    /// </summary>
	    public void visit(ICastExpression cast)
	    {
		    STWriter.AddToken("__CAST");
		    STWriter.AddToken("(", ESTOptions.Operator);
		    cast.Base.AcceptVisitor(this);
			STWriter.AddToken(",", ESTOptions.Operator);
		    if (cast.ExprWithType != null)
		    {
			    cast.ExprWithType.AcceptVisitor(this);
		    }
		    if (cast.ExplicitelySpecifiedType != null)
		    {
			    STWriter.AddToken("" + cast.ExplicitelySpecifiedType);
		    }
		    STWriter.AddToken(")", ESTOptions.Operator);
	    }

	    /// <summary>
	    /// Written as __NEW(type(param, param),count). The parenthesised parameter list appears
	    /// only when the expression also offers initialisation parameters, and those parameters are
	    /// separated by commas without spaces.
	    /// </summary>
	    public void visit(INewExpression newexp)
	    {
		    STWriter.AddToken("__NEW");
		    STWriter.AddToken("(", ESTOptions.Operator);
		    STWriter.AddToken("" + newexp.Type);
		    INewExpression2 newExp2 = newexp as INewExpression2;
			if (newExp2?.FBInitParams != null)
		    {
			    STWriter.AddToken("(", ESTOptions.Operator);
			    bool bFirst = true;
			    foreach (IAssignmentExpression fbParam in newExp2.FBInitParams)
			    {
				    if (bFirst)
				    {
					    bFirst = false;
				    }
				    else
				    {
					    STWriter.AddToken(",", ESTOptions.Operator);
				    }
				    fbParam.AcceptVisitor(this);
			    }
			    STWriter.AddToken(")", ESTOptions.Operator);
		    }
			STWriter.AddToken(",", ESTOptions.Operator);
		    newexp.Count.AcceptVisitor(this);
		    STWriter.AddToken(")", ESTOptions.Operator);
	    }

	    public void visit(ITypeExpression typeexp)
	    {
		    STWriter.AddToken("" + typeexp.Type);
	    }

	    /// <summary>
	    /// A conversion between equal type classes writes only the inner expression, with no
	    /// conversion wrapper.
	    /// </summary>
	    public void visit(IConversionExpression conv)
	    {
		    if (conv.From == conv.To)
			    conv.Exp.AcceptVisitor(this);
		    else
		    {
			    // The name comes from the upper-cased enum name, e.g. Int to Real gives
			    // INT_TO_REAL(x). Five type classes override it: DateAndTime with DT, TimeOfDay
			    // with TOD, and the three X types with their __ forms.
			    string stFrom = conv.From.ToString().ToUpperInvariant();
			    if (conv.From == TypeClass.DateAndTime)
				    stFrom = "DT";
			    if (conv.From == TypeClass.TimeOfDay)
				    stFrom = "TOD";
			    if (conv.From == TypeClass.UXInt)
				    stFrom = "__UXINT";
			    if (conv.From == TypeClass.XWord)
				    stFrom = "__XWORD";
			    if (conv.From == TypeClass.XInt)
				    stFrom = "__XINT";
			    string stTo = conv.To.ToString().ToUpperInvariant();
			    if (conv.To == TypeClass.DateAndTime)
				    stTo = "DT";
			    if (conv.To == TypeClass.TimeOfDay)
				    stTo = "TOD";
			    if (conv.To == TypeClass.UXInt)
				    stTo = "__UXINT";
			    if (conv.To == TypeClass.XWord)
				    stTo = "__XWORD";
			    if (conv.To == TypeClass.XInt)
				    stTo = "__XINT";

				STWriter.AddToken(stFrom);
				STWriter.AddToken("_TO_");
				STWriter.AddToken(stTo);
				STWriter.AddToken("(", ESTOptions.Operator);
			    conv.Exp.AcceptVisitor(this);
				STWriter.AddToken(")", ESTOptions.Operator);
		    }

			AddTypeInfo(conv);
	    }

	    public void visit(IThisExpression thisexp)
	    {
		    STWriter.AddToken("THIS", ESTOptions.Keyword);
			AddTypeInfo(thisexp);
	    }

	    public void visit(IBaseExpression baseexp)
	    {
		    STWriter.AddToken("SUPER");
			AddTypeInfo(baseexp);
	    }

	    /// <summary>
	    /// Each constant type has its own literal form: quoted and escaped strings, typed reals,
	    /// TRUE/FALSE, typed 64-bit words, plain integers, split-up durations, and typed date,
	    /// time-of-day and enum values.
	    /// </summary>
	    public void visit(ILiteralExpression literal)
	    {
		    TypeClass typeclass = literal.ConstantType;
		    switch (typeclass)
		    {
			    case TypeClass.String:
					STWriter.AddToken("'", ESTOptions.SingleByte_String_Literal);
					// STRING literals are escaped in single-byte mode, so an embedded single quote
					// becomes $' and a double quote stays as it is.
					STWriter.AddToken(MakeIecString(literal.StringValue, false), ESTOptions.SingleByte_String_Literal);
					STWriter.AddToken("'", ESTOptions.SingleByte_String_Literal);
			        break;
			    case TypeClass.WString:
			    case TypeClass.XString:
					STWriter.AddToken("'", ESTOptions.DoubleByte_String_Literal);
					STWriter.AddToken(MakeIecString(literal.StringValue, true), ESTOptions.DoubleByte_String_Literal);
					STWriter.AddToken("'", ESTOptions.DoubleByte_String_Literal);
			        break;
			    case TypeClass.LReal:
			    case TypeClass.Real:
					STWriter.AddToken(TypeClassToString(literal.ConstantType), ESTOptions.Real_Literal);
					STWriter.AddToken("#");
					STWriter.AddToken(literal.RealValue.ToString("R", NumberFormatInfo.InvariantInfo));
			        break;
			    case TypeClass.AnyReal:
			        {
			            // A round-trip ("R") formatted real that parses as a whole number gets .0
			            // added, so it still reads as a real: 3.0 is written as 3.0 instead of 3,
			            // while 2.5 stays 2.5.
			            var realValue = literal.RealValue;
			            string stResult = realValue.ToString("R", NumberFormatInfo.InvariantInfo);
			            long lNotUsed;
			            if (long.TryParse(stResult, out lNotUsed))
			            {
			                string stWithFloatpoint = stResult + ".0";
			                double dNotUsed;
			                if (double.TryParse(stWithFloatpoint, out dNotUsed))
			                {
			                    stResult = stWithFloatpoint;
			                }
			            }
						STWriter.AddToken(stResult, ESTOptions.Real_Literal);
			            break;
			        }
			    case TypeClass.Bool:
					if (literal.LongValue == 0)
					{
						STWriter.AddToken("FALSE", ESTOptions.Boolean_Literal);
					}
					else
					{
						STWriter.AddToken("TRUE", ESTOptions.Boolean_Literal);
					}
			        break;
			    case TypeClass.LWord:
			    case TypeClass.ULInt:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken("" + literal.ULongValue);
			        break;
			    case TypeClass.SInt:
			    case TypeClass.Int:
			    case TypeClass.DInt:
			    case TypeClass.LInt:
			    case TypeClass.USInt:
			    case TypeClass.UInt:
			    case TypeClass.UDInt:
			    case TypeClass.AnyInt:
			    case TypeClass.UXInt:
			    case TypeClass.XInt:
				    // While a repeat count is being captured, the integer is stored in
				    // _iMultiArrayInitNumber instead of being written, and
				    // visit(IArrayInitialization) writes it in front of the bracket.
				    if (_bMultiArrayInit)
				    {
					    _iMultiArrayInitNumber = (int) literal.LongValue;
				    }
				    else
				    {
					    // Negative literals use the signed value and all others use the unsigned
					    // one, so large unsigned constants are not shown as negative.
					    if (literal.Negative)
					    {
						    STWriter.AddToken("" + literal.LongValue, ESTOptions.Integer_Literal);
					    }
					    else
					    {
							STWriter.AddToken("" + literal.ULongValue, ESTOptions.Integer_Literal);
					    }
				    }
			        break;
			    case TypeClass.Time:
			        {
			            STWriter.AddToken(TypeClassToString(literal.ConstantType));
			            STWriter.AddToken("#");
			            // The value is taken as milliseconds. Minutes appear when it reaches
			            // 60000, and seconds when the whole value reaches 1000. For example, 61500
			            // gives 1m1s500ms, and 60000 gives 1m0s0ms.
			            ulong iTime = literal.ULongValue;
			            ulong lTimeResult = iTime;
			            if (iTime >= 60000)
			            {
			                STWriter.AddToken("" + (iTime/60000));
			                STWriter.AddToken("m");
			                lTimeResult = iTime%60000;
			            }
			            if (iTime >= 1000)
			            {
			                STWriter.AddToken("" + (lTimeResult/1000));
			                STWriter.AddToken("s");
			                lTimeResult = lTimeResult%1000;
			            }
			            STWriter.AddToken("" + lTimeResult);
			            STWriter.AddToken("ms");
			            break;
			        }
			    case TypeClass.LTime:
			     {
			         STWriter.AddToken(TypeClassToString(literal.ConstantType));
			         
			         STWriter.AddToken("#");
			         // The value is taken as nanoseconds and split into m, s, ms and us parts.
			         // Each unit is written when the whole value reaches it, so 1500000 gives
			         // 1ms500us0ns.
			         ulong iTime = literal.ULongValue;
			         ulong lTimeResult = iTime;
			         if (iTime >= 60000000000)
			         {
			             STWriter.AddToken("" + (iTime / 60000000000));
			             STWriter.AddToken("m");
			             lTimeResult = iTime % 60000000000;
			         }
			         if (iTime >= 1000000000)
			         {
			             STWriter.AddToken("" + (lTimeResult / 1000000000));
			             STWriter.AddToken("s");
			             lTimeResult = lTimeResult % 1000000000;
			         }
			         if (iTime >= 1000000)
			         {
			             STWriter.AddToken("" + (lTimeResult / 1000000));
			             STWriter.AddToken("ms");
			             lTimeResult = lTimeResult % 1000000;
			         }
                     if (iTime >= 1000)
                     {
                         STWriter.AddToken("" + (lTimeResult / 1000));
                         STWriter.AddToken("us");
                         lTimeResult = lTimeResult % 1000;
                     }
			         STWriter.AddToken("" + lTimeResult);
			         STWriter.AddToken("ns");
			         break;
			     }
			    case TypeClass.DateAndTime:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(ConversionHelper.DTToString(literal.ULongValue), ESTOptions.DATE_AND_TIME_Literal);
			        break;
			    case TypeClass.TimeOfDay:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(ConversionHelper.TODToString(literal.ULongValue), ESTOptions.TIME_OF_DAY_Literal);
			        break;
			    case TypeClass.Date:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken(ConversionHelper.DateToString(literal.ULongValue), ESTOptions.DATE_Literal);
			        break;
			    case TypeClass.Enum:
					STWriter.AddToken(TypeClassToString(literal.ConstantType));
					STWriter.AddToken("#");
					STWriter.AddToken("" + literal.LongValue);
			        break;
			    // Any other type class falls through here. TypeClassToString returns an empty
			    // string rather than null for classes it does not map, so those get an empty type
			    // text, then # and the signed value.
			    default:
			        if (TypeClassToString(literal.ConstantType) == null)
			        {
			            // no type specified
			            if (literal.Negative)
			            {
							STWriter.AddToken("" + literal.LongValue);
			            }
			            else
			            {
			                STWriter.AddToken("" + literal.ULongValue);
			            }
			        }
			        else
			        {
				        STWriter.AddToken(TypeClassToString(literal.ConstantType), ESTOptions.Integer_Literal);
				        STWriter.AddToken("#", ESTOptions.Integer_Literal);
				        STWriter.AddToken("" + literal.LongValue, ESTOptions.Integer_Literal);
			        }
			        break;
		    }

			AddTypeInfo(literal);
	    }

	    /// <summary>
	    /// Maps a type class to the scanner's keyword text. Classes not listed return an empty
	    /// string. VarLengthArray shares the ARRAY keyword with Array.
	    /// </summary>
	    private string TypeClassToString(TypeClass tc)
	    {
		    switch (tc)
		    {
			    case TypeClass.Any:
				    return Scanner.GetOperatorText(Operator.ANY);
			    case TypeClass.AnyBit:
				    return Scanner.GetOperatorText(Operator.ANY_BIT);
			    case TypeClass.AnyDate:
				    return Scanner.GetOperatorText(Operator.ANY_DATE);
			    case TypeClass.AnyInt:
				    return Scanner.GetOperatorText(Operator.ANY_INT);
			    case TypeClass.AnyNum:
				    return Scanner.GetOperatorText(Operator.ANY_NUM);
			    case TypeClass.AnyReal:
				    return Scanner.GetOperatorText(Operator.ANY_REAL);
			    case TypeClass.AnyString:
				    return Scanner.GetOperatorText(Operator.ANY_STRING);
			    case TypeClass.Array:
				    return Scanner.GetOperatorText(Operator.ARRAY);
			    case TypeClass.Bit:
				    return Scanner.GetOperatorText(Operator.BIT);
			    case TypeClass.Bool:
				    return Scanner.GetOperatorText(Operator.BOOL);
			    case TypeClass.Byte:
				    return Scanner.GetOperatorText(Operator.BYTE);
			    case TypeClass.Date:
				    return Scanner.GetOperatorText(Operator.DATE);
			    case TypeClass.DateAndTime:
				    return Scanner.GetOperatorText(Operator.DT);
			    case TypeClass.DInt:
				    return Scanner.GetOperatorText(Operator.DINT);
			    case TypeClass.DWord:
				    return Scanner.GetOperatorText(Operator.DWORD);
			    case TypeClass.Int:
				    return Scanner.GetOperatorText(Operator.INT);
			    case TypeClass.Interface:
				    return Scanner.GetOperatorText(Operator.INTERFACE);
			    case TypeClass.LInt:
				    return Scanner.GetOperatorText(Operator.LINT);
			    case TypeClass.LReal:
				    return Scanner.GetOperatorText(Operator.LREAL);
			    case TypeClass.LTime:
				    return Scanner.GetOperatorText(Operator.LTIME);
			    case TypeClass.LWord:
				    return Scanner.GetOperatorText(Operator.LWORD);
			    case TypeClass.Namespace:
				    return Scanner.GetOperatorText(Operator.NAMESPACE);
			    case TypeClass.ParamsList:
				    return Scanner.GetOperatorText(Operator.PARAMS);
			    case TypeClass.Pointer:
				    return Scanner.GetOperatorText(Operator.POINTER);
			    case TypeClass.Real:
				    return Scanner.GetOperatorText(Operator.REAL);
			    case TypeClass.Reference:
				    return Scanner.GetOperatorText(Operator.REFERENCE);
			    case TypeClass.SInt:
				    return Scanner.GetOperatorText(Operator.SINT);
			    case TypeClass.String:
					return Scanner.GetOperatorText(Operator.STRING);
			    case TypeClass.Subrange:
				    return Scanner.GetOperatorText(Operator.SUBRANGE);
			    case TypeClass.Time:
				    return Scanner.GetOperatorText(Operator.TIME);
			    case TypeClass.TimeOfDay:
				    return Scanner.GetOperatorText(Operator.TOD);
			    case TypeClass.UDInt:
				    return Scanner.GetOperatorText(Operator.UDINT);
			    case TypeClass.UInt:
				    return Scanner.GetOperatorText(Operator.UINT);
			    case TypeClass.ULInt:
				    return Scanner.GetOperatorText(Operator.ULINT);
			    case TypeClass.USInt:
				    return Scanner.GetOperatorText(Operator.USINT);
			    case TypeClass.UXInt:
				    return Scanner.GetOperatorText(Operator.UXINT);
			    case TypeClass.VarLengthArray:
				    return Scanner.GetOperatorText(Operator.ARRAY);
			    case TypeClass.Word:
				    return Scanner.GetOperatorText(Operator.WORD);
			    case TypeClass.WString:
				    return Scanner.GetOperatorText(Operator.WSTRING);
			    case TypeClass.XInt:
				    return Scanner.GetOperatorText(Operator.XINT);
			    case TypeClass.XString:
				    return Scanner.GetOperatorText(Operator.XSTRING);
			    case TypeClass.XWord:
				    return Scanner.GetOperatorText(Operator.XWORD);
			}
			return string.Empty;
	    }

	    /// <summary>
	    /// Escapes text for a literal with $ sequences: NUL, tab, form feed, newline, carriage
	    /// return and $ itself. The quote that ends the literal is escaped too: a single quote for
	    /// STRING, a double quote for WSTRING.
	    /// </summary>
	    private string MakeIecString(string stSource, bool bWstring)
	    {
		    LStringBuilder sbResult = new LStringBuilder();
		    string stTemp = stSource;
		    for (int i = 0; i < stTemp.Length; i++)
		    {
			    char ch = stTemp[i];
			    switch (ch)
			    {
				    case (char)0:
					    if (bWstring)
						    sbResult.Append("$0000");
					    else sbResult.Append("$00");
					    break;
				    case '\t':
					    sbResult.Append("$T");
					    break;
				    case '\f':
					    sbResult.Append("$P");
					    break;
				    case '\n':
					    sbResult.Append("$N");
					    break;
				    case '\r':
					    sbResult.Append("$R");
					    break;
				    case '\'':
					    if (bWstring)
						    sbResult.Append("'");
					    else sbResult.Append("$'");
					    break;
				    case '\"':
					    if (bWstring)
						    sbResult.Append("$\"");
					    else sbResult.Append("\"");
					    break;
				    case '$':
					    sbResult.Append("$$");
					    break;
				    default:
					    // Other control characters below space are written as hexadecimal digits,
					    // two per character for STRING and four for WSTRING; printable characters
					    // are copied unchanged.
					    if (ch >= (char)0 && ch < ' ')
					    {
						    if (bWstring)
							    sbResult.AppendFormat("{0:X4}", ch);
						    else sbResult.AppendFormat("{0:X2}", ch);
					    }
					    else
					    {
						    sbResult.Append(ch);
					    }
					    break;
			    }
		    }
		    return sbResult.ToString();
	    }

	    public void visit(IAddressExpression address)
	    {
		    STWriter.AddToken("" + address.DirectAddress);
			AddTypeInfo(address);
	    }

	    public void visit(IQualifiedNameExpression qne)
	    {
		    // A non-empty namespace is written as namespace.name, and a null or empty one as the
		    // bare name.
		    if (qne.Namespace != null && qne.Namespace != string.Empty)
		    {
			    STWriter.AddToken(qne.Namespace);
			    STWriter.AddToken(".", ESTOptions.Operator);
			    STWriter.AddToken(qne.Name);
		    }
		    else
		    {
				STWriter.AddToken(qne.Name);
		    }
	    }

	    public void visit(IVariableExpression variable)
	    {
		    // When signature lookup is enabled and a scope is set, a resolved signature's name
		    // replaces the variable name and the method returns early, so no location or type
		    // annotation is added.
		    if (m_scope != null && m_bLookForSignatures)
		    {
			    ISignature actSig = variable.GetSignature(m_scope);
			    if (actSig != null)
			    {
					if (_bPragmaStatement)
						STWriter.AddToken(actSig.Name, ESTOptions.Pragma);
					else if (actSig.Name.Contains("__"))
						STWriter.AddToken(actSig.Name, ESTOptions.Implicit);
					else
					    STWriter.AddToken(actSig.Name);
				    return;
			    }
		    }
			if (_bPragmaStatement)
				STWriter.AddToken(variable.Name, ESTOptions.Pragma);
			else if (variable.Name.Contains("__"))
				STWriter.AddToken(variable.Name, ESTOptions.Implicit);
			else
			    STWriter.AddToken(variable.Name);
		    // The location annotation needs a scope, a signature found by SignatureId and a
		    // variable found by VariableId in it; any missing step just skips the annotation.
		    if (Scope != null && !_bPragmaStatement)
		    {
			    ISignature sig = Scope[variable.SignatureId];
			    if (sig != null)
			    {
				    IVariable var = sig[variable.VariableId];
				    if (var != null && m_bAddLocation)
				    {
					    IDataLocation location = var.DataLocation;
						STWriter.AddToken("{");

						// An absolute location starts with its area; a relative one starts at
						// Offset. A relative bit location at offset 4, bit 3 is written as
						// {Offset: 4, BitNr: 3}.
						if (!location.IsRelativ)
						{
							STWriter.AddToken("Area");
							STWriter.AddToken(":", ESTOptions.Operator);
							STWriter.AddToken(" ");
							STWriter.AddToken("" + location.Area);
							STWriter.AddToken(",", ESTOptions.Operator);
							STWriter.AddToken(" ");
						}
						STWriter.AddToken("Offset");
					    STWriter.AddToken(":", ESTOptions.Operator);
					    STWriter.AddToken(" ");
					    STWriter.AddToken("" + location.Offset);

						if (location.IsBitLocation)
						{
							STWriter.AddToken(",", ESTOptions.Operator);
							STWriter.AddToken(" ");
							STWriter.AddToken("BitNr");
							STWriter.AddToken(":", ESTOptions.Operator);
							STWriter.AddToken(" ");
							STWriter.AddToken("" + location.BitNr);
						}
						STWriter.AddToken("}");
				    }
			    }
		    }
			AddTypeInfo(variable);
	    }

	    public void visit(IIndexAccessExpression indexaccess)
	    {
		    // Writes the base, then all index expressions inside one pair of square brackets,
		    // separated by ", ", e.g. a[i, j].
		    indexaccess.Var.AcceptVisitor(this);
		    STWriter.AddToken("[", ESTOptions.Operator);
		    for (int i = 0; i < indexaccess.Accesses.Length; ++i)
		    {
			    indexaccess.Accesses[i].AcceptVisitor(this);
			    if (i < indexaccess.Accesses.Length - 1)
			    {
				    STWriter.AddToken(",", ESTOptions.Operator);
				    STWriter.AddToken(" ");
			    }
		    }
		    STWriter.AddToken("]", ESTOptions.Operator);
			
			AddTypeInfo(indexaccess);
	    }

	    public void visit(ICompoAccessExpression compo)
	    {
		    compo.Left.AcceptVisitor(this);
			if (_bPragmaStatement)
				STWriter.AddToken(".", ESTOptions.Pragma);
			else
			    STWriter.AddToken(".", ESTOptions.Operator);
		    compo.Right.AcceptVisitor(this);
			AddTypeInfo(compo);
	    }

	    public void visit(IDeRefAccessExpression deref)
	    {
		    deref.Base.AcceptVisitor(this);
		    STWriter.AddToken("^", ESTOptions.Operator);
		    AddTypeInfo(deref);
	    }

	    /// <summary>
	    /// A leading dot marks the global scope. The base is visited with the global scope pushed,
	    /// so its variable lookups resolve there, and the matching Pop is guarded by the same null
	    /// check.
	    /// </summary>
	    public void visit(IGlobalScopeExpression globexp)
	    {
		    STWriter.AddToken(".", ESTOptions.Operator);
		    if (Scope != null)
		    {
				IScope globalScope = Scope.GlobalScope;
			    Push(globalScope);
		    }
		    globexp.Base.AcceptVisitor(this);
		    if (Scope != null)
		    {
			    Pop();
		    }
			AddTypeInfo(globexp);
	    }

	    public void visit(ISystemScopeExpression systemscope)
	    {
		    STWriter.AddToken(Scanner.GetOperatorText(Operator.System));
		    STWriter.AddToken(".", ESTOptions.Operator);
		    systemscope.Base.AcceptVisitor(this);
			AddTypeInfo(systemscope);
	    }

	    public void visit(IPoolScopeExpression poolscope)
	    {
		    STWriter.AddToken(Scanner.GetOperatorText(Operator.Pool));
		    STWriter.AddToken(".", ESTOptions.Operator);
		    poolscope.Base.AcceptVisitor(this);
			AddTypeInfo(poolscope);
	    }

	    public void visit(ICurrentTaskExpression currentTaskExp)
	    {
		    STWriter.AddToken(Scanner.GetOperatorText(Operator.TASK));
		    STWriter.AddToken(".", ESTOptions.Operator);
		    currentTaskExp.Base.AcceptVisitor(this);
			AddTypeInfo(currentTaskExp);
	    }

	    /// <summary>
	    /// Written as low..high, the range form used in CASE labels.
	    /// </summary>
	    public void visit(ICaseRangeExpression caserange)
	    {
		    caserange.Low.AcceptVisitor(this);
		    STWriter.AddToken("..");
		    caserange.High.AcceptVisitor(this);
			AddTypeInfo(caserange);
	    }

	    /// <summary>
	    /// Writes the label values separated by commas and ends with a colon, e.g. 1,2,5..7: on its
	    /// own line.
	    /// </summary>
	    public void visit(ICaseLabelStatement caselabel)
	    {
		    STWriter.AddToken(Indent);
		    IList<IExpression> cases = caselabel.cases;
		    for (int i = 0; i < cases.Count; ++i)
		    {
			    cases[i].AcceptVisitor(this);
			    if (i < cases.Count - 1)
			    {
				    STWriter.AddToken(",", ESTOptions.Operator);
			    }
			}
		    STWriter.AddToken(":", ESTOptions.Operator);
		    STWriter.NewLine();
	    }

	    /// <summary>
	    /// Layout: CASE and END_CASE at the current depth, labels and ELSE one level deeper, and
	    /// branch bodies two levels deeper. Only the CASE statement's own position gets
	    /// disassembly, right after the header.
	    /// </summary>
	    public void visit(ICaseStatement casest)
	    {
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("CASE", ESTOptions.Keyword);
		    STWriter.AddToken(" ");
		    casest.Switch.AcceptVisitor(this);
		    STWriter.AddToken(" ");
		    STWriter.AddToken("OF", ESTOptions.Keyword);
		    STWriter.NewLine();
		    WriteDisassembly(casest.Position);
		    m_iIndent++;
		    foreach (ICase c in casest.Cases)
		    {
			    c.Label.AcceptVisitor(this);
			    m_iIndent++;
			    c.Controlled.AcceptVisitor(this);
			    m_iIndent--;
		    }
		    if (casest.Else != null)
		    {
			    STWriter.AddToken(Indent);
			    STWriter.AddToken("ELSE", ESTOptions.Keyword);
			    STWriter.NewLine();
			    m_iIndent++;
			    casest.Else.AcceptVisitor(this);
			    m_iIndent--;
		    }
		    // Undoes the increment made before the labels, so END_CASE lines up with CASE.
		    m_iIndent--;
		    STWriter.AddToken(Indent);
		    STWriter.AddToken("END_CASE", ESTOptions.Keyword);
		    STWriter.NewLine();
		    TopOfStackStatement.bOutputDone = true;
	    }

	    public void visit(IErrorExpression error)
	    {
		    STWriter.AddToken("!!!'ERROR'!!!", ESTOptions.Error);
	    }

	    public void visit(INullExpression nullexp)
	    {
		    STWriter.AddToken("'null'");
	    }

	    /// <summary>
	    /// Written as count(value), e.g. 3(0) for three repeated zeros. Array initialisers use this
	    /// path when line breaks are off.
	    /// </summary>
	    public void visit(IMultipleIndexInitialization multiindex)
	    {
		    multiindex.Number.AcceptVisitor(this);
		    STWriter.AddToken("(", ESTOptions.Operator);
		    multiindex.Value.AcceptVisitor(this);
		    STWriter.AddToken(")", ESTOptions.Operator);
		    AddTypeInfo(multiindex);
	    }

	    /// <summary>
	    /// With line breaks on, each element goes on its own line one level deeper and nested
	    /// arrays start fresh lines. With line breaks off, the whole initialiser is written inline
	    /// as [a, b, c].
	    /// </summary>
	    public void visit(IArrayInitialization arrayinit)
	    {
		    IList<IExpression> initvalues = arrayinit.InitValues;
		    if (_bArrayInitialisationNewLines)
		    {
				// The flag is copied and cleared before the loop, so the inner values are written.
				bool bMultiArrayInit = _bMultiArrayInit;
				_bMultiArrayInit = false;
				// When the current line is still empty it is cleared and reused, so the bracket
				// does not leave a blank line behind; otherwise a new line is started.
				if (STWriter.CurrentCodeLine.IsEmpty)
				{
					STWriter.CurrentCodeLine.Clear();
				}
				else
				{
					STWriter.NewLine();
				}
				STWriter.AddToken(Indent);
				// A repeated nested array gets its captured count as a prefix. For example, an
				// element 2([1, 2]) writes 2([ on its own line, the inner values below it, and ])
				// after them.
				if (bMultiArrayInit)
				{
					STWriter.AddToken(_iMultiArrayInitNumber.ToString(), ESTOptions.Integer_Literal);
					STWriter.AddToken("(", ESTOptions.Operator);
				
				}
				STWriter.AddToken("[", ESTOptions.Operator);
				STWriter.NewLine();
				m_iIndent++;
				for (int i = 0; i < initvalues.Count; i++)
				{
					IMultipleIndexInitialization multiInner = initvalues[i] as IMultipleIndexInitialization;
					IArrayInitialization innerArray = initvalues[i] as IArrayInitialization;
					// A nested array writes its own indentation after starting its own line, so
					// only the other elements get it here.
					if (innerArray == null)
						STWriter.AddToken(Indent);
					if (multiInner == null)
					{
						initvalues[i].AcceptVisitor(this);
					}
					else
					{
						bool bOpenBracket = false;
						// When the repeated value is itself an array, the count is visited with
						// the capture flag set, so the nested array writes it. For a scalar value,
						// the count is written directly and the value is closed with ).
						if (multiInner.Value is IArrayInitialization)
						{
							_bMultiArrayInit = true;
							multiInner.Number.AcceptVisitor(this);
						}
						else
						{
							STWriter.AddToken(multiInner.Number.ToString(), ESTOptions.Integer_Literal);
							STWriter.AddToken("(", ESTOptions.Operator);
							bOpenBracket = true;
							_bMultiArrayInit = false;
						}

						multiInner.Value.AcceptVisitor(this);
					
						if (bOpenBracket)
							STWriter.AddToken(")", ESTOptions.Operator);


					}
					if (i < initvalues.Count - 1)
					{
						STWriter.AddToken(",", ESTOptions.Operator);

						// comment appears at end of line, so don't append newline
						if (innerArray == null)
							STWriter.NewLine();
					}
				}
				m_iIndent--;
				STWriter.NewLine();
				STWriter.AddToken(Indent);
				STWriter.AddToken("]", ESTOptions.Operator);
				if (bMultiArrayInit)
					STWriter.AddToken(")", ESTOptions.Operator);
			}
		    else
		    {
				STWriter.AddToken("[", ESTOptions.Operator);
				for (int i = 0; i < initvalues.Count; i++)
				{
					IMultipleIndexInitialization multiInner = initvalues[i] as IMultipleIndexInitialization;
					if (multiInner == null)
					{
						initvalues[i].AcceptVisitor(this);
					}
					else
					{
						visit(multiInner);
					}
					if (i < initvalues.Count - 1)
					{
						STWriter.AddToken(",", ESTOptions.Operator);
						STWriter.AddToken(" ");
					}
				}
				STWriter.AddToken("]", ESTOptions.Operator);
			}

		    AddTypeInfo(arrayinit);
	    }

	    /// <summary>
	    /// With line breaks on, the opening parenthesis is indented, each component := value goes
	    /// on its own line one level deeper, and the closing parenthesis goes back to the outer
	    /// depth. With line breaks off, the components are written inline, separated by ", ".
	    /// </summary>
	    public void visit(IStructureInitialization structinit)
	    {
		    IList<IAssignmentExpression> comps = structinit.CompoInits;
		    if (_bStructInitialisationNewlines)
			{
				STWriter.AddToken(Indent);
		        m_iIndent++;
		    }
		    STWriter.AddToken("(", ESTOptions.Operator);
		    if (_bStructInitialisationNewlines)
		    {
		        STWriter.NewLine();
				for (int i = 0; i < comps.Count; i++)
				{
					STWriter.AddToken(Indent);
					comps[i].LValue.AcceptVisitor(this);
					STWriter.AddToken(" ");
					STWriter.AddToken(":=", ESTOptions.Operator);
					STWriter.AddToken(" ");
					comps[i].RValue.AcceptVisitor(this);
					if (i < comps.Count - 1)
					{
						STWriter.AddToken(",", ESTOptions.Operator);
						STWriter.AddToken(" ");
					}
					STWriter.NewLine();
				}

		        if (_bStructInitialisationNewlines)
		        {
		            m_iIndent--;
					STWriter.AddToken(Indent);
		            
		        }
		        STWriter.AddToken(")", ESTOptions.Operator);
		    }
		    else
		    {
				for (int i = 0; i < comps.Count; i++)
				{
					comps[i].LValue.AcceptVisitor(this);
					STWriter.AddToken(" ");
					STWriter.AddToken(":=", ESTOptions.Operator);
					STWriter.AddToken(" ");
					comps[i].RValue.AcceptVisitor(this);
					if (i < comps.Count - 1)
					{
						STWriter.AddToken(",", ESTOptions.Operator);
						STWriter.AddToken(" ");
					}
				}
				STWriter.AddToken(")", ESTOptions.Operator);
			}
		    AddTypeInfo(structinit);
	    }

	    public void visit(IDefineReference defref)
	    {
			STWriter.AddToken(defref.Define, ESTOptions.Pragma);
	    }

	    public void visit(IVariableReference varref)
	    {
			STWriter.AddToken("variable", ESTOptions.Pragma);
			STWriter.AddToken(":", ESTOptions.Pragma);
		    varref.Instance.AcceptVisitor(this);
	    }

	    public void visit(ITypeReference typeref)
	    {
			STWriter.AddToken("type");
			STWriter.AddToken(":", ESTOptions.Operator);
		    ITypeReference2 typeexp2 = typeref as ITypeReference2;
		    if (typeexp2 != null)
		    {
				typeexp2.InstanceExpression.AcceptVisitor(this);
		    }
	    }

	    public void visit(IPouReference pouref)
	    {
			if (_bPragmaStatement)
				STWriter.AddToken("pou:", ESTOptions.Pragma);
			else
			{
			    STWriter.AddToken("pou");
			    STWriter.AddToken(":", ESTOptions.Operator);
			}
			IPouReference2 typeexp2 = pouref as IPouReference2;
		    if (typeexp2 != null)
		    {
			    typeexp2.InstanceExpression.AcceptVisitor(this);
		    }
	    }

	    public void visit(IDefinedExpression defexp)
	    {
			STWriter.AddToken("defined", ESTOptions.Pragma);
			STWriter.AddToken("(", ESTOptions.Pragma);
			defexp.ReferencedItem.AcceptVisitor(this);
			STWriter.AddToken(")", ESTOptions.Pragma);
	    }

	    /// <summary>
	    /// AND and OR operands are joined with spaces around the operator word. NOT writes NOT and
	    /// its first operand, then stops. Any other operator uses NOP as its joining text.
	    /// </summary>
	    public void visit(IPragmaOperatorExpression popexp)
	    {
		    IList<IExpression> operands = popexp.AllOperands;
		    string stOperator = "NOP";
		    switch (popexp.Operator)
		    {
			    case Operator.AND:
				    stOperator = "AND";
				    break;
			    case Operator.OR:
				    stOperator = "OR";
				    break;
		    }
		    for (int i = 0; i < operands.Count; i++)
		    {
				if (popexp.Operator == Operator.NOT)
				{
					STWriter.AddToken("NOT", ESTOptions.Pragma);
					STWriter.AddToken(" ");
				}
				operands[i].AcceptVisitor(this);
				if (popexp.Operator == Operator.NOT)
					break;
			    if (i < operands.Count - 1)
			    {
					STWriter.AddToken(" ");
					STWriter.AddToken(stOperator, ESTOptions.Pragma);
					STWriter.AddToken(" ");
			    }
			}
	    }

	    /// <summary>
	    /// The condition text comes from the expression's own ToString and is added directly to the
	    /// current code line, not visited as a tree.
	    /// </summary>
	    public void visit(IPragmaAssertion assertion)
	    {
			STWriter.AddToken("{", ESTOptions.Pragma);
			STWriter.AddToken("assert", ESTOptions.Pragma);
		    STWriter.AddToken("(", ESTOptions.Pragma);
		    CurrentCodeLine.AddToken(assertion.ConditionExpression.ToString(), ESTOptions.Pragma);
			STWriter.AddToken(", ", ESTOptions.Pragma);
			STWriter.AddToken("'" + assertion.ErrorOutput + "'", ESTOptions.Pragma);
			STWriter.AddToken(")", ESTOptions.Pragma);
			STWriter.AddToken("}", ESTOptions.Pragma);
			STWriter.NewLine();
	    }

	    public void visit(ICompilerVersionExpression compversion)
	    {
		    visitVersionContainingExpression("COMPILERVERSION", compversion.OpComparison, compversion.VersionToTest);
	    }

	    public void visit(IPragmaIfStatement pifst)
	    {
		    _bPragmaStatement = true;
		    STWriter.AddToken(Indent);

			STWriter.AddToken("{", ESTOptions.Pragma);
			STWriter.AddToken("IF", ESTOptions.Pragma);
			STWriter.AddToken(" ");

			pifst.ConditionExpression.AcceptVisitor(this);
		    // An isenumtype condition is followed by an error-highlighted note after the
		    // condition.
		    if (pifst.ConditionExpression is IIsEnumTypeExpression)
		    {
				STWriter.AddToken("isenumtype() is not implemented yet!", ESTOptions.Error);
		    }
			STWriter.AddToken("}", ESTOptions.Pragma);
			STWriter.NewLine();
		    _bPragmaStatement = false;
		    m_iIndent++;
		    pifst.IfThenStatement.AcceptVisitor(this);
		    m_iIndent--;
		    if (pifst.ElseIfs != null)
		    {
			    foreach (IElseIf elif in pifst.ElseIfs)
			    {
				    _bPragmaStatement = true;
				    STWriter.AddToken(Indent);

				    STWriter.AddToken("{", ESTOptions.Pragma);
				    STWriter.AddToken("ELSEIF", ESTOptions.Pragma);
				    STWriter.AddToken(" ");

				    elif.Condition.AcceptVisitor(this);

				    STWriter.AddToken("}", ESTOptions.Pragma);
				    STWriter.NewLine();
				    _bPragmaStatement = false;
				    m_iIndent++;
				    elif.Controlled.AcceptVisitor(this);
				    m_iIndent--;
			    }
		    }
		    if (pifst.IfElseStatement != null)
		    {
			    _bPragmaStatement = true;
			    STWriter.AddToken(Indent);

			    STWriter.AddToken("{", ESTOptions.Pragma);
			    STWriter.AddToken("ELSE", ESTOptions.Pragma);
			    STWriter.AddToken("}", ESTOptions.Pragma);
			    STWriter.NewLine();
			    _bPragmaStatement = false;
			    m_iIndent++;
			    pifst.IfElseStatement.AcceptVisitor(this);
			    m_iIndent--;
		    }
		    _bPragmaStatement = true;
		    STWriter.AddToken(Indent);

			STWriter.AddToken("{", ESTOptions.Pragma);
			STWriter.AddToken("END_IF", ESTOptions.Pragma);
			STWriter.AddToken("}", ESTOptions.Pragma);
			STWriter.AddToken("\r\n");
			STWriter.NewLine();
			_bPragmaStatement = false;
	    }

	    public void visit(IBreakPointStatement bpstate)
	    {
		    if (bpstate.SuccessorPosition == -1)
			{
				STWriter.AddToken("{", ESTOptions.Pragma);
				STWriter.AddToken("p", ESTOptions.Pragma);
				STWriter.AddToken("" + bpstate.BPPosition, ESTOptions.Pragma);
				STWriter.AddToken("}", ESTOptions.Pragma);
				STWriter.NewLine();
		    }
		    else 
			{
				STWriter.AddToken("{p " + bpstate.BPPosition + " bp suc " + bpstate.SuccessorPosition + "}", ESTOptions.Pragma);
				STWriter.NewLine();
		    }
	    }

	    public void visit(IDefineStatement defstate)
	    {
		    // A define statement without an identifier writes nothing, not even a line.
		    if (defstate.Ident == null) return;
		    if (defstate.Define)
		    {
			    // A define with a value writes the value in single quotes after the identifier;
			    // without a value, only the identifier is written.
			    if (defstate.Value != null)
			    {
					STWriter.AddToken("{");
					STWriter.AddToken("define");

					STWriter.AddToken(" ");
					STWriter.AddToken(defstate.Ident);

					STWriter.AddToken(" ");
					STWriter.AddToken("'");
					STWriter.AddToken(defstate.Value);
					STWriter.AddToken("'");

			        STWriter.AddToken("}");
			        STWriter.NewLine();
			    }
			    else
			    {
					STWriter.AddToken("{");
					STWriter.AddToken("define");
					STWriter.AddToken(" ");
					STWriter.AddToken(defstate.Ident);
					STWriter.AddToken("}");
					STWriter.NewLine();
			    }
		    }
		    else
		    {
				STWriter.AddToken("{");
				STWriter.AddToken("{");
				STWriter.AddToken("undefine");
		        STWriter.AddToken(" ");
				STWriter.AddToken(defstate.Ident);
				STWriter.AddToken("}");
				STWriter.AddToken("}");
			    STWriter.NewLine();
		    }
	    }

	    public void visit(IHasTypeExpression hastype)
	    {
		    if (hastype == null || hastype.ToString() == string.Empty)
		    {
				STWriter.AddToken("hastype() not implemented yet", ESTOptions.Error);
		    }
		    else
		    {
				STWriter.AddToken("" + hastype, ESTOptions.Pragma);
		    }
	    }

	    public void visit(IIsEnumTypeExpression isenumtype)
	    {
			STWriter.AddToken("isenumtype", ESTOptions.Pragma);
			STWriter.AddToken("(", ESTOptions.Pragma);
			STWriter.AddToken("type", ESTOptions.Pragma);
			STWriter.AddToken(": ", ESTOptions.Pragma);
			STWriter.AddToken("" + isenumtype.ReferencedType, ESTOptions.Pragma);
			STWriter.AddToken(")", ESTOptions.Pragma);
	    }

	    public void visit(IHasAttributeExpression hasattribute)
	    {
		    if (hasattribute != null)
		    {
				STWriter.AddToken("hasattribute(", ESTOptions.Pragma);
				hasattribute.ReferencedItem.AcceptVisitor(this);
				STWriter.AddToken(", ", ESTOptions.Pragma);
			    // A null attribute name is written as ? so the argument list stays complete.
			    if (hasattribute.Attribute == null)
			    {
					STWriter.AddToken("?", ESTOptions.Pragma);
			    }
			    else
				{
					STWriter.AddToken(hasattribute.Attribute, ESTOptions.Pragma);
				}
				STWriter.AddToken(")", ESTOptions.Pragma);
		    }
	    }

	    public void visit(IHasValueExpression hasvalue)
	    {
		    if (hasvalue != null)
		    {
				STWriter.AddToken("hasvalue(", ESTOptions.Pragma);
				STWriter.AddToken(hasvalue.Define, ESTOptions.Pragma);

				STWriter.AddToken(", ", ESTOptions.Pragma);

			    if (hasvalue.DefineValue == null)
			    {
				    STWriter.AddToken("?", ESTOptions.Pragma);
			    }
				else
				{
					STWriter.AddToken(hasvalue.DefineValue, ESTOptions.Pragma);
				}
				STWriter.AddToken(")", ESTOptions.Pragma);
		    }
	    }

	    public void visit(IHasConstantValueExpression hasvalue)
	    {
		    if (hasvalue != null)
		    {
			    STWriter.AddToken("hasconstantvalue(", ESTOptions.Pragma);

			    STWriter.AddToken(((IExprement) hasvalue.Constant).ToString(), ESTOptions.Pragma);

			    STWriter.AddToken(", ", ESTOptions.Pragma);

			    if (hasvalue.ConstantValue == null)
			    {
				    STWriter.AddToken("?", ESTOptions.Pragma);
			    }
			    else
			    {
				    STWriter.AddToken("" + (hasvalue.ConstantValue).ToString(), ESTOptions.Pragma);
			    }

			    // The comparison operator is added as a third argument only when the expression
			    // also offers the extended interface.
			    IHasConstantValueExpression2 hasval2 = hasvalue as IHasConstantValueExpression2;
			    if (hasval2 != null)
			    {
					STWriter.AddToken(", ", ESTOptions.Pragma);
					STWriter.AddToken(Scanner.GetOperatorText(hasval2.OpComparison), ESTOptions.Pragma);
			    }
				STWriter.AddToken(")", ESTOptions.Pragma);
		    }
	    }

	    public void visit(IRuntimeVersionExpression runverExpr)
	    {
		    visitVersionContainingExpression("RUNTIMEVERSION", runverExpr.OpComparison, runverExpr.VersionToTest);
	    }

	    /// <summary>
	    /// A namespace-qualified access is written as namespace#access.
	    /// </summary>
	    public void visit(INamespaceAccessExpression namespaceaccess)
	    {
		    namespaceaccess.Namespace.AcceptVisitor(this);
			STWriter.AddToken("#", ESTOptions.Operator);
		    namespaceaccess.Access.AcceptVisitor(this);
	    }

	    public void visit(IErrorStatement error)
	    {
			STWriter.AddToken("!!!'ERROR'!!!", ESTOptions.Error);
			STWriter.NewLine();
	    }
	    #endregion
	}
}
