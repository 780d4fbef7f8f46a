/*
 * Builds a control-flow graph from a statement tree by visiting it backwards, last statement
 * first, so each new block can be linked to the code that follows it as soon as it is made.
 * Visitor calls share two cursors: _cfgbCurrent is the block that receives plain statements, and
 * _cfgbSucc is the block a newly opened block links to. Compound statements save and reset these
 * cursors while building their parts, then leave a head block for the code before them. Label
 * jumps are recorded during the walk and linked at the end, and a stack of loop contexts supplies
 * EXIT and CONTINUE targets.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
namespace PELTELOR.ElreVia.CodeSpy
{
	/// <summary>
	/// BuildCFG creates a fresh instance per tree; BlockList and NextFreeBlockId are never reset,
	/// so a second run on one instance would add to the first graph.
	/// </summary>
	public class CFGBuilder : IExprVisitor
	{
		/// <summary>
		/// Block that a newly created block flows into when CreateBlock is asked to add a
		/// successor; it is null after RETURN, jumps, WHILE, REPEAT and CASE.
		/// </summary>
		private CFGBlock _cfgbSucc;
		/// <summary>
		/// Block currently receiving statements and expressions; because the walk runs backwards it
		/// is the earliest block built so far, and null means the next plain statement must open a
		/// new one.
		/// </summary>
		private CFGBlock _cfgbCurrent;
		/// <summary>
		/// Target of every RETURN; it is created first, so it gets id 1 and ends up last in
		/// BlockList.
		/// </summary>
		private CFGBlock ExitBlock;
		
		private List<CFGBlock> BlockList = new List<CFGBlock>();
		/// <summary>
		/// Maps each label text to the block that starts at that label; duplicate labels are
		/// rejected when visited.
		/// </summary>
		private Dictionary<string, CFGBlock> LabelBlocks = new Dictionary<string, CFGBlock>();
		/// <summary>
		/// Jumps whose target label may not have been visited yet; ResolveAllJumps links them after
		/// the walk.
		/// </summary>
		private List<UnresolvedJump> UnresolvedJumpToLabelBlocks = new List<UnresolvedJump>();
		/// <summary>
		/// Innermost enclosing loop on top; EXIT and CONTINUE read their targets from it.
		/// </summary>
		private Stack<LoopContext> LoopContextStack = new Stack<LoopContext>();
		/// <summary>
		/// Starts at 1, so blocks get ids 1, 2, 3 and so on in creation order.
		/// </summary>
		private uint NextFreeBlockId = 1u;
		
		/// <summary>
		/// Inserts at the front of BlockList, so the list ends up in reverse creation order with
		/// the entry block first and the exit block last; the successor link is skipped when
		/// _cfgbSucc is null.
		/// </summary>
		private CFGBlock CreateBlock(bool bAddSuccessor)
		{
			CFGBlock cfgbNew = new CFGBlock(NextFreeBlockId);
			NextFreeBlockId++;
			BlockList.Insert(0, cfgbNew);
			if (bAddSuccessor && _cfgbSucc != null)
				AddSuccessor(cfgbNew, _cfgbSucc);
			return cfgbNew;
		}
		
		private void AddSuccessor(CFGBlock cfgb, CFGBlock cfgbSuccessor)
		{
			cfgb.AddSuccessor(cfgbSuccessor);
		}
		
		private void AddExpr(CFGBlock cfgb, IExprement expr)
		{
			cfgb.AddExpr(expr);
		}
		
		/// <summary>
		/// Runs after the whole tree is walked, when every label is known; an undefined label
		/// throws InternalErrorException.
		/// </summary>
		private void ResolveAllJumps()
		{
			foreach (UnresolvedJump jump in UnresolvedJumpToLabelBlocks)
			{
				CFGBlock cfgbTarget;
				if (!LabelBlocks.TryGetValue(jump.Label, out cfgbTarget))
					throw new InternalErrorException("Label not defined: " + jump.Label + ".");
				AddSuccessor(jump.SourceBlock, cfgbTarget);
			}
			UnresolvedJumpToLabelBlocks.Clear();
			LabelBlocks.Clear();
		}
		
		/// <summary>
		/// Opens a block lazily, linked to _cfgbSucc, so consecutive plain statements share one
		/// block until a control statement resets _cfgbCurrent.
		/// </summary>
		private void AddToCurrent(IExprement expr)
		{
			if (_cfgbCurrent == null)
				_cfgbCurrent = CreateBlock(true);
			AddExpr(_cfgbCurrent, expr);
		}
		
		/// <summary>
		/// Never opens a block; without a current block it attaches to BlockList[0], the most
		/// recently created block, which exists because the exit block is created before the walk.
		/// </summary>
		private void AddToCurrentNoNew(IExprement expr)
		{
			if (_cfgbCurrent != null)
				AddExpr(_cfgbCurrent, expr);
			else
				AddExpr(BlockList[0], expr);
		}
		
		/// <summary>
		/// Example for the body a; b;: the exit block gets id 1, b opens block 2 linked to it and a
		/// joins block 2, then entry block 3 links to block 2, giving BlockList [3, 2, 1]. If the
		/// walk leaves no open block, the entry links to the pending successor, or to nothing when
		/// that is null.
		/// </summary>
		private CFG BuildCFG_Method(ISequenceStatement parseTree)
		{
			ExitBlock = CreateBlock(false);
			_cfgbSucc = ExitBlock;
			parseTree.AcceptVisitor(this);
			if (_cfgbCurrent != null)
				_cfgbSucc = _cfgbCurrent;
			CFGBlock cfgbEntry = CreateBlock(true);
			ResolveAllJumps();
			return new CFG(BlockList, cfgbEntry, ExitBlock);
		}
		
		public static CFG BuildCFG(ISequenceStatement parseTree)
		{
			return new CFGBuilder().BuildCFG_Method(parseTree);
		}
		
		public void visit(ISequenceStatement seq)
		{
			if (seq.GetFlag(StatementFlag.Excluded))
				return;
			// Children are visited last to first so each is built in front of the code that
			// follows it; excluded statements are skipped.
			for (int i = seq.Statements.Length - 1; i >= 0; i--)
			{
				IStatement statement = seq.Statements[i];
				if (!statement.GetFlag(StatementFlag.Excluded))
					statement.AcceptVisitor(this);
			}
			// Ensures a non-null _cfgbCurrent after an empty or fully excluded child list, which
			// the IF, loop and CASE visitors use as the head of a branch or body.
			if (_cfgbCurrent == null)
				AddToCurrent(seq);
		}
		
		public void visit(IIfStatement ifst)
		{
			// Code already built after the IF becomes the target for the end of both branches.
			if (_cfgbCurrent != null)
				_cfgbSucc = _cfgbCurrent;
			
			CFGBlock cfgbElse = null;
			if (ifst.IfElse != null)
			{
				// Each branch is built with no open block so its head is a fresh block; the
				// successor is restored because nested statements may change it.
				CFGBlock cfgbSavedSucc = _cfgbSucc;
				_cfgbCurrent = null;
				ifst.IfElse.AcceptVisitor(this);
				cfgbElse = _cfgbCurrent;
				_cfgbSucc = cfgbSavedSucc;
			}
			
			CFGBlock cfgbThen = null;
			if (ifst.IfThen != null)
			{
				CFGBlock cfgbSavedSucc = _cfgbSucc;
				_cfgbCurrent = null;
				ifst.IfThen.AcceptVisitor(this);
				cfgbThen = _cfgbCurrent;
				_cfgbSucc = cfgbSavedSucc;
				// An empty THEN still needs a block for the condition to branch to, so an empty
				// one is made that falls through to the code after the IF.
				if (cfgbThen == null)
				{
					cfgbThen = CreateBlock(false);
					AddSuccessor(cfgbThen, _cfgbSucc);
				}
			}
			else
			{
				throw new InternalErrorException("IF THEN block missing");
			}
			
			// The condition block is made last, in front of both branches; without ELSE its second
			// successor is the fall-through target. Example: for IF c THEN a ELSE b END_IF; d the
			// blocks are D, then B and A both linked to D, then C holding c with successors A and
			// B.
			_cfgbCurrent = CreateBlock(false);
			_cfgbCurrent.Terminator = ifst;
			AddSuccessor(_cfgbCurrent, cfgbThen);
			if (cfgbElse != null)
				AddSuccessor(_cfgbCurrent, cfgbElse);
			else if (_cfgbSucc != null)
				AddSuccessor(_cfgbCurrent, _cfgbSucc);
			// The condition block stays current, so statements before the IF are added to it too.
			ifst.Condition.AcceptVisitor(this);
		}
		
		public void visit(IWhileStatement whilst)
		{
			// The loop exit is the code after the loop: the open block if there is one, otherwise
			// the pending successor.
			CFGBlock cfgbExit = _cfgbCurrent != null ? _cfgbCurrent : _cfgbSucc;
			
			// The condition block is created before the body so the body can link back to it.
			CFGBlock cfgbCondition = CreateBlock(false);
			cfgbCondition.Terminator = whilst;
			_cfgbCurrent = cfgbCondition;
			whilst.Condition.AcceptVisitor(this);
			
			_cfgbCurrent = null;
			// With the condition as successor, the last block of the body flows back to it;
			// CONTINUE also targets it, and EXIT targets the code after the loop.
			_cfgbSucc = cfgbCondition;
			LoopContextStack.Push(new LoopContext(_cfgbSucc, cfgbExit));
			whilst.Controlled.AcceptVisitor(this);
			CFGBlock cfgbBody = _cfgbCurrent;
			// A body visited as a sequence always leaves a block, so this throws only when the
			// controlled node creates none.
			if (cfgbBody == null)
				throw new InternalErrorException("Empty WHILE statement");
			
			AddSuccessor(cfgbCondition, cfgbBody);
			AddSuccessor(cfgbCondition, cfgbExit);
			// A separate empty block in front of the condition takes the statements before the
			// loop; otherwise they would join the condition block that every iteration returns to.
			CFGBlock cfgbBefore = CreateBlock(false);
			AddSuccessor(cfgbBefore, cfgbCondition);
			_cfgbCurrent = cfgbBefore;
			_cfgbSucc = null;
			LoopContextStack.Pop();
		}
		
		public void visit(IRepeatStatement repeat)
		{
			// Exit target is chosen the same way as for WHILE.
			CFGBlock cfgbExit = _cfgbCurrent != null ? _cfgbCurrent : _cfgbSucc;
			
			CFGBlock cfgbCondition = CreateBlock(false);
			cfgbCondition.Terminator = repeat;
			_cfgbCurrent = cfgbCondition;
			repeat.Condition.AcceptVisitor(this);
			
			// The body flows into the condition block, and the condition branches back to the body
			// head or out of the loop.
			_cfgbSucc = cfgbCondition;
			LoopContextStack.Push(new LoopContext(_cfgbSucc, cfgbExit));
			_cfgbCurrent = null;
			repeat.Controlled.AcceptVisitor(this);
			CFGBlock cfgbBody = _cfgbCurrent;
			if (cfgbBody == null)
				throw new InternalErrorException("Empty REPEAT statement");
			
			AddSuccessor(cfgbCondition, cfgbBody);
			AddSuccessor(cfgbCondition, cfgbExit);
			LoopContextStack.Pop();
			// Entry to the loop goes straight to the body, so it runs once before the condition is
			// tested; the new block holds the statements before the loop.
			_cfgbSucc = cfgbBody;
			_cfgbCurrent = CreateBlock(true);
			_cfgbSucc = null;
		}
		
		public void visit(IForStatement forloop)
		{
			CFGBlock cfgbExit = _cfgbCurrent != null ? _cfgbCurrent : _cfgbSucc;
			
			CFGBlock cfgbCondition = CreateBlock(false);
			cfgbCondition.Terminator = forloop;
			_cfgbCurrent = cfgbCondition;
			forloop.Condition.AcceptVisitor(this);
			
			_cfgbSucc = cfgbCondition;
			CFGBlock cfgbConditionSucc = _cfgbSucc;
			_cfgbCurrent = null;
			// The counter step is built with the condition as successor, so it runs after each
			// iteration and before the next test.
			forloop.Counter.AcceptVisitor(this);
			// The body flows into the counter step, and CONTINUE targets it too, so the step is
			// not skipped.
			_cfgbSucc = _cfgbCurrent;
			CFGBlock cfgbCounter = _cfgbSucc;
			_cfgbCurrent = null;
			
			LoopContextStack.Push(new LoopContext(cfgbCounter, cfgbExit));
			forloop.Controlled.AcceptVisitor(this);
			LoopContextStack.Pop();
			CFGBlock cfgbBody = _cfgbCurrent;
			if (cfgbBody == null)
				throw new InternalErrorException("Empty FOR statement");
			
			AddSuccessor(cfgbCondition, cfgbBody);
			AddSuccessor(cfgbCondition, cfgbExit);
			// The block in front of the condition receives CounterStart and stays current, so
			// statements before the loop join it; _cfgbSucc is left pointing at the condition
			// block.
			_cfgbSucc = cfgbConditionSucc;
			_cfgbCurrent = CreateBlock(true);
			forloop.CounterStart.AcceptVisitor(this);
		}
		
		public void visit(IExitStatement exit)
		{
			// The new block replaces _cfgbCurrent and links only to the innermost loop's exit, so
			// code built after EXIT is not reached from it; Stack.Peek throws
			// InvalidOperationException outside any loop.
			_cfgbCurrent = CreateBlock(false);
			_cfgbCurrent.Terminator = exit;
			AddSuccessor(_cfgbCurrent, LoopContextStack.Peek().ExitTarget);
		}
		
		public void visit(IContinueStatement cont)
		{
			// Same shape as EXIT but linked to the continue target: the condition for WHILE and
			// REPEAT, the counter step for FOR.
			_cfgbCurrent = CreateBlock(false);
			_cfgbCurrent.Terminator = cont;
			AddSuccessor(_cfgbCurrent, LoopContextStack.Peek().ContinueTarget);
		}
		
		public void visit(IReturnStatement returnst)
		{
			CFGBlock cfgbPrevious = _cfgbCurrent;
			_cfgbCurrent = CreateBlock(false);
			_cfgbCurrent.Terminator = returnst;
			AddSuccessor(_cfgbCurrent, ExitBlock);
			// A conditional RETURN also falls through to the code after it, taken from the
			// previously open block or the pending successor; its condition expressions go into
			// the RETURN block.
			if (returnst.Condition != null)
			{
				returnst.Condition.AcceptVisitor(this);
				AddSuccessor(_cfgbCurrent, cfgbPrevious != null ? cfgbPrevious : _cfgbSucc);
			}
			_cfgbSucc = null;
		}
		
		public void visit(IJumpStatement jumpst)
		{
			CFGBlock cfgbPrevious = _cfgbCurrent;
			_cfgbCurrent = CreateBlock(false);
			_cfgbCurrent.Terminator = jumpst;
			if (jumpst.Condition != null)
			{
				jumpst.Condition.AcceptVisitor(this);
				AddSuccessor(_cfgbCurrent, cfgbPrevious != null ? cfgbPrevious : _cfgbSucc);
			}
			// Linking waits for ResolveAllJumps because a label earlier in the code is visited
			// later in this backward walk.
			UnresolvedJumpToLabelBlocks.Add(new UnresolvedJump(_cfgbCurrent, jumpst.Label));
			_cfgbSucc = null;
		}
		
		public void visit(ILabelStatement label)
		{
			if (LabelBlocks.ContainsKey(label.Text))
				throw new InternalErrorException("Label already defined: " + label.Text);
			// The label joins the open block, which holds the code following the label, or a new
			// block linked to _cfgbSucc.
			CFGBlock cfgbLabel = _cfgbCurrent;
			if (cfgbLabel == null)
				cfgbLabel = CreateBlock(true);
			AddExpr(cfgbLabel, label);
			LabelBlocks.Add(label.Text, cfgbLabel);
			// Closing the block makes statements before the label start a new block that flows
			// into it, so jumps land at the label's start rather than in the middle of a block.
			_cfgbCurrent = null;
			_cfgbSucc = cfgbLabel;
		}
		
		public void visit(IExpressionStatement expstat)
		{
			expstat.Expr.AcceptVisitor(this);
		}
		
		public void visit(ICallExpression call)
		{
			if (call.Condition != null)
			{
				// A conditional call is split in two: a condition block whose successors are the
				// call block and the following code, and the call block, which then continues to
				// that following code.
				CFGBlock cfgbPrevious = _cfgbCurrent != null ? _cfgbCurrent : _cfgbSucc;
				CFGBlock cfgbCall = CreateBlock(false);
				AddExpr(cfgbCall, call);
				AddSuccessor(cfgbCall, cfgbPrevious);
				_cfgbCurrent = CreateBlock(false);
				_cfgbCurrent.Terminator = call;
				call.Condition.AcceptVisitor(this);
				AddSuccessor(_cfgbCurrent, cfgbCall);
				AddSuccessor(_cfgbCurrent, cfgbPrevious);
				_cfgbSucc = null;
				return;
			}
			// An unconditional call is handled like any plain expression.
			AddToCurrent(call);
		}
		
		public void visit(ICaseStatement casest)
		{
			CFGBlock cfgbExit = _cfgbCurrent != null ? _cfgbCurrent : _cfgbSucc;
			
			CFGBlock cfgbElse = null;
			// Each branch is built from scratch with the code after the CASE as successor; the
			// ELSE head is kept for the switch block.
			if (casest.Else != null)
			{
				_cfgbCurrent = null;
				_cfgbSucc = cfgbExit;
				casest.Else.AcceptVisitor(this);
				cfgbElse = _cfgbCurrent;
			}
			
			List<CFGBlock> lstCaseBlocks = new List<CFGBlock>();
			foreach (ICase caseItem in casest.Cases)
			{
				_cfgbCurrent = null;
				_cfgbSucc = cfgbExit;
				caseItem.Controlled.AcceptVisitor(this);
				// An empty branch gets an empty block so the case label still has a block to mark
				// as its terminator.
				if (_cfgbCurrent == null)
					_cfgbCurrent = CreateBlock(false);
				_cfgbCurrent.Terminator = caseItem.Label;
				lstCaseBlocks.Add(_cfgbCurrent);
			}
			
			// The switch block is created after all branches so it precedes them; its successors
			// are the case blocks in source order, then ELSE or the code after the CASE.
			_cfgbCurrent = CreateBlock(false);
			_cfgbSucc = null;
			casest.Switch.AcceptVisitor(this);
			CFGBlock cfgbSwitch = _cfgbCurrent;
			cfgbSwitch.Terminator = casest;
			foreach (CFGBlock cfgbCase in lstCaseBlocks)
				AddSuccessor(cfgbSwitch, cfgbCase);
			if (cfgbElse != null)
				AddSuccessor(cfgbSwitch, cfgbElse);
			else
				AddSuccessor(cfgbSwitch, cfgbExit);
		}
		
		public void visit(IEmptyStatement empty)
		{
			AddToCurrentNoNew(empty);
		}
		
		public void visit(IPragmaStatement pragma)
		{
			AddToCurrentNoNew(pragma);
		}
		
		/// <summary>
		/// Each plain statement or expression is stored whole in the current block without visiting
		/// its parts.
		/// </summary>
		public void visit(INullExpression errorexp)
		{
			AddToCurrent(errorexp);
		}
		
		public void visit(IQualifiedNameExpression qne)
		{
			AddToCurrent(qne);
		}
		
		public void visit(IVariableDeclarationStatement vds)
		{
			AddToCurrent(vds);
		}
		
		public void visit(IVariableDeclarationListStatement vdls)
		{
			AddToCurrent(vdls);
		}
		
		public void visit(IPOUDeclarationStatement pds)
		{
			AddToCurrent(pds);
		}
		
		public void visit(ITypeDeclarationStatement tds)
		{
			AddToCurrent(tds);
		}
		
		public void visit(IEnumDeclarationStatement eds)
		{
			AddToCurrent(eds);
		}
		
		public void visit(IEnumDeclarationListStatement edsl)
		{
			AddToCurrent(edsl);
		}
		
		public void visit(IMultipleIndexInitialization multipleindexinit)
		{
			AddToCurrent(multipleindexinit);
		}
		
		public void visit(IArrayInitialization arrayinit)
		{
			AddToCurrent(arrayinit);
		}
		
		public void visit(IStructureInitialization structureinit)
		{
			AddToCurrent(structureinit);
		}
		
		public void visit(IDefineReference defref)
		{
			AddToCurrent(defref);
		}
		
		public void visit(IVariableReference varref)
		{
			AddToCurrent(varref);
		}
		
		public void visit(ITypeReference typeref)
		{
			AddToCurrent(typeref);
		}
		
		public void visit(IPouReference pouref)
		{
			AddToCurrent(pouref);
		}
		
		public void visit(IDefinedExpression defexp)
		{
			AddToCurrent(defexp);
		}
		
		public void visit(IDefineStatement defstate)
		{
			AddToCurrent(defstate);
		}
		
		public void visit(IHasTypeExpression hastype)
		{
			AddToCurrent(hastype);
		}
		
		public void visit(IIsEnumTypeExpression isenumtype)
		{
			AddToCurrent(isenumtype);
		}
		
		public void visit(IHasAttributeExpression hasattribute)
		{
			AddToCurrent(hasattribute);
		}
		
		public void visit(IHasValueExpression hasvalue)
		{
			AddToCurrent(hasvalue);
		}
		
		public void visit(IPragmaAssertion assertion)
		{
			AddToCurrent(assertion);
		}
		
		public void visit(ICompilerVersionExpression2 compiversionexp)
		{
			AddToCurrent(compiversionexp);
		}
		
		public void visit(ICastExpression castexp)
		{
			AddToCurrent(castexp);
		}
		
		public void visit(INewExpression typeref)
		{
			AddToCurrent(typeref);
		}
		
		public void visit(ITypeExpression typeexp)
		{
			AddToCurrent(typeexp);
		}
		
		public void visit(IAssignmentExpression assign)
		{
			AddToCurrent(assign);
		}
		
		public void visit(IOperatorExpression op)
		{
			AddToCurrent(op);
		}
		
		public void visit(IConversionExpression conv)
		{
			AddToCurrent(conv);
		}
		
		public void visit(IThisExpression thisexp)
		{
			AddToCurrent(thisexp);
		}
		
		public void visit(IBaseExpression baseexp)
		{
			AddToCurrent(baseexp);
		}
		
		public void visit(ILiteralExpression literal)
		{
			AddToCurrent(literal);
		}
		
		public void visit(IAddressExpression address)
		{
			AddToCurrent(address);
		}
		
		public void visit(IVariableExpression variable)
		{
			AddToCurrent(variable);
		}
		
		public void visit(IIndexAccessExpression indexaccess)
		{
			AddToCurrent(indexaccess);
		}
		
		public void visit(ICompoAccessExpression compo)
		{
			AddToCurrent(compo);
		}
		
		public void visit(IDeRefAccessExpression deref)
		{
			AddToCurrent(deref);
		}
		
		public void visit(IGlobalScopeExpression globexp)
		{
			AddToCurrent(globexp);
		}
		
		public void visit(ISystemScopeExpression systemscope)
		{
			AddToCurrent(systemscope);
		}
		
		/// <summary>
		/// These nodes add nothing to the graph; case labels reach it only as terminators of the
		/// CASE branch blocks.
		/// </summary>
		public void visit(ICaseLabelStatement caselabel)
		{
		}
		
		public void visit(ICaseRangeExpression caserange)
		{
		}
		
		public void visit(IBreakPointStatement bpstate)
		{
		}
		
		public void visit(IPragmaIfStatement pifst)
		{
		}
		
		public void visit(IPragmaOperatorExpression popexp)
		{
		}
		
		public void visit(ICommentStatement comment)
		{
		}
		
		/// <summary>
		/// Pairs a jump's block with its target label text until ResolveAllJumps can link them.
		/// </summary>
		private struct UnresolvedJump
		{
			public readonly CFGBlock SourceBlock;
			public readonly string Label;
			
			public UnresolvedJump(CFGBlock sourceBlock, string labelName)
			{
				SourceBlock = sourceBlock;
				Label = labelName;
			}
		}
		
		/// <summary>
		/// CONTINUE and EXIT targets for one loop; pushed while the loop body is visited and popped
		/// afterwards.
		/// </summary>
		private struct LoopContext
		{
			public readonly CFGBlock ContinueTarget;
			public readonly CFGBlock ExitTarget;
			
			public LoopContext(CFGBlock continueTarget, CFGBlock exitTarget)
			{
				ContinueTarget = continueTarget;
				ExitTarget = exitTarget;
			}
		}
		
		// exceptions
		/// <summary>
		/// If there is a problem related with the content of an object. If you have a problem 
		/// related with the object model, use ArgumentException.
		/// </summary>
		private class InternalErrorException: Exception
		{
			public InternalErrorException(string message):base(message)
			{
			}
		}
	}
}
