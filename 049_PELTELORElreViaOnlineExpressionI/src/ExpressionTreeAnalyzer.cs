using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Finds the nodes of an expression whose values are read online (the same nodes that
    /// ExpressionTreeEvaluator writes as values) and creates an online var ref for each.
    /// </summary>
    internal class ExpressionTreeAnalyzer : AbstractExprVisitor
    {
        IOnlineVarRefProvider2 _ovp;
        Dictionary<object, IOnlineVarRef> _onlineVarRefs = new Dictionary<object, IOnlineVarRef>();

        internal ExpressionTreeAnalyzer(IOnlineVarRefProvider2 ovp)
        {
            _ovp = ovp;
        }

        /// <summary>
        /// The key of a node in the var ref map: its text, so equal sub-expressions share one var ref.
        /// </summary>
        internal static object GetKeyOfExpression(IOnlineVarRefProvider2 ovp, IExpression expression)
        {
            return expression.ToString();
        }

        internal Dictionary<object, IOnlineVarRef> GetOnlineVarRefs(IExpression expression)
        {
            expression.AcceptVisitor(this);
            return _onlineVarRefs;
        }

        void AddVarRef(IExpression exp)
        {
            object key = GetKeyOfExpression(_ovp, exp);
            if (_ovp != null && !_onlineVarRefs.ContainsKey(key))
                _onlineVarRefs.Add(key, _ovp.CreateOnlineVarRef(exp));
        }

        /// <summary>
        /// The arguments of a standard library call are read, not the call.
        /// </summary>
        public override void visit(ICallExpression call)
        {
            if (!StandardLibCallFactory.Instance.IsStandardLibCall(call))
            {
                AddVarRef(call);
                return;
            }
            foreach (IAssignmentExpression input in call.InputAssigns)
                input.RValue.AcceptVisitor(this);
        }

        public override void visit(IOperatorExpression op)
        {
            foreach (IExpression operand in op.Operands)
                operand.AcceptVisitor(this);
        }

        public override void visit(IConversionExpression conv)
        {
            conv.Exp.AcceptVisitor(this);
        }

        public override void visit(ILiteralExpression literal) { AddVarRef(literal); }

        public override void visit(IIndexAccessExpression indexaccess) { AddVarRef(indexaccess); }

        public override void visit(ICompoAccessExpression compo) { AddVarRef(compo); }

        public override void visit(IGlobalScopeExpression globexp) { AddVarRef(globexp); }

        public override void visit(IVariableExpression variable) { AddVarRef(variable); }

        public override void visit(IAddressExpression address) { AddVarRef(address); }

        public override void visit(IDeRefAccessExpression deref) { AddVarRef(deref); }
    }
}
