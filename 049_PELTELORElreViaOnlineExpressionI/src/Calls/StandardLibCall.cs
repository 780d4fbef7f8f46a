/*
 * Rebuilds the source text of a standard library call for the online expression interpreter. It
 * writes the callee and then each input assignment. The right-hand side of every argument goes to
 * an ExpressionTreeEvaluator that shares this call's application id and online variable references
 * and supplies the argument's constant text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    /// <summary>
    /// A call of a standard library function, written with the constant expressions of its arguments.
    /// </summary>
    internal class StandardLibCall
    {
        ICallExpression _call;
        Guid _gdOnlineApplication;
        Dictionary<object, IOnlineVarRef> _onlineVarRefs;

        internal StandardLibCall(ICallExpression call, Guid gdOnlineApplication, Dictionary<object, IOnlineVarRef> onlineVarRefs)
        {
            _call = call;
            _gdOnlineApplication = gdOnlineApplication;
            _onlineVarRefs = onlineVarRefs;
        }

        /// <summary>
        /// As "LEN('abc')": named arguments keep their names.
        /// </summary>
        internal string ConstantExpression
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(_call.Callee.ToString()).Append("(");
                for (int i = 0; i < _call.InputAssigns.Length; i++)
                {
                    IAssignmentExpression input = _call.InputAssigns[i];
                    // The separator goes before every argument except the first, so a call with no
                    // inputs gives "Callee()".
                    if (i > 0)
                        sb.Append(", ");
                    // Inputs without an LValue are written as their value alone, so positional and
                    // named arguments can mix in the order the call lists them.
                    if (input.LValue != null)
                        sb.Append(input.LValue.ToString()).Append(" := ");
                    sb.Append(new ExpressionTreeEvaluator(_gdOnlineApplication, input.RValue, _onlineVarRefs, null).ConstantExpression);
                }
                sb.Append(")");
                return sb.ToString();
            }
        }
    }
}
