/*
 * Rewrites a parsed expression as text in which variable, index-access and component-access names
 * carry an instance path as prefix, so the text can be parsed and typed in that instance's scope.
 * GetQualifiedExpression starts a fresh buffer and walks the tree with the visit overrides below.
 * These reuse the base evaluator's operator tables but write names instead of online values. Each
 * name is tested by parsing the prefixed text and typifying it against the online application, and
 * names that do not typify are left out of the output.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal sealed class ExpressionQualifier : ExpressionTreeEvaluator
    {
        /// <summary>
        /// Instance path written before every qualified name, joined to it with a dot.
        /// </summary>
        string _stPouName;
        IExpressionTypifier2 _typifier;
        /// <summary>
        /// Output buffer of this class, separate from the base class's private buffer;
        /// GetQualifiedExpression creates it, so the visit overrides need that call to have run
        /// first.
        /// </summary>
        StringBuilder _sb;

        internal ExpressionQualifier(Guid gdOnlineApplication, string stInstancePath)
            : base(gdOnlineApplication, null, null, null)
        {
            // Typifier for the online application, created once and reused for every name tested
            // in GetQualifiedSimpleExpression.
            this._typifier = (IExpressionTypifier2)((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateTypifier(gdOnlineApplication, -1, false, false);
            _stPouName = stInstancePath;
        }

        internal string GetQualifiedExpression(IExpression expression)
        {
            _sb = new StringBuilder();
            expression.AcceptVisitor(this);
            return _sb.ToString();
        }

        /// <summary>
        /// Only these three kinds of expression go through the prefix and typify test.
        /// </summary>
        bool NeedsQualify(IExpression expression)
        {
            return expression is IVariableExpression ||
                expression is IIndexAccessExpression ||
                expression is ICompoAccessExpression;
        }

        string GetQualifiedSimpleExpression(IExpression expression)
        {
            // With instance path "Inst" and variable x the text is "Inst.x"; it is parsed again
            // and typified, and kept only if a type was found, otherwise an empty string replaces
            // the name.
            string stExpression = string.Format("{0}.{1}", _stPouName, expression);
            IExpression exp = OnlineExpressionInterpreter.ParseExpression(stExpression);
            this._typifier.TypifyExpression(exp);
            if (exp.Type == null)
                return "";
            return stExpression;
        }

        void AppendExpression(IExpression expression)
        {
            // Any other expression is copied by its ToString text without a typify check.
            if (NeedsQualify(expression))
                _sb.Append(GetQualifiedSimpleExpression(expression));
            else
                _sb.Append(expression.ToString());
        }

        public override void visit(ICallExpression call)
        {
            // Arguments are written by position: only each input assignment's right-hand side is
            // visited, so formal parameter names are not written, and a call without inputs
            // becomes "callee()".
            _sb.Append(call.Callee.ToString()).Append("(");
            bool bcomma = false;
            foreach (IAssignmentExpression input in call.InputAssigns)
            {
                if (bcomma)
                    _sb.Append(",");
                input.RValue.AcceptVisitor(this);
                bcomma = true;
            }
            _sb.Append(")");
        }

        public override void visit(IOperatorExpression op)
        {
            // Every operator is wrapped in an extra pair of parentheses; a code missing from the
            // inherited operand-count table produces only "()".
            _sb.Append("(");
            if (_htOperandCount.ContainsKey(op.Code))
            {
                sbyte operandCount = _htOperandCount[op.Code];
                switch (operandCount)
                {
                    case 1: /* uniary operator */
                        _sb.Append(op.Code).Append("(");
                        op.Operands[0].AcceptVisitor(this);
                        _sb.Append(")");
                        break;
                    case 2: /* binary operator */
                        if (_htInfixBinaryOperators.ContainsKey(op.Code))
                        {
                            op.Operands[0].AcceptVisitor(this);
                            _sb.Append(" ");
                            _sb.Append(_htInfixBinaryOperators[op.Code]);
                            _sb.Append(" ");
                            op.Operands[1].AcceptVisitor(this);
                        }
                        else
                        {
                            // A binary code not listed as infix must be in the prefix table and is
                            // written as a function call such as SHL(a,b); a code in neither table
                            // makes the indexer throw.
                            _sb.Append(_htPrefixBinaryOperators[op.Code]);
                            _sb.Append("(");
                            op.Operands[0].AcceptVisitor(this);
                            _sb.Append(",");
                            op.Operands[1].AcceptVisitor(this);
                            _sb.Append(")");
                        }
                        break;
                    case 3:/* ternary operator */
                        _sb.Append(op.Code).Append("(");
                        op.Operands[0].AcceptVisitor(this); /* cnl */
                        _sb.Append(",");
                        op.Operands[1].AcceptVisitor(this); /* then */
                        _sb.Append(",");
                        op.Operands[2].AcceptVisitor(this); /* else */
                        _sb.Append(")");
                        break;
                    default:/* SEL or variadic nary operator */
                        _sb.Append(op.Code).Append("(");
                        for (int i = 0; i < op.Operands.Length; i++)
                        {
                            if (i > 0)
                                _sb.Append(",");
                            op.Operands[i].AcceptVisitor(this);
                        };
                        _sb.Append(")");
                        break;
                }
            }
            _sb.Append(")");
        }

        public override void visit(IConversionExpression conv)
        {
            // Unlike the base class, a conversion is always written as From_TO_To(...), even when
            // both types are equal, and it uses the raw type names.
            _sb.Append(string.Format("{0}_TO_{1}(", conv.From, conv.To));
            conv.Exp.AcceptVisitor(this);
            _sb.Append(")");
        }

        public override void visit(ILiteralExpression literal)
        {
            _sb.Append(literal.ToString());
        }

        public override void visit(IIndexAccessExpression indexaccess)
        {
            // Only the indexed base goes through AppendExpression; the index expressions are
            // visited recursively, so variables inside them are qualified on their own.
            AppendExpression(indexaccess.Var);
            _sb.Append("[");
            for (int i = 0; i < indexaccess.Accesses.Length; i++) {
                if(i > 0)
                    _sb.Append(",");
                indexaccess.Accesses[i].AcceptVisitor(this);
            }
            _sb.Append("]");
        }

        public override void visit(ICompoAccessExpression compo)
        {
            // The left side is visited recursively so that its leading variable gets the prefix;
            // the member name on the right is appended as plain text.
            compo.Left.AcceptVisitor(this);
            _sb.Append(".").Append(compo.Right.ToString());
        }

        public override void visit(IGlobalScopeExpression globexp)
        {
            // Global-scope, address and literal expressions keep their own text and are never
            // prefixed.
            _sb.Append(globexp.ToString());
        }

        public override void visit(IVariableExpression variable)
        {
            AppendExpression(variable);
        }

        public override void visit(IAddressExpression address)
        {
            _sb.Append(address.ToString());
        }
    }
}
