// Stands in for the host framework's AbstractExprVisitor: a visitor of the parse tree that does nothing at any node until a derived class overrides the node's visit.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public abstract class AbstractExprVisitor : IExprVisitor2
	{
		/// <summary>
		/// The number of operands of each operator that the parser builds.
		/// </summary>
		protected static Dictionary<Operator, sbyte> _htOperandCount = new Dictionary<Operator, sbyte>();

		static AbstractExprVisitor()
		{
			foreach (Operator op in new[] { Operator.BoolAdd, Operator.BoolSub, Operator.BoolMul, Operator.BoolDiv, Operator.BoolMod,
				Operator.BoolAnd, Operator.BoolOr, Operator.BoolXor, Operator.BoolCmpEQ, Operator.BoolCmpNE, Operator.BoolCmpGE,
				Operator.BoolCmpGT, Operator.BoolCmpLE, Operator.BoolCmpLT, Operator.BitAdd, Operator.BitSub, Operator.BitMul,
				Operator.BitPower, Operator.BitDiv, Operator.BitCmpLT, Operator.BitCmpGT, Operator.BitCmpLE, Operator.BitCmpGE,
				Operator.BitCmpEQ, Operator.BitCmpNE, Operator.BitMin, Operator.BitMax, Operator.BitRotateLeft,
				Operator.BitRotateRight, Operator.BitShiftLeft, Operator.BitShiftRight, Operator.BitExpon })
				_htOperandCount[op] = 2;
			_htOperandCount[Operator.NOT] = 1;
		}

		public virtual void visit(IAddressExpression node) { }
		public virtual void visit(IAssignmentExpression node) { }
		public virtual void visit(IBaseExpression node) { }
		public virtual void visit(IBreakPointStatement node) { }
		public virtual void visit(ICallExpression node) { }
		public virtual void visit(ICaseLabelStatement node) { }
		public virtual void visit(ICaseRangeExpression node) { }
		public virtual void visit(ICaseStatement node) { }
		public virtual void visit(ICompoAccessExpression node) { }
		public virtual void visit(IContinueStatement node) { }
		public virtual void visit(IConversionExpression node) { }
		public virtual void visit(IDeRefAccessExpression node) { }
		public virtual void visit(IDefineReference node) { }
		public virtual void visit(IDefineStatement node) { }
		public virtual void visit(IDefinedExpression node) { }
		public virtual void visit(IEmptyStatement node) { }
		public virtual void visit(IExitStatement node) { }
		public virtual void visit(IExpressionStatement node) { }
		public virtual void visit(IForStatement node) { }
		public virtual void visit(IGlobalScopeExpression node) { }
		public virtual void visit(IHasAttributeExpression node) { }
		public virtual void visit(IHasConstantValueExpression node) { }
		public virtual void visit(IHasTypeExpression node) { }
		public virtual void visit(IHasValueExpression node) { }
		public virtual void visit(IIfStatement node) { }
		public virtual void visit(IIndexAccessExpression node) { }
		public virtual void visit(IJumpStatement node) { }
		public virtual void visit(ILabelStatement node) { }
		public virtual void visit(ILiteralExpression node) { }
		public virtual void visit(IOperatorExpression node) { }
		public virtual void visit(IPouReference node) { }
		public virtual void visit(IPragmaAssertion node) { }
		public virtual void visit(IPragmaIfStatement node) { }
		public virtual void visit(IPragmaOperatorExpression node) { }
		public virtual void visit(IPragmaStatement node) { }
		public virtual void visit(IRepeatStatement node) { }
		public virtual void visit(IReturnStatement node) { }
		public virtual void visit(ISequenceStatement node) { }
		public virtual void visit(IThisExpression node) { }
		public virtual void visit(ITypeReference node) { }
		public virtual void visit(IVariableExpression node) { }
		public virtual void visit(IVariableReference node) { }
		public virtual void visit(IWhileStatement node) { }
	}
}
