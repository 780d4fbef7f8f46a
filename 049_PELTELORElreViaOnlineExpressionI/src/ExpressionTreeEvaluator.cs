/*
 * Turns an expression tree into a constant expression in structured-text form by replacing each
 * variable, access, call or literal with the online value recorded for it. The static tables map
 * operator codes to the infix or function-style tokens used when operators are written, and
 * ExpressionQualifier shares them. ConstantExpression resets the buffer and visits the stored
 * expression. Leaf visits call AppendValue, which finds the online variable reference by the key
 * from ExpressionTreeAnalyzer.GetKeyOfExpression and writes a typed literal such as INT#5 or a
 * quoted string. Calls are first offered to StandardLibCallFactory, and if it recognises the call,
 * its text is used instead of an online value.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls;
using System.Globalization;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System.Linq;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal class ExpressionTreeEvaluator : AbstractExprVisitor
    {
        /// <summary>
        /// Operators written between their operands: BitAdd of a and b becomes "(a + b)". The Bool
        /// and Bit families share the same tokens.
        /// </summary>
        protected static Dictionary<Operator, string> _htInfixBinaryOperators;
        /// <summary>
        /// Binary operators written as two-argument functions: BitMin of a and b becomes
        /// "(MIN(a,b))".
        /// </summary>
        protected static Dictionary<Operator, string> _htPrefixBinaryOperators;

        static ExpressionTreeEvaluator()
        {
            _htInfixBinaryOperators = new Dictionary<Operator, string>();
            _htInfixBinaryOperators.Add(Operator.BoolAdd, "+");
            _htInfixBinaryOperators.Add(Operator.BoolSub, "-");
            _htInfixBinaryOperators.Add(Operator.BoolMul, "*");
            _htInfixBinaryOperators.Add(Operator.BoolDiv, "/");

            _htInfixBinaryOperators.Add(Operator.BoolMod, "MOD");
            _htInfixBinaryOperators.Add(Operator.BoolAnd, "AND");
            _htInfixBinaryOperators.Add(Operator.BoolOr, "OR");
            _htInfixBinaryOperators.Add(Operator.BoolXor, "XOR");
            _htInfixBinaryOperators.Add(Operator.BoolCmpEQ, "=");
            _htInfixBinaryOperators.Add(Operator.BoolCmpNE, "<>");
            _htInfixBinaryOperators.Add(Operator.BoolCmpGE, ">=");
            _htInfixBinaryOperators.Add(Operator.BoolCmpGT, ">");
            _htInfixBinaryOperators.Add(Operator.BoolCmpLE, "<=");
            _htInfixBinaryOperators.Add(Operator.BoolCmpLT, "<");
            _htInfixBinaryOperators.Add(Operator.BitAdd, "+");
            _htInfixBinaryOperators.Add(Operator.BitSub, "-");
            _htInfixBinaryOperators.Add(Operator.BitMul, "*");
            _htInfixBinaryOperators.Add(Operator.BitPower, "**");
            _htInfixBinaryOperators.Add(Operator.BitDiv, "/");
            _htInfixBinaryOperators.Add(Operator.BitCmpLT, "<");
            _htInfixBinaryOperators.Add(Operator.BitCmpGT, ">");
            _htInfixBinaryOperators.Add(Operator.BitCmpLE, "<=");
            _htInfixBinaryOperators.Add(Operator.BitCmpGE, ">=");
            _htInfixBinaryOperators.Add(Operator.BitCmpEQ, "=");
            _htInfixBinaryOperators.Add(Operator.BitCmpNE, "<>");

            _htPrefixBinaryOperators = new Dictionary<Operator, string>();
            _htPrefixBinaryOperators.Add(Operator.BitMin, "MIN");
            _htPrefixBinaryOperators.Add(Operator.BitMax, "MAX");
            _htPrefixBinaryOperators.Add(Operator.BitRotateLeft, "ROL");
            _htPrefixBinaryOperators.Add(Operator.BitRotateRight, "ROR");
            _htPrefixBinaryOperators.Add(Operator.BitShiftLeft, "SHL");
            _htPrefixBinaryOperators.Add(Operator.BitShiftRight, "SHR");
            _htPrefixBinaryOperators.Add(Operator.BitExpon, "EXPT");
        }

        Guid _gdOnlineApplication = Guid.Empty;
        IExpression _expression;
        /// <summary>
        /// The empty dictionary set here is replaced by the constructor argument, which may be
        /// null, as ExpressionQualifier passes it.
        /// </summary>
        Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object,IOnlineVarRef>();
        IOnlineVarRefProvider2 _ovp;
        /// <summary>
        /// Created only by ConstantExpression; the visit methods append to it and need that getter
        /// to have run first.
        /// </summary>
        StringBuilder _sb;

        internal ExpressionTreeEvaluator(Guid gdOnlineApplication, IExpression expression, Dictionary<object, IOnlineVarRef> onlineVarRefs, IOnlineVarRefProvider2 ovp)
        {
            _gdOnlineApplication = gdOnlineApplication;
            _expression = expression;
            _onlineVarRefs = onlineVarRefs;
            _ovp = ovp;
        }

        internal string ConstantExpression
        {
            get
            {
                // Each read builds the text anew from the current online references, so repeated
                // reads can differ.
                _sb = new StringBuilder();
                _expression.AcceptVisitor(this);
                return _sb.ToString();
            }
        }

        /// <summary>
        /// The expression's own type wins; otherwise the type of the expression held by the
        /// matching online reference is used, and null means neither is known.
        /// </summary>
        internal ICompiledType GetTypeOfExpression(IExpression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            if (expression.Type != null)
                return expression.Type;
            IOnlineVarRef onlineVarRef;
            object key = ExpressionTreeAnalyzer.GetKeyOfExpression(_ovp, expression);
            if (this._onlineVarRefs.TryGetValue(key, out onlineVarRef) && onlineVarRef.Expression != null &&
                onlineVarRef.Expression.Type != null)
                return onlineVarRef.Expression.Type;
            return null;
        }

        /// <summary>
        /// Writes nothing when the expression has no online reference or its state is not OK, so
        /// the surrounding text then lacks that operand.
        /// </summary>
        void AppendValue(IExpression exp)
        {
            object key = ExpressionTreeAnalyzer.GetKeyOfExpression(_ovp, exp);
            if (!_onlineVarRefs.ContainsKey(key))
                return;
            IOnlineVarRef onlineVarRef = _onlineVarRefs[key];
            if (onlineVarRef.State != VarRefState.OK)
                return;
            object value = onlineVarRef.Value;
            string svalue = null;
            // When the declared type is one of the basic integer classes, its base type name
            // followed by "#" is the prefix; the CLR type of the value is consulted only
            // otherwise.
            if (onlineVarRef.Expression != null && IsBasicInteger(onlineVarRef.Expression.Type))
                _sb.Append(onlineVarRef.Expression.Type.BaseType + "#");
            else if (value is sbyte)
                _sb.Append("SINT#");
            else if (value is short)
                _sb.Append("INT#");
            else if (value is int)
                _sb.Append("DINT#");
            else if (value is long)
            {
                // A 64-bit value whose declared class is a time span is read as milliseconds, so
                // 1500 becomes "TIME#1500ms", and it gets no LINT# prefix.
                if ((onlineVarRef.Expression != null) && (onlineVarRef.Expression.Type != null) &&
                    (onlineVarRef.Expression.Type.Class == TypeClass.TypeTimeSpan))
                    svalue = string.Format("TIME#{0}ms", Convert.ToInt64(value));
                if (svalue == null)
                    _sb.Append("LINT#");
            }
            else if (value is byte)
                _sb.Append("BYTE#");
            else if (value is ushort)
                _sb.Append("UINT#");
            else if (value is uint)
                _sb.Append("UDINT#");
            else if (value is ulong)
                _sb.Append("LWORD#");
            else if (value is float)
            {
                _sb.Append("REAL#");
                // Invariant culture keeps '.' as the decimal separator whatever the machine's
                // locale, so 2.5 becomes "REAL#2.5".
                svalue = string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}", value);
            }
            else if (value is double)
            {
                _sb.Append("LREAL#");
                svalue = string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}", value);
            }
            else if (value is string && onlineVarRef.Expression != null &&
                onlineVarRef.Expression.Type != null)
            {
                switch (onlineVarRef.Expression.Type.Class)
                {
                    case TypeClass.TypeString:
                        // QuotingHelper quotes the literal, and its flag selects wide-string
                        // quoting for WSTRING.
                        svalue = new QuotingHelper(false).QuoteLiteral((string)value);
                        break;
                    case TypeClass.TypeWString:
                        svalue = new QuotingHelper(true).QuoteLiteral((string)value);
                        break;
                    case TypeClass.TypeEnum:
                        {
                            // The enum value text is used as it is unless the steps below can
                            // rebuild it with the fully qualified type name; a missing enum type,
                            // compile context or signature leaves it unchanged.
                            svalue = (string)value;
                            if (!(onlineVarRef.Expression.Type is IEnumType2))
                                break;
                            IEnumType2 enumType = onlineVarRef.Expression.Type as IEnumType2;
                            ICompileContext ctx = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetCompileContext(this._gdOnlineApplication);
                            if (ctx == null)
                                break;
                            ISignature signature = ctx.GetSignatureById(enumType.SignatureId);
                            if (signature == null)
                                break;
                            string qualifiedName = ((ICrossReferenceService)APEnvironment.CrossReferenceService).GetQualifiedNameOfSignature(signature);
                            IEnumerable<string> nameParts = qualifiedName.Split('.');
                            IEnumerable<string> valueParts = ((string)value).Split('.');
                            bool hasSubPath = nameParts.Count() > 1;
                            bool isAlreadyQualified = valueParts.Count() > 2;
                            bool shouldBeQualified = valueParts.Count() > 1;
                            // Worked case: qualified name "Lib.Color" and value "Color.Red" give
                            // two name parts and two value parts, so the text becomes
                            // "Lib.Color.Red"; a value "Red", or one with three or more parts, is
                            // kept.
                            if (hasSubPath && !isAlreadyQualified && shouldBeQualified)
                            {
                                // workaround to recover member access, 
                                // it's better to change enum bit builder into an equal version with 
                                // 'readableValue'.
                                svalue = qualifiedName + "." + valueParts.Last();
                            }
                            break;
                        }
                    default:
                        svalue = (string)value;
                        break;
                }
            }
            /* Time types: Time, Date, Date_and_time, TOD */
            else if (value is DateTime && onlineVarRef.Expression != null && onlineVarRef.Expression.Type != null)
            {
                DateTime datetime = (DateTime)value;
                switch (onlineVarRef.Expression.Type.Class)
                {
                    // A DateTime under a time-span class gets no special text and falls through to
                    // the value's ToString below.
                    case TypeClass.TypeTimeSpan: /* TIME */
                        break;
                    case TypeClass.TypeDate: /* DATE */
                        // Date parts are not zero-padded, so months and days below ten appear with
                        // one digit.
                        svalue = string.Format("DATE#{0}-{1}-{2}", datetime.Year, datetime.Month, datetime.Day);
                        break;
                    case TypeClass.TypeDateTime: /* DATE_AND_TIME */
                        svalue = string.Format("DT#{0}-{1}-{2}-{3}:{4}:{5}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
                        break;
                    case TypeClass.TypeTimeOfDay: /* TIME_OF_DAY */
                        // Only the milliseconds are zero-padded to three digits, so 7 ms is
                        // written ".007"; hours, minutes and seconds are not padded.
                        svalue = string.Format("TOD#{0}:{1}:{2}.{3:000}", datetime.Hour, datetime.Minute, datetime.Second, datetime.Millisecond);
                        break;
                    default:
                        break;
                }
            }
            // Every case above that set only a prefix, or nothing, ends with the value's own
            // ToString text.
            if (svalue == null)
                svalue = value.ToString();
            _sb.Append(svalue);
        }

        /// <summary>
        /// True only for integer types whose class is one of the twelve listed signed, unsigned and
        /// bit-string classes; null gives false.
        /// </summary>
        private bool IsBasicInteger(ICompiledType type)
        {
            if (type == null)
                return false;
            return (type.IsInteger && (type.Class == TypeClass.TypeSByte ||
                type.Class == TypeClass.TypeInt16 ||
                type.Class == TypeClass.TypeInt32 ||
                type.Class == TypeClass.TypeInt64 ||
                type.Class == TypeClass.TypeByte ||
                type.Class == TypeClass.TypeUInt16 ||
                type.Class == TypeClass.TypeUInt32 ||
                type.Class == TypeClass.TypeUInt64 ||
                type.Class == TypeClass.TypeWord ||
                type.Class == TypeClass.TypeDWord ||
                type.Class == TypeClass.TypeLWord ||
                type.Class == TypeClass.TypeUSInt));
        }

        #region AbstractExprVisitor

        public override void visit(ICallExpression call)
        {
            // A recognised standard library call supplies its own constant text; any other call is
            // replaced by its online value, like a variable.
            StandardLibCall sLibCall = StandardLibCallFactory.Instance.GetCall(call, this._gdOnlineApplication, _onlineVarRefs);
            if (sLibCall != null)
            {
                _sb.Append(sLibCall.ConstantExpression);
                return;
            }
            this.AppendValue(call);
        }

        public override void visit(IOperatorExpression op)
        {
            // The outer parentheses keep the text's evaluation order equal to the tree's when the
            // result is parsed again, whatever the operator precedence.
            _sb.Append("(");
            // A code missing from the operand-count table inherited from AbstractExprVisitor
            // yields only "()".
            if (_htOperandCount.ContainsKey(op.Code))
            {
                sbyte operandCount = _htOperandCount[op.Code];
                switch (operandCount)
                {
                    case 1: /* uniary operator */
                        // Unary, ternary and n-ary operators are written as their enum code name
                        // followed by their arguments in parentheses.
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
                            // A binary code not listed as infix must be in this table, or the
                            // indexer throws KeyNotFoundException.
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
            // When the source and target types are the same, no conversion function is written and
            // only the inner expression appears.
            if (conv.From != conv.To)
                _sb.Append(string.Format("{0}_TO_{1}(", Utilities.GetTypeNameForConversionFunction(conv.From), Utilities.GetTypeNameForConversionFunction(conv.To)));
            conv.Exp.AcceptVisitor(this);
            if (conv.From != conv.To)
                _sb.Append(")");
        }

        public override void visit(ILiteralExpression literal)
        {
            this.AppendValue(literal);
        }

        public override void visit(IIndexAccessExpression indexaccess)
        {
            // Accesses are looked up as a whole, so their index and member parts are never visited
            // on their own.
            this.AppendValue(indexaccess);
        }

        public override void visit(ICompoAccessExpression compo)
        {
            this.AppendValue(compo);
        }

        public override void visit(IGlobalScopeExpression globexp)
        {
            this.AppendValue(globexp);
        }

        public override void visit(IVariableExpression variable)
        {
            this.AppendValue(variable);
        }

        public override void visit(IAddressExpression address)
        {
            this.AppendValue(address);
        }

        public override void visit(IDeRefAccessExpression deref)
        {
            // Dereferences are also replaced by the online value stored under their own key.
            this.AppendValue(deref);
        }
        #endregion
    }
}
