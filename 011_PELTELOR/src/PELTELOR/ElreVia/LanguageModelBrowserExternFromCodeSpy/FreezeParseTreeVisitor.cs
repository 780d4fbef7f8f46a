/*
 * Walks a parse tree through the IExprVisitor2 callbacks and appends C# test code to a
 * caller-supplied StringBuilder; that code re-checks the same tree. Each visit method first emits
 * a comment line and an Assert.IsInstanceOfType check for its node, then asserts the node's scalar
 * properties. For each child it declares a new variable statementN from the matching property and
 * passes the child back to AcceptVisitor, which calls the matching visit overload again. The
 * single counter statementIndex is shared by all methods and numbers every declared variable and
 * enumerator, so names stay unique across the whole recursion. The emitted lines start by
 * referring to statement0, which the surrounding generated test must declare before them.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Text;
using System.Globalization;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
	/// <summary>
	/// writes test assertions that reproduce the structure of the visited parse tree
	/// </summary>
	class FreezeParseTreeVisitor : IExprVisitor2
	{
		/// <summary>
		/// string builder
		/// </summary>
		StringBuilder stringBuilder;
		/// <summary>
		/// Number of the most recently declared generated variable. Because it starts at 0, the
		/// first visited node is checked as statement0. Each visit method copies it into local on
		/// entry, since visiting children moves it on. It is incremented before every new variable
		/// or enumerator declaration. It is never reset, so a second tree visited with the same
		/// instance continues the numbering instead of restarting at statement0.
		/// </summary>
		int statementIndex = 0;
		
		/// <see cref="IExprVisitor"/>
		public FreezeParseTreeVisitor(StringBuilder writer)
		{
			// All generated text goes into this builder. The visitor only appends to it, and the
			// caller reads the result after the visit has returned.
			stringBuilder = writer;
		}

		/// <summary>
		/// escapes text so it can be placed inside a generated C# string literal
		/// </summary>
		private static string Escape(string text)
		{
			// A null input is returned as null. AppendFormat writes a null argument as nothing, so
			// the generated literal is then empty.
			if (text == null) {
				return text;
			}
			// The backslash is doubled first, because the quote, carriage return, newline and tab
			// replacements insert backslashes of their own that must not be doubled again.
			// Example: the characters a"b followed by a newline become a\"b\n, which a C# string
			// literal reads back as the original text.
			return text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
		}

		///<see cref="IRepeatStatement"/>
		public void visit(IRepeatStatement repeat)
		{
			// local keeps the number of the variable holding this repeat node. The visits of
			// Condition and Controlled move statementIndex on, and the second property access
			// still has to refer to this node. The type assertion uses GetType, so the generated
			// test pins the exact concrete class rather than the interface.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: A repeat statement. for details see following sequence.\n");
			
			// is repeat
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, repeat.GetType().ToString());
			
			// get condition
			++statementIndex;
			IExpression condition = repeat.Condition;
			// The generated cast names the node's concrete runtime type, so the emitted code must
			// be compiled where that class is accessible.
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, repeat.GetType());
			// Condition is visited before Controlled, and their variable numbers follow this
			// order. Example: a repeat at statement0 whose condition is a variable and whose body
			// is an empty statement yields statement1 for Condition and statement2 for Controlled.
			condition.AcceptVisitor(this);
			
			// get controlled
			++statementIndex;
			IStatement controlled = repeat.Controlled;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Controlled;\n", statementIndex, local, repeat.GetType());
			controlled.AcceptVisitor(this);
		}
		
		
		///<see cref="IExitStatement"/>
		public void visit(IExitStatement exit)
		{
			int local = statementIndex;
			// This is a leaf node: only its type is checked, and its ToString text is copied into
			// a generated comment. The counter does not change, so the next sibling takes the
			// following number.
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", exit.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, exit.GetType());
		}
		
		///<see cref="ISequenceStatement"/>
		public void visit(ISequenceStatement seq)
		{
			int local = statementIndex;
			// The statement count appears only in the generated comment. The real element check is
			// done through the enumerator below, one MoveNext per visited statement, with a final
			// exhaustion check.
			stringBuilder.AppendFormat("\t\t\t// expected a sequence statement with {0} statements\n", seq.Statements.Length);
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, seq.GetType());
			// The enumerator draws its own number from the shared counter, and that number is
			// never used for a statementN variable.
			++statementIndex;
			// Example: a sequence at statement0 holding two leaf statements emits enumerator1,
			// then statement2 and statement3 for the children.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).Statements.GetEnumerator();\n", index, local, seq.GetType());
			foreach (IStatement statement in seq.Statements)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				// The result of the generated MoveNext is not asserted. Each element is reached
				// through Current and is then checked by the child's own type assertion.
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				// The child's visit may use many numbers for its own subtree, so the next
				// element's variable number depends on the size of the previous element.
				statement.AcceptVisitor(this);
			}
			// After the loop, the generated code requires the enumerator to be exhausted, so a
			// tested tree with more statements than the visited one fails here.
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IIfStatement"/>
		public void visit(IIfStatement ifst)
		{
			// local is taken before any increment so that the IfElse and ElseIf accesses below
			// still refer to this if node after the condition and then-branch subtrees have
			// consumed numbers.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: an if statement. For details see the following comments.\n");
			
			// is if
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, ifst.GetType());
			
			// get condition
			++statementIndex;
			IExpression condition = ifst.Condition;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, ifst.GetType());
			// The condition subtree is emitted completely before the then-branch gets its number.
			condition.AcceptVisitor(this);
			
			// then
			++statementIndex;
			IStatement ifThen = ifst.IfThen;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).IfThen;\n", statementIndex, local, ifst.GetType());
			// IfThen is visited without a null check, so a null then-branch would throw
			// NullReferenceException at this call.
			ifThen.AcceptVisitor(this);
			
			// get else if controll
			IStatement ifElse = ifst.IfElse;
			// A missing else produces only an IsNull check and uses no number. A present else gets
			// a fresh variable and a full visit of its subtree.
			if (ifElse == null) {
				
				// The generated access casts to IIfStatement, so the check only relies on the
				// interface property.
				stringBuilder.AppendFormat("\t\t\tAssert.IsNull(((IIfStatement)statement{0}).IfElse, \"IfElse of Statement{0} should be null but is not\");\n", local);
			
			} else {
				
				stringBuilder.AppendFormat("\t\t\tAssert.IsNotNull(((IIfStatement)statement{0}).IfElse, \"IfElse of Statement{0} should not be null but is not\");\n", local);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).IfElse;\n", statementIndex, local, ifst.GetType());
				ifElse.AcceptVisitor(this);
			}
			
			// ElseIf
			++statementIndex;
			// The else-if list always gets an enumerator, even when it is empty. In that case only
			// its construction and the final IsFalse check are emitted.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).ElseIf.GetEnumerator();\n", index, local, ifst.GetType());
			foreach (IElseIf elseIf in ifst.ElseIf)
			{
				// Each else-if entry is cast to IExpression so it can be visited. An entry that
				// does not implement IExpression throws InvalidCastException here.
				IExpression thenElse = (IExpression)elseIf; 
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				// The entry's own visit method emits its checks against the variable declared just
				// above, because statementIndex still holds that number when the visit starts.
				thenElse.AcceptVisitor(this);
			}
			// This fails the generated test when the tested if has more else-if entries than the
			// visited one.
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IJumpStatement"/>
		public void visit(IJumpStatement gotost)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", gotost.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, gotost.GetType());
			// A label that contains a double underscore is written as a commented-out assertion,
			// so the generated test does not check it. All other labels are compared exactly. A
			// null Label would throw NullReferenceException at Contains.
			if(gotost.Label.Contains("__")){
				stringBuilder.AppendFormat("\t\t\t//Assert.AreEqual(((IJumpStatement)statement{0}).Label,\"{1}\", \"GOTO label is off for statement{0}\");\n", local, gotost.Label);
			}
			else{
				stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IJumpStatement)statement{0}).Label,\"{1}\", \"GOTO label is off for statement{0}\");\n", local, gotost.Label);
			}

			// The counter advances even when there is no condition, so in that case this number is
			// left unused.
			++statementIndex;
			IExpression condition = gotost.Condition;
			// A null condition is checked with IsNull directly on the property. Otherwise the
			// condition gets its own variable and visit.
			if (condition == null) {
				stringBuilder.AppendFormat("\t\t\tAssert.IsNull((({1})statement{0}).Condition);\n", local, gotost.GetType());
			} else {
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, gotost.GetType());
				condition.AcceptVisitor(this);
			}
		}
		
		///<see cref="ICommentStatement"/>
		public void visit(ICommentStatement comment)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", comment.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, comment.GetType());
			// The comment text goes through Escape because it may contain quotes, backslashes or
			// line breaks that would end or split the generated string literal.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((ICommentStatement)statement{0}).Text,\"{1}\", \"comment string is off for statement{0}\");\n", local, Escape(comment.Text));
		}
		
		///<see cref="IExpressionStatement"/>
		public void visit(IExpressionStatement expstat)
		{	
			// local is kept so that the Expr access refers to this statement even though the
			// counter has moved on.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", expstat.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, expstat.GetType());
			
			// get expr
			++statementIndex;
			IExpression expr = expstat.Expr;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Expr;\n", statementIndex, local, expstat.GetType());
			// The expression subtree is numbered from here on. An expression statement at
			// statement0 therefore has its expression at statement1.
			expr.AcceptVisitor(this);
		}
		
		///<see cref="IOperatorExpression"/>
		public void visit(IOperatorExpression op)
		{
			// local keeps this node's number for the operand enumerator declaration, which is
			// emitted after the counter has advanced.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", op.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, op.GetType());
			// ToString("g") gives the enum member's name for defined values. It is appended after
			// "Operator." so the generated code compares against the named member.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IOperatorExpression)statement{0}).Code == Operator.{1},\"wrong op code for statement{0}\");\n", local, op.Code.ToString("g"));
			
			// get operands
			++statementIndex;
			// The operand enumerator takes the next number, and each operand then takes a further
			// one. Example: an operator at statement5 with two leaf operands emits enumerator6,
			// statement7 and statement8.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).Operands.GetEnumerator();\n", index, local, op.GetType());
			foreach (IExpression operand in op.Operands)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				// Operands are visited in enumeration order, and each operand's subtree is
				// numbered before the next operand.
				operand.AcceptVisitor(this);
			}
			// A tested operator with more operands than the visited one fails here.
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IThisExpression"/>
		public void visit(IThisExpression thisexp)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", thisexp.ToString());
			// This is a leaf node: only its concrete type is checked.
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, thisexp.GetType());
		}
		
		///<see cref="ILiteralExpression"/>
		public void visit(ILiteralExpression literal)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", literal.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, literal.GetType());
			// The type class is asserted by its enum name. It also selects, in the switch below,
			// which value property the generated check reads.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((ILiteralExpression)statement{0}).ConstantType == TypeClass.{1},\"wrong from type class for statement{0}\");\n", local, literal.ConstantType.ToString("g"));
			// Both states of Negative produce an explicit assertion, so a flag that differs in
			// either direction makes the test fail.
			if (literal.Negative) {
				stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((ILiteralExpression)statement{0}).Negative,\"Negative flag of statement{0} should be true\");\n", local);
			} else {
				stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(((ILiteralExpression)statement{0}).Negative,\"Negative flag of statement{0} should be false\");\n", local);
			}
			switch(literal.ConstantType)
			{
				case TypeClass.TYP_sint:
				case TypeClass.TYP_int:
				case TypeClass.TYP_dint:
				case TypeClass.TYP_lint:
				case TypeClass.TYP_char:
				case TypeClass.TYP_time:
				{
					// Signed integer-like classes, including char and time, are compared through
					// LongValue. AppendFormat writes the number in decimal, so a value of 42
					// yields LongValue == 42 in the generated code.
					long val = literal.LongValue;
					stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((ILiteralExpression)statement{0}).LongValue == {1},\"wrong constant for statement{0}\");\n", local, val);
					break;
				}
				case TypeClass.TYP_real:
				case TypeClass.TYP_lreal:
				case TypeClass.TYP_anyreal:
				{		
					double d = literal.RealValue;
					// The invariant culture keeps the decimal separator a dot, so 2.5 is written
					// as 2.5 even when the current culture uses a comma. The generated check is
					// exact floating-point equality.
					stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((ILiteralExpression)statement{0}).RealValue == {1},\"wrong constant for statement{0}\");\n", local, d.ToString(CultureInfo.InvariantCulture));
					break;
				}
				case TypeClass.TYP_lstring:
				case TypeClass.TYP_string:
				case TypeClass.TYP_wstring:
				case TypeClass.TYP_lwstring:
				{
					// String classes compare StringValue against an escaped literal. In C#, == on
					// strings compares their content.
					string s = Escape(literal.StringValue);
					stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((ILiteralExpression)statement{0}).StringValue == \"{1}\",\"wrong constant for statement{0}\");\n", local, s);
					break;
				}
				case TypeClass.TYP_bit:
				case TypeClass.TYP_byte:
				case TypeClass.TYP_word:
				case TypeClass.TYP_dword:
				case TypeClass.TYP_lword:
				case TypeClass.TYP_usint:
				case TypeClass.TYP_uint:
				case TypeClass.TYP_udint:
				case TypeClass.TYP_ulint:
				case TypeClass.TYP_tod:
				case TypeClass.TYP_date:
				case TypeClass.TYP_dt:
				{
					// Unsigned, bit, date and time-of-day classes are compared as the decimal text
					// of ULongValue, so both sides of the generated AreEqual are strings. Example:
					// 255 produces AreEqual(...ULongValue.ToString(), "255", ...).
					ulong val = literal.ULongValue;
					stringBuilder.AppendFormat("\t\t\tAssert.AreEqual( ((ILiteralExpression)statement{0}).ULongValue.ToString(), \"{1}\",\"wrong constant for statement{0}\");\n", local, val);
					break;
				}
				default:
				{
					// Any other type class emits a #warning directive. Compiling the generated
					// test then reports a warning, and the literal's value is not checked.
					stringBuilder.AppendFormat("\t\t\t#warning unable to check value of literal. Do manually or ignore.\n");
					break;
				}
			}
		}
		
		///<see cref="IVariableExpression"/>
		public void visit(IVariableExpression variable)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", variable.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, variable.GetType());
			// The variable name is inserted into the literal exactly as it stands.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual( ((IVariableExpression)statement{0}).Name, \"{1}\",\"wrong name for variable statement{0}\");\n", local, variable.Name);
		}
		
		///<see cref="ICompoAccessExpression"/>
		public void visit(ICompoAccessExpression compo)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", compo.ToString());
			// local is kept because the Right access is emitted after the whole Left subtree has
			// consumed numbers.
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, compo.GetType());
			
			// get base expression
			++statementIndex;
			IExpression exp = compo.Left;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Left;\n", statementIndex, local, compo.GetType());
			// Left is visited and numbered before Right.
			exp.AcceptVisitor(this);
			
			// get suffix
			++statementIndex;
			IExpression suffix = compo.Right;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Right;\n", statementIndex, local, compo.GetType());
			// Right takes the first free number after the Left subtree.
			suffix.AcceptVisitor(this);
		}
		
		///<see cref="IGlobalScopeExpression"/>
		public void visit(IGlobalScopeExpression globexp)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", globexp.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, globexp.GetType());
			
			// get base expression
			++statementIndex;
			IExpression thebase = globexp.Base;
			// The single Base child takes the next number and is visited at once.
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Base;\n", statementIndex, local, globexp.GetType());
			thebase.AcceptVisitor(this);
		}
		
		///<see cref="ICaseRangeExpression"/>
		public void visit(ICaseRangeExpression caserange)
		{
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", caserange.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, caserange.GetType());

			// get high
			++statementIndex;
			IExpression high = caserange.High;
			// High is visited and numbered before Low, so Low's number follows the whole High
			// subtree.
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).High;\n", statementIndex, local, caserange.GetType());
			high.AcceptVisitor(this);
			
			// get low
			++statementIndex;
			IExpression low = caserange.Low;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Low;\n", statementIndex, local, caserange.GetType());
			low.AcceptVisitor(this);
		}
		
		///<see cref="ICaseStatement"/>
		public void visit(ICaseStatement casest)
		{
			// local keeps this node's number for the Switch, Cases and Else accesses, which are
			// spread across several child visits.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: A case statement. For details look at following comments.\n");
			
			// is case
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, casest.GetType());
			
			// get case expression
			++statementIndex;
			IExpression casexp = casest.Switch;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Switch;\n", statementIndex, local, casest.GetType());
			// The switch expression is visited first, and its subtree fills the numbers before the
			// case enumerator.
			casexp.AcceptVisitor(this);
			
			// get cases
			++statementIndex;
			int index = statementIndex;
			
			// The enumerator takes its own number. Each case then uses two further numbers plus
			// whatever its subtrees need.
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).Cases.GetEnumerator();\n", index, local, casest.GetType());
			foreach (ICase my_case in casest.Cases)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				
				// get controlled
				++statementIndex;
				IStatement controlled = my_case.Controlled;
				// Within each case, the controlled statement is visited before its label. These
				// generated lines are indented one tab deeper than the rest and reach the case
				// through an ICase cast of Current.
				stringBuilder.AppendFormat("\t\t\t\tvar statement{0} = ((ICase)enumerator{1}.Current).Controlled;\n", statementIndex, index);
				controlled.AcceptVisitor(this);
			
				// get label
				++statementIndex;
				ICaseLabelStatement label = my_case.Label;
				stringBuilder.AppendFormat("\t\t\t\tvar statement{0} = ((ICase)enumerator{1}.Current).Label;\n", statementIndex, index);
				// The label goes through AcceptVisitor, so its values are checked by the visit
				// overload for its own node type.
				label.AcceptVisitor(this);		
			}	
			
			// A tested case statement with more cases than the visited one fails here.
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
			
			// else if controll
			++statementIndex;
			IStatement ifElse = casest.Else;
			// Unlike the if visitors, Else is always assigned to a new variable first, and the
			// null or non-null assertion is made on that variable.
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Else;\n", statementIndex, local, casest.GetType());
			if (ifElse == null) {
				
				stringBuilder.AppendFormat("\t\t\tAssert.IsNull(statement{0}, \"IfElse of Statement{0} should be null but is not\");\n", statementIndex);
			
			} else {
				
				stringBuilder.AppendFormat("\t\t\tAssert.IsNotNull(statement{0}, \"IfElse of Statement{0} should not be null but is not\");\n", statementIndex);
				
				// When Else is present, it is visited under the same number that was just checked
				// as non-null.
				ifElse.AcceptVisitor(this);
			}
		}
		
		///<see cref="IDefineReference"/>
		public void visit(IDefineReference defref){
			// This is a leaf: the type and the define name are checked, and no number is used.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", defref.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, defref.GetType());
			// The define text is inserted into the literal as it stands.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IDefineReference)statement{0}).Define,\"{1}\", \"define string is off for statement{0}\");\n", local, defref.Define);
		}
		
		///<see cref="ITypeReference"/>
		public void visit(ITypeReference typeref){
			// local is kept for the InstanceExpression access emitted below.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", typeref.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, typeref.GetType());

			// get instance expression
			++statementIndex;
			// The node is cast to ITypeReference2 to reach InstanceExpression. A node that does
			// not implement that interface throws InvalidCastException here.
			IExpression instexp = ((ITypeReference2)typeref).InstanceExpression;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).InstanceExpression;\n", statementIndex, local, typeref.GetType());
			instexp.AcceptVisitor(this);
		}
		
		///<see cref="IDefinedExpression"/>
		public void visit(IDefinedExpression defexp){
			// local keeps this node's number for the ReferencedItem access.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", defexp.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, defexp.GetType());

			// get refitem
			++statementIndex;
			IExpression refitem = defexp.ReferencedItem;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).ReferencedItem;\n", statementIndex, local, defexp.GetType());
			// The referenced item takes the next number and is visited at once.
			refitem.AcceptVisitor(this);
		}
		
		///<see cref="IPragmaIfStatement"/>
		public void visit(IPragmaIfStatement pifst){
			// local is kept because the else and else-if accesses come after the condition and
			// then-branch subtrees have moved the counter on.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: Pragma if. For details look comments below.\n");
			
			// is if
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, pifst.GetType());
			
			// get condition
			++statementIndex;
			IExpression cond = pifst.ConditionExpression;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).ConditionExpression;\n", statementIndex, local, pifst.GetType());
			// The condition subtree is numbered before the then-branch.
			cond.AcceptVisitor(this);
			
			// then
			++statementIndex;
			IStatement ifThen = pifst.IfThenStatement;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).IfThenStatement;\n", statementIndex, local, pifst.GetType());
			// The then-branch is visited without a null check, so a null branch would throw
			// NullReferenceException here.
			ifThen.AcceptVisitor(this);
			
			// get else if controll
			IStatement ifElse = pifst.IfElseStatement;
			// As for ordinary if statements, a missing else only emits an IsNull check and uses no
			// number.
			if (ifElse == null) {
				
				stringBuilder.AppendFormat("\t\t\tAssert.IsNull(((IPragmaIfStatement)statement{0}).IfElseStatement, \"IfElse of Statement{0} should be null but is not\");\n", local);
			
			} else {
				
				stringBuilder.AppendFormat("\t\t\tAssert.IsNotNull(((IPragmaIfStatement)statement{0}).IfElseStatement, \"IfElse of Statement{0} should not be null but is not\");\n", local);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).IfElseStatement;\n", statementIndex, local, pifst.GetType());
				
				ifElse.AcceptVisitor(this);
			}
			
			// ElseIf
			++statementIndex;
			// The else-if list always gets an enumerator, even when empty. Each entry then uses
			// two numbers plus its subtrees.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).ElseIfs.GetEnumerator();\n", index, local, pifst.GetType());
			foreach (IElseIf elif in pifst.ElseIfs)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				
				// get EleIf cond
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = ((IElseIf)enumerator{1}.Current).Condition;\n",statementIndex, index);
				elif.Condition.AcceptVisitor(this);
				
				// get EleIf then
				++statementIndex;
				// The controlled statement's number follows the condition's whole subtree.
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = ((IElseIf)enumerator{1}.Current).Controlled;\n",statementIndex, index);
				elif.Controlled.AcceptVisitor(this);				
			}
			
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IHasTypeExpression"/>
		public void visit(IHasTypeExpression hastype){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", hastype.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, hastype.GetType());

			// get instance
			++statementIndex;
			// The instance takes the next number and is visited at once.
			IExpression inst = hastype.Instance;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Instance;\n", statementIndex, local, hastype.GetType());
			inst.AcceptVisitor(this);
		}
		
		///<see cref="IHasValueExpression"/>
		public void visit(IHasValueExpression hasvalue){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", hasvalue.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, hasvalue.GetType());
			// Define and DefineValue are both compared as string literals, with their text
			// inserted as it stands.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IHasValueExpression)statement{0}).Define,\"{1}\", \"define string is off for statement{0}\");\n", local, hasvalue.Define);
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IHasValueExpression)statement{0}).DefineValue,\"{1}\", \"define value string is off for statement{0}\");\n", local, hasvalue.DefineValue);
		}
		
		///<see cref="IPragmaAssertion"/>
		public void visit(IPragmaAssertion assertion){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", assertion.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, assertion.GetType());
			// The error output is compared as a string literal before the condition is visited.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IPragmaAssertion)statement{0}).ErrorOutput,\"{1}\", \"error output is off for statement{0}\");\n", local, assertion.ErrorOutput);
			
			// get condition
			++statementIndex;
			IExpression cond = assertion.ConditionExpression;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).ConditionExpression;\n", statementIndex, local, assertion.GetType());
			// The condition subtree is numbered from the value reserved just above.
			cond.AcceptVisitor(this);
		}
		
		///<see cref="IHasAttributeExpression"/>
		public void visit(IHasAttributeExpression hasattribute){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", hasattribute.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, hasattribute.GetType());
			// The attribute is checked first, then the referenced item gets the next number.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IHasAttributeExpression)statement{0}).Attribute,\"{1}\", \"attribute is off for statement{0}\");\n", local, hasattribute.Attribute);
			++statementIndex;
			IExpression refItem = hasattribute.ReferencedItem;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).ReferencedItem;\n", statementIndex, local, hasattribute.GetType());
			refItem.AcceptVisitor(this);
		}

		///<see cref="IDefineStatement"/>
		public void visit(IDefineStatement defstate){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", defstate.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, defstate.GetType());
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IDefineStatement)statement{0}).Ident,\"{1}\", \"ident is off for statement{0}\");\n", local, defstate.Ident);
			// Ident and Value are compared as string literals, with their text inserted as it
			// stands.
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IDefineStatement)statement{0}).Value,\"{1}\", \"value is off for statement{0}\");\n", local, defstate.Value);
			// Both states of Define produce an explicit assertion, so a flag that differs either
			// way makes the test fail.
			if (defstate.Define) {
				stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((IDefineStatement)statement{0}).Define,\"define of statement{0} should be true\");\n", local);
			} else {
				stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(((IDefineStatement)statement{0}).Define,\"define of statement{0} should be false\");\n", local);
			}
		}
		
		///<see cref="IPragmaOperatorExpression"/>
		public void visit(IPragmaOperatorExpression popexp){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", popexp.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, popexp.GetType());
			// The operator is written by enum name, as for ordinary operator expressions.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IPragmaOperatorExpression)statement{0}).Operator == Operator.{1},\"wrong op code for statement{0}\");\n", local, popexp.Operator.ToString("g"));
			
			// get operands
			++statementIndex;
			// Operands are read from AllOperands, in both the generated code and the loop below.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).AllOperands.GetEnumerator();\n", index, local, popexp.GetType());
			foreach (IExpression operand in popexp.AllOperands)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				operand.AcceptVisitor(this);
			}
			// A tested node with more operands than the visited one fails here.
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IPouReference"/>
		public void visit(IPouReference pouref){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", pouref.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, pouref.GetType());

			// get instance
			++statementIndex;
			// The node is cast to IPouReference2 to reach InstanceExpression. A node without that
			// interface throws InvalidCastException here.
			IExpression instexp = ((IPouReference2)pouref).InstanceExpression;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).InstanceExpression;\n", statementIndex, local, pouref.GetType());
			instexp.AcceptVisitor(this);
		}
		
		///<see cref="IVariableReference"/>
		public void visit(IVariableReference varref){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", varref.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, varref.GetType());

			// get instance
			++statementIndex;
			IExpression instexp = varref.Instance;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Instance;\n", statementIndex, local, varref.GetType());
			// The instance takes the next number and is visited at once.
			instexp.AcceptVisitor(this);
		}
		
		///<see cref="IBreakPointStatement"/>
		public void visit(IBreakPointStatement bpstate){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", bpstate.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, bpstate.GetType());
			// Both positions are written through their own ToString into a generated ==
			// comparison. The generated code compiles only if that text is a valid literal for the
			// property's type.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((IBreakPointStatement)statement{0}).BPPosition == {1},\"breakpoint position wrong in statement{0}\");\n", local, bpstate.BPPosition.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((IBreakPointStatement)statement{0}).SuccessorPosition == {1},\"successor position wrong in statement{0}\");\n", local, bpstate.SuccessorPosition.ToString());
		}
		
		///<see cref="ICaseLabelStatement"/>
		public void visit(ICaseLabelStatement caselabel){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", caselabel.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, caselabel.GetType());

			// check number of cases
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue({0} == statement{1}.cases.Length,\"length of statement{1}.cases not right\");\n", caselabel.cases.Length ,local);
			
			// get cases
			++statementIndex;
			// The number of case values is asserted first. The enumerator below then checks each
			// value in order, and finally that no extra values exist.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).cases.GetEnumerator();\n", index, local, caselabel.GetType());
			foreach(IExpression c in caselabel.cases)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				// Each case value is an expression visited through its own overload, such as a
				// literal or a case range.
				c.AcceptVisitor(this);
			}	
			
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IEmptyStatement"/>
		public void visit(IEmptyStatement empty){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", empty.ToString());
			// This is a leaf node: only its concrete type is checked.
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, empty.GetType());
		}
		
		///<see cref="IDeRefAccessExpression"/>
		public void visit(IDeRefAccessExpression deref){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", deref.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, deref.GetType());
			
			// get base expression
			++statementIndex;
			// The base expression takes the next number and is visited at once.
			IExpression exp = deref.Base;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Base;\n", statementIndex, local, deref.GetType());
			exp.AcceptVisitor(this);
		}
		
		///<see cref="IIndexAccessExpression"/>
		public void visit(IIndexAccessExpression indexaccess){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", indexaccess.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, indexaccess.GetType());

			// get instance
			++statementIndex;
			// Var is visited before the accesses, so the access-count assertion is emitted after
			// the whole Var subtree.
			IExpression var = indexaccess.Var;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Var;\n", statementIndex, local, indexaccess.GetType());
			var.AcceptVisitor(this);
				
			// get accesses
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue({0} == (({2})statement{1}).Accesses.Length,\"length of statement{1}.Accesses not right\");\n", indexaccess.Accesses.Length , local, indexaccess.GetType());		
			
			++statementIndex;
			// The access enumerator takes a new number after the Var subtree. Each index
			// expression then takes its own number.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).Accesses.GetEnumerator();\n", index, local, indexaccess.GetType());
			foreach(IExpression c in indexaccess.Accesses)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				c.AcceptVisitor(this);
			}	
			
			// A tested node with more index accesses than the visited one fails here.
			stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(enumerator{0}.MoveNext(),\"enumerator{0} has too many elements\");\n", index);
		}
		
		///<see cref="IAddressExpression"/>
		public void visit(IAddressExpression address){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", address.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, address.GetType());
			// Size and Location are both compared by their enum member names.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((IAddressExpression)statement{0}).DirectAddress.Size == DirectVariableSize.{1},\"direct address size wrong in statement{0}\");\n", local, address.DirectAddress.Size.ToString("g"));
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((IAddressExpression)statement{0}).DirectAddress.Location == DirectVariableLocation.{1},\"direct address location wrong in statement{0}\");\n", local, address.DirectAddress.Location.ToString("g"));
			// Both states of Incomplete produce an explicit assertion.
			if(address.DirectAddress.Incomplete)
			{
				stringBuilder.AppendFormat("\t\t\tAssert.IsTrue(((IAddressExpression)statement{0}).DirectAddress.Incomplete,\"incomplete flag of statement{0} should be true\");\n", local);
			} else {
				stringBuilder.AppendFormat("\t\t\tAssert.IsFalse(((IAddressExpression)statement{0}).DirectAddress.Incomplete,\"incomplete flag of statement{0} should be false\");\n", local);
			}
			// The component count is asserted before the indexed checks. A failing assertion stops
			// the generated test, so the indexed reads never run past the end of a shorter array.
			int length = address.DirectAddress.Components.Length;
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IAddressExpression)statement{0}).DirectAddress.Components.Length == {1},\"wrong number of direct address components for statement{0}\");\n", local, length);
			for(int i = 0;  i < length ; ++i){
				// Each component is compared at its own index, with the value written in its
				// default text form.
				stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IAddressExpression)statement{0}).DirectAddress.Components[{2}] == {1},\"wrong number of direct address components for statement{0}\");\n", local, address.DirectAddress.Components[i] ,i);
			}				
		}
		
		///<see cref="IBaseExpression"/>
		public void visit(IBaseExpression baseexp){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", baseexp.ToString());
			// This is a leaf node: only its concrete type is checked.
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, baseexp.GetType());
		}
		
		///<see cref="IConversionExpression"/>
		public void visit(IConversionExpression conv){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", conv.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, conv.GetType());
			// The From and To type classes are compared by enum member name.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IConversionExpression)statement{0}).From == TypeClass.{1},\"wrong from type class for statement{0}\");\n", local, conv.From.ToString("g"));
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IConversionExpression)statement{0}).To == TypeClass.{1},\"wrong to type class for statement{0}\");\n", local, conv.To.ToString("g"));
			// Both states of Implicit produce an explicit assertion.
			if (conv.Implicit) {
				stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IConversionExpression)statement{0}).Implicit,\"implicit flag of statement{0} should be true\");\n", local);
			} else {
				stringBuilder.AppendFormat("\t\t\tAssert.IsFalse( ((IConversionExpression)statement{0}).Implicit,\"implicit flag of statement{0} should be false\");\n", local);
			}

			// get instance
			++statementIndex;
			IExpression exp = conv.Exp;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Exp;\n", statementIndex, local, conv.GetType());
			// The converted expression takes the next number and is visited at once.
			exp.AcceptVisitor(this);
		}
		
		///<see cref="ICallExpression"/>
		public void visit(ICallExpression call){
			// local keeps this node's number for the Condition, InputAssigns and OutputAssigns
			// accesses that follow the Callee subtree.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", call.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, call.GetType());
			
			// get Callee
			++statementIndex;
			IExpression callee = call.Callee;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Callee;\n", statementIndex, local, call.GetType());
			// The callee subtree is numbered first.
			callee.AcceptVisitor(this);
			
			// get condition
			++statementIndex;
			IExpression cond = call.Condition;
			// The condition is optional. When present, it uses the number reserved just above.
			// Otherwise only IsNull is emitted, and that number stays unused.
			if (cond != null) {
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, call.GetType());
				cond.AcceptVisitor(this);
			} else {
				stringBuilder.AppendFormat("\t\t\tAssert.IsNull((({1})statement{0}).Condition);\n", local, call.GetType());
			}
			
			
			// get input assigns
			++statementIndex;
			// Input and output assignments each get their own enumerator. The index variable is
			// reused for the second one, which draws a fresh number from the counter.
			int index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).InputAssigns.GetEnumerator();\n", index, local, call.GetType());
			foreach (IAssignmentExpression assign in call.InputAssigns)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				// Each assignment goes through AcceptVisitor, so its KindOf, LValue and RValue are
				// checked by the assignment visit.
				assign.AcceptVisitor(this);
			}
			
			// get output assigns
			++statementIndex;
			// The output enumerator takes its number after the whole input-assignment loop.
			index = statementIndex;
			stringBuilder.AppendFormat("\t\t\tvar enumerator{0} = (({2})statement{1}).OutputAssigns.GetEnumerator();\n", index, local, call.GetType());
			foreach (IAssignmentExpression assign in call.OutputAssigns)
			{
				// we need to move to next statement
				stringBuilder.AppendFormat("\t\t\tenumerator{0}.MoveNext();\n",index);
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = enumerator{1}.Current;\n",statementIndex, index);
				assign.AcceptVisitor(this);
			}
		}
		
		///<see cref="IPragmaStatement"/>
		public void visit(IPragmaStatement pragma){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", pragma.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, pragma.GetType());
			stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((IPragmaStatement)statement{0}).Text,\"{1}\", \"pragma string is off for statement{0}\");\n", local, pragma.Text);
		}
		
		///<see cref="ILabelStatement"/>
		public void visit(ILabelStatement label){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", label.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, label.GetType().ToString());
			// As with jump labels, text containing a double underscore is written as a
			// commented-out assertion. All other text is compared exactly.
			if(label.Text.Contains("__")){
				stringBuilder.AppendFormat("\t\t\t//Assert.AreEqual(((ILabelStatement)statement{0}).Text,\"{1}\", \"pragma string is off for statement{0}\");\n", local, label.Text);
			}
			else{
				stringBuilder.AppendFormat("\t\t\tAssert.AreEqual(((ILabelStatement)statement{0}).Text,\"{1}\", \"pragma string is off for statement{0}\");\n", local, label.Text);
			}
			
		}
		
		///<see cref="IReturnStatement"/>
		public void visit(IReturnStatement returnst){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", returnst.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, returnst.GetType().ToString());
			
			// get condition
			IExpression condition = returnst.Condition;
			
			// A return without a condition emits only IsNull and uses no number. Both branches use
			// statementIndex, which still equals local at this point.
			if (condition == null) {
				stringBuilder.AppendFormat("\t\t\tAssert.IsNull(((IReturnStatement)statement{0}).Condition, \"condition of Statement{0} should be null but is not\");\n", statementIndex);
			} else {
				stringBuilder.AppendFormat("\t\t\tAssert.IsNotNull(((IReturnStatement)statement{0}).Condition, \"condition of Statement{0} should not be null but is not\");\n", statementIndex);
				
				// The counter advances only when a condition exists.
				++statementIndex;
				stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, returnst.GetType());
				condition.AcceptVisitor(this);
			}
		}
		
		///<see cref="IAssignmentExpression"/>
		public void visit(IAssignmentExpression assign){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", assign.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, assign.GetType());
			// KindOf is compared by its Operator member name.
			stringBuilder.AppendFormat("\t\t\tAssert.IsTrue( ((IAssignmentExpression)statement{0}).KindOf == Operator.{1},\"wrong from type class for statement{0}\");\n", local, assign.KindOf.ToString("g"));
			
			// get lvalue
			++statementIndex;
			IExpression lval = assign.LValue;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).LValue;\n", statementIndex, local, assign.GetType());
			// LValue is visited and numbered before RValue.
			lval.AcceptVisitor(this);
			
			// get rvalue
			++statementIndex;
			IExpression rval = assign.RValue;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).RValue;\n", statementIndex, local, assign.GetType());
			// RValue takes the first free number after the LValue subtree.
			rval.AcceptVisitor(this);
		}
		
		///<see cref="IContinueStatement"/>
		public void visit(IContinueStatement cont){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", cont.ToString());
			// This is a leaf node: only its concrete type is checked.
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, cont.GetType());
		}
		
		///<see cref="IForStatement"/>
		public void visit(IForStatement forloop){	
			// local is kept because six child accesses follow, each after the previous child's
			// subtree has advanced the counter.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: A for statement. For details see the following sequence.\n");
			
			// is for
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, forloop.GetType());
			
			// get by
			++statementIndex;
			IExpression by = forloop.By;
			// The parts are visited in a fixed order: By, Condition, Controlled, Counter,
			// CounterStart, UpperBound. Each part takes the first free number after the previous
			// part. None of them is checked for null before its visit.
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).By;\n", statementIndex, local, forloop.GetType());
			by.AcceptVisitor(this);
			
			// get condition
			++statementIndex;
			IExpression condition = forloop.Condition;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, forloop.GetType());
			// Reordering these visits renumbers every later variable, so generated text from
			// before and after such a change differs.
			condition.AcceptVisitor(this);
			
			// get controlled
			++statementIndex;
			IStatement controlled = forloop.Controlled;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Controlled;\n", statementIndex, local, forloop.GetType());
			controlled.AcceptVisitor(this);

			// get counter
			++statementIndex;
			IExpression counter = forloop.Counter;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Counter;\n", statementIndex, local, forloop.GetType());
			counter.AcceptVisitor(this);
			
			// get counter start
			++statementIndex;
			IExpression counterstart = forloop.CounterStart;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).CounterStart;\n", statementIndex, local, forloop.GetType());
			counterstart.AcceptVisitor(this);
			
			// get upper bound
			++statementIndex;
			IExpression upperbound = forloop.UpperBound;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).UpperBound;\n", statementIndex, local, forloop.GetType());
			upperbound.AcceptVisitor(this);
		}
		
		///<see cref="IWhileStatement"/>
		public void visit(IWhileStatement whilst){	
			// local is kept for the Condition access that follows the body subtree.
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: A while statement. See following sequence for content.\n");
			
			// is while
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, whilst.GetType());
			
			// get controlled
			++statementIndex;
			IStatement controlled = whilst.Controlled;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Controlled;\n", statementIndex, local, whilst.GetType());
			// The body is visited and numbered before the condition, the reverse of the repeat
			// visitor.
			controlled.AcceptVisitor(this);
			
			// get condition
			++statementIndex;
			IExpression condition = whilst.Condition;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Condition;\n", statementIndex, local, whilst.GetType());
			// The condition takes the first free number after the body's subtree.
			condition.AcceptVisitor(this);
		}
		
		///<see cref="IHasConstantValueExpression"/>
		public void visit(IHasConstantValueExpression hasvalue){
			int local = statementIndex;
			stringBuilder.AppendFormat("\t\t\t// expected statement: {0}\n", hasvalue.ToString());
			stringBuilder.AppendFormat("\t\t\tAssert.IsInstanceOfType(statement{0}, typeof({1}), \"Statement{0} should be {1} but is not\");\n", local, hasvalue.GetType());
			
			// get instance
			++statementIndex;
			IExpression consti = hasvalue.Constant;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).Constant;\n", statementIndex, local, hasvalue.GetType());
			// The constant expression is visited and numbered before the constant value.
			consti.AcceptVisitor(this);
			
			// check constant
			++statementIndex;
			ILiteralExpression constval = hasvalue.ConstantValue;
			stringBuilder.AppendFormat("\t\t\tvar statement{0} = (({2})statement{1}).ConstantValue;\n", statementIndex, local, hasvalue.GetType());
			// ConstantValue is typed as ILiteralExpression. Its checks come from whichever visit
			// overload its AcceptVisitor calls.
			constval.AcceptVisitor(this);
		}
	}
}
