/*
 * Walks a compiled POU's parse tree to insert extra statements into statement sequences and
 * reports whether anything changed. AddVfInitCalls builds one visitor and starts it at the tree
 * root. If-statements and expression statements forward to their children, while a sequence visit
 * lets each of its statements queue follow-up statements in the shared _newStatements buffer.
 * After a whole sequence has been walked, the queued statements are inserted directly after the
 * statement that produced them, and _bModified records that at least one insert happened. Loop,
 * case and most other node visits do nothing, so their contents are not walked.
 */
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
    class RedundancyExprVisitor : IExprVisitor2
    {
        private ICompileContext10 _comcon;
        private ICompiledPOU _cpou;
        private LList<string> _lstFunctionBlockInstances;
        private bool _bModified;
        /// <summary>
        /// Per-statement scratch buffer shared across recursion levels; each sequence visit clears
        /// it before visiting a statement and again after copying out its contents.
        /// </summary>
        private LList<IStatement> _newStatements = new LList<IStatement>();

        private RedundancyExprVisitor(ICompileContext10 comcon, ICompiledPOU cpou, LList<string> lstFunctionBlockInstances)
        {
            _comcon = comcon;
            _cpou = cpou;
            _lstFunctionBlockInstances = lstFunctionBlockInstances;
            _bModified = false;
        }
        /// <summary>
        /// True only after visit(ISequenceStatement) has inserted at least one statement somewhere
        /// in the tree.
        /// </summary>
        bool Modified { get { return _bModified; } }

        public static bool AddVfInitCalls(ICompileContext10 comcon, ICompiledPOU cpou, LList<string> lstFunctionBlockInstances)
        {
            // A null or empty instance list returns false without walking the tree, so the parse
            // tree is left untouched.
            if (lstFunctionBlockInstances == null || (lstFunctionBlockInstances != null && lstFunctionBlockInstances.Count == 0))
            {
                return false;
            }

            // One visitor serves the whole walk, so its flag covers every sequence it reaches.
            RedundancyExprVisitor visitor = new RedundancyExprVisitor(comcon, cpou, lstFunctionBlockInstances);
            cpou.ParseTree.AcceptVisitor(visitor);
            if (visitor.Modified)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loop bodies are not descended into, so no statements are inserted inside while, repeat
        /// or for loops.
        /// </summary>
        public void visit(IWhileStatement whilst)
        {
        }

        public void visit(IRepeatStatement repeat)
        {
        }

        public void visit(IForStatement forloop)
        {
        }

        public void visit(IExitStatement exit)
        {
        }

        public void visit(IContinueStatement cont)
        {
        }

        public void visit(ISequenceStatement seq)
        {
            // The hard cast throws InvalidCastException for a sequence that does not implement
            // ISequenceStatement3, which supplies InsertStatement.
            ISequenceStatement3 cseq = (ISequenceStatement3)seq;
            // Inserts are deferred until enumeration ends so the indices recorded while walking
            // StatementList still match the original positions.
            LList<Tuple<int, IStatement[]>> newStatements = new LList<Tuple<int, IStatement[]>>();
            int iCnt = 0;
            foreach(IStatement st in cseq.StatementList)
            {
                // Clearing before each visit discards anything a nested sequence left behind, so
                // each recorded pair holds only what this statement queued.
                _newStatements.Clear();
                st.AcceptVisitor(this);
                if (_newStatements.Count > 0)
                {
                    newStatements.Add(new Tuple<int, IStatement[]>(iCnt, _newStatements.ToArray()));
                    _newStatements.Clear();
                }
                ++iCnt;
            }

            // Groups are inserted from the last recorded position backwards so earlier positions
            // do not shift. Within a group, statements go in back to front at the same index,
            // which keeps their queued order. Example: s0,s1,s2 with [A,B] queued after s0 and [C]
            // after s2; C goes in at index 3, then B and A each at index 1, giving s0,A,B,s1,s2,C.
            for (int iCntNew = newStatements.Count - 1; iCntNew >= 0; --iCntNew)
            {
                for (int iCntSt = newStatements[iCntNew].Item2.Length - 1; iCntSt >= 0; --iCntSt)
                {
                    cseq.InsertStatement(newStatements[iCntNew].Item1 + 1, newStatements[iCntNew].Item2[iCntSt]);
                    _bModified = true;
                }
            }
        }
        
        public void visit(IAssignmentExpression assign)
        {
        }

        public void visit(IIfStatement ifst)
        {
            // Each branch body is visited so that sequences inside then, elsif and else branches
            // get their own inserts; IfElse is optional and checked for null, while the ElseIf
            // collection is enumerated directly.
            ifst.IfThen.AcceptVisitor(this);
            foreach (IElseIf item in ifst.ElseIf)
            {
                item.Controlled.AcceptVisitor(this);
            }
            if (ifst.IfElse != null)
            {
                ifst.IfElse.AcceptVisitor(this);
            }
        }

        public void visit(IReturnStatement returnst)
        {
        }

        public void visit(IJumpStatement gotost)
        {
        }

        public void visit(ILabelStatement label)
        {
        }

        public void visit(IPragmaStatement pragma)
        {
        }

        /// <summary>
        /// Statements queued while visiting the expression would be inserted after this statement
        /// by the enclosing sequence.
        /// </summary>
        public void visit(IExpressionStatement expstat)
        {
            expstat.Expr.AcceptVisitor(this);
        }

        public void visit(ICallExpression call)
        {
        }

        public void visit(IOperatorExpression op)
        {
        }

        public void visit(IConversionExpression conv)
        {
        }

        public void visit(IThisExpression thisexp)
        {
        }

        public void visit(IBaseExpression baseexp)
        {
        }

        public void visit(ILiteralExpression literal)
        {
        }

        public void visit(IAddressExpression address)
        {
        }

        public void visit(IVariableExpression variable)
        {
        }

        public void visit(IIndexAccessExpression indexaccess)
        {
        }

        public void visit(ICompoAccessExpression compo)
        {
        }

        public void visit(IDeRefAccessExpression deref)
        {
        }

        public void visit(IGlobalScopeExpression globexp)
        {
        }

        public void visit(IEmptyStatement empty)
        {
        }

        public void visit(ICaseRangeExpression caserange)
        {
        }

        public void visit(ICaseLabelStatement caselabel)
        {
        }

        /// <summary>
        /// Case branches are not walked, so sequences inside them get no inserts.
        /// </summary>
        public void visit(ICaseStatement casest)
        {
        }

        public void visit(IBreakPointStatement bpstate)
        {
        }

        public void visit(IDefineReference defref)
        {
        }

        public void visit(IVariableReference varref)
        {
        }

        public void visit(ITypeReference typeref)
        {
        }

        public void visit(IPouReference pouref)
        {
        }

        public void visit(IDefinedExpression defexp)
        {
        }

        public void visit(IPragmaOperatorExpression popexp)
        {
        }

        public void visit(IPragmaIfStatement pifst)
        {
        }

        public void visit(IDefineStatement defstate)
        {
        }

        public void visit(IHasTypeExpression hastype)
        {
        }

        public void visit(IHasAttributeExpression hasattribute)
        {
        }

        public void visit(IHasValueExpression hasvalue)
        {
        }

        public void visit(IPragmaAssertion assertion)
        {
        }

        public void visit(IHasConstantValueExpression hasvalue)
        {
        }
    }
}
