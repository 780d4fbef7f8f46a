using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Walks the box trees of a network (inputs before the item that reads them) and hands each item to the Process
	/// overloads of the snippet provider, which build its statements with the NWL language-model builder.
	/// </summary>
	internal abstract class AbstractNWLStructuredSnippetProvider
	{
		private IBoxTreeAssign _ibtaTopLevel;
		private bool _bFirstInBranch;

		protected AbstractNWLStructuredSnippetProvider(ILanguageModelBuilder5 builder5, IObject owner, SnippetParams snippetParams)
		{
			Builder = new NWLLanguageModelBuilder(builder5);
			Res = Builder.CreateSequenceStatement();
			PostProcessNetwork = Builder.CreateSequenceStatement();
			Adapter = new Adapter();
			FlagWarnings = (snippetParams & SnippetParams.ReportErrors) != 0;
			if (owner != null)
			{
				string stActionName;
				bool bTransition, bMethod, bProperty, bAction;
				AdIdentifyObject.GetObjectType(owner, out stActionName, out bTransition, out bMethod, out bProperty, out bAction);
				ObjectName = stActionName;
				IsAction = bAction;
				IsTransition = bTransition;
				IsPouMethod = bMethod;
				IsPropertyAccessor = bProperty;
				IsFunction = AdIdentifyObject.IsPOUFunction(owner);
				IsParentAFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
				if (owner.MetaObject != null)
				{
					ProjectHandle = owner.MetaObject.ProjectHandle;
					GuidObject = owner.MetaObject.ObjectGuid;
				}
			}
		}

		protected INWLLanguageModelBuilder Builder { get; }

		/// <summary>
		/// The statements of the walked networks.
		/// </summary>
		protected ISequenceStatement Res { get; }

		/// <summary>
		/// Statements (warnings) added after the statements of the current network.
		/// </summary>
		protected ISequenceStatement PostProcessNetwork { get; private set; }

		/// <summary>
		/// Where the statements of the current branch of a parallel structure go; null outside one.
		/// </summary>
		protected ISequenceStatement SwitchStatements { get; set; }

		protected Adapter Adapter { get; }

		/// <summary>
		/// The action name that prefixes the implicit variables (null outside an action).
		/// </summary>
		protected string ObjectName { get; }

		protected bool IsAction { get; }

		protected bool IsFunction { get; }

		protected bool IsPouMethod { get; }

		protected bool IsPropertyAccessor { get; }

		protected bool IsTransition { get; }

		protected bool IsParentAFunctionBlock { get; }

		protected bool FlagWarnings { get; }

		protected int ProjectHandle { get; }

		protected Guid GuidObject { get; }

		/// <summary>
		/// The parallel structure whose branch is walked; null outside one.
		/// </summary>
		protected IBoxTreeParallel CurrentBoxTreeParallel { get; private set; }

		/// <summary>
		/// True for the first operand of a branch, the one the branch's input flows into.
		/// </summary>
		protected bool MayBeConnectedToParallelBranch => _bFirstInBranch;

		/// <summary>
		/// True while a branch without boxes is walked.
		/// </summary>
		protected bool IsPureWiredBranch { get; private set; }

		/// <summary>
		/// The input value of each parallel structure being walked, innermost on top.
		/// </summary>
		protected Stack<IExpression> BranchInput { get; } = new Stack<IExpression>();

		/// <summary>
		/// The initialization a branch's assignment leaves for its parallel structure.
		/// </summary>
		protected IStatement ImplicitInitialization { get; set; }

		/// <summary>
		/// The assignment a branch leaves for its parallel structure.
		/// </summary>
		protected IStatement IntermediateAssignment { get; set; }

		public abstract IExpression CurrentExpression { get; }

		/// <summary>
		/// Walks one network: its own statements, then each box tree, then the statements added afterwards.
		/// </summary>
		internal void Walk(INetwork network)
		{
			PostProcessNetwork = Builder.CreateSequenceStatement();
			Builder.CurrentItem = network;
			Process(network);
			INetworkWithIL il = network as INetworkWithIL;
			if (il == null || !il.ILActive)
			{
				for (int i = 0; i < network.NetworkItemCount; i++)
				{
					IBoxTree ibt = network.GetTree(i);
					if (ibt == null)
						continue;
					_ibtaTopLevel = ibt as IBoxTreeAssign;
					Walk(ibt, true);
				}
			}
			PostProcess(network);
		}

		private IExpression Walk(IBoxTree ibt, bool bIsTopLevel)
		{
			if (ibt == null)
				return null;
			Builder.CurrentItem = ibt;
			if (ibt is IBoxTreeOperand ibto)
			{
				Process(ibto.Operand, bIsTopLevel);
				Trigger(ibto);
				PostProcess(ibto);
				_bFirstInBranch = false;
			}
			else if (ibt is IBoxTreeBox ibtb)
			{
				List<IExpression> expressions = ibtb.InputItemList.Select(input => Walk(input, false)).ToList();
				Builder.CurrentItem = ibtb;
				Process(ibtb, expressions, _ibtaTopLevel, bIsTopLevel);
			}
			else if (ibt is IBoxTreeAssign ibta)
			{
				IExpression expression = Walk(ibta.RValue, false);
				Builder.CurrentItem = ibta;
				Process(ibta, expression, bIsTopLevel);
			}
			else if (ibt is IBoxTreeDemux ibtdm)
			{
				IExpression expression = Walk(ibtdm.Input, false);
				Builder.CurrentItem = ibtdm;
				Process(ibtdm, expression);
			}
			else if (ibt is IBoxTreeTerminator ibtt)
			{
				IExpression expression = Walk(ibtt.Input, false);
				Builder.CurrentItem = ibtt;
				Process(ibtt, expression, bIsTopLevel);
			}
			else if (ibt is IBoxTreeParallel ibtp)
			{
				WalkParallel(ibtp, bIsTopLevel);
			}
			return CurrentExpression;
		}

		/// <summary>
		/// Walks the input and each branch of a parallel structure into sequences of their own, then has the provider join them.
		/// </summary>
		private void WalkParallel(IBoxTreeParallel ibtp, bool bIsTopLevel)
		{
			ISequenceStatement outerStatements = SwitchStatements;
			IBoxTreeParallel outerParallel = CurrentBoxTreeParallel;
			bool bOuterWired = IsPureWiredBranch;

			ISequenceStatement seqInput = Builder.CreateSequenceStatement();
			SwitchStatements = seqInput;
			IExpression exprInput = Walk(ibtp.Input, false);

			List<int> boxed = new List<int>();
			List<int> wired = new List<int>();
			for (int i = 0; i < ibtp.Trees.Length; i++)
			{
				NWLItemBoxedAnalyzer analyzer = new NWLItemBoxedAnalyzer();
				ibtp.Trees[i]?.Visit(new NWLItemVisitor(analyzer));
				(analyzer.HasCallableBox ? boxed : wired).Add(i);
			}

			PushBranchInput(ibtp, boxed, wired);
			List<ISequenceStatement> seqTrees = new List<ISequenceStatement>();
			List<IExpression> exprTrees = new List<IExpression>();
			List<IStatement> seqInitializations = new List<IStatement>();
			List<IStatement> seqAssignments = new List<IStatement>();
			for (int i = 0; i < ibtp.Trees.Length; i++)
			{
				PeekBranchInput();
				CurrentBoxTreeParallel = ibtp;
				IsPureWiredBranch = wired.Contains(i);
				_bFirstInBranch = true;
				ImplicitInitialization = null;
				IntermediateAssignment = null;
				ISequenceStatement seqTree = Builder.CreateSequenceStatement();
				SwitchStatements = seqTree;
				exprTrees.Add(Walk(ibtp.Trees[i], false));
				seqTrees.Add(seqTree);
				if (ImplicitInitialization != null)
					seqInitializations.Add(ImplicitInitialization);
				if (IntermediateAssignment != null)
					seqAssignments.Add(IntermediateAssignment);
			}
			PopBranchInput();
			_bFirstInBranch = false;
			CurrentBoxTreeParallel = outerParallel;
			IsPureWiredBranch = bOuterWired;

			SwitchStatements = null;
			Builder.CurrentItem = ibtp;
			Process(ibtp, seqInput, exprInput, seqTrees, exprTrees, boxed, wired, bIsTopLevel, seqInitializations, seqAssignments);
			ISequenceStatement seqParallel = SwitchStatements;
			SwitchStatements = outerStatements;
			if (seqParallel != null)
				(outerStatements ?? Res).AddStatement(seqParallel);
		}

		protected virtual void Process(INetwork inw)
		{
		}

		protected virtual void PostProcess(INetwork inw)
		{
		}

		protected virtual void Process(IOperand iop, bool bIsTopLevel)
		{
		}

		protected virtual void PostProcess(IBoxTreeOperand ibto)
		{
		}

		protected virtual void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
		{
		}

		protected virtual void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeDemux ibtdm, IExpression expression)
		{
		}

		protected virtual void Process(IBoxTreeTerminator ibtt, IExpression expression, bool bIsTopLevel)
		{
		}

		protected virtual void Process(IBoxTreeParallel ibtp, ISequenceStatement seqInput, IExpression exprInput,
		                               IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees,
		                               IList<int> boxed, IList<int> wired, bool bIsTopLevel,
		                               IList<IStatement> seqInitializations, IList<IStatement> seqAssignments)
		{
		}

		protected virtual void Trigger(IBoxTree ibt)
		{
		}

		protected virtual void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
		{
		}

		protected virtual void PushBranchInput(IBoxTreeParallel ibtp, IList<int> boxed, IList<int> wired)
		{
		}

		protected virtual void PeekBranchInput()
		{
		}

		protected virtual void PopBranchInput()
		{
		}

		/// <summary>
		/// No operand text at all.
		/// </summary>
		protected static bool IsEmptyIdentifier(string stExpression)
		{
			return string.IsNullOrWhiteSpace(stExpression);
		}

		/// <summary>
		/// An operand that can take no value: empty, the editor's "???" or text that is no expression.
		/// </summary>
		protected static bool IsWrongIdentifier(string stExpression)
		{
			if (IsEmptyIdentifier(stExpression) || stExpression.Contains("???"))
				return true;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression.Trim(), false, false, false, false);
			IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
			IToken token;
			return !(parser is IParser2) || ((IParser2)parser).ParseExpression() == null || scanner.GetNext(out token) != TokenType.EndOfFile;
		}

		/// <summary>
		/// The box-tree model writes branches as demux items, so no operand stands for a branch of an old network.
		/// </summary>
		protected static bool IsLegacyBranch(IOperand iop)
		{
			return false;
		}

		/// <summary>
		/// A box that calls a function or method: of the call type function, or not called like an operator and without an instance of a block.
		/// </summary>
		protected static bool FuncOrMethod(IBoxTreeBox ibtb)
		{
			if (Common.OperatorLikeCall(ibtb) && ibtb.CallType != Operator.Function)
				return false;
			switch (ibtb.CallType)
			{
				case Operator.CallMethod:
				case Operator.CallMethodWithoutBlock:
				case Operator.BlockInputCallExpression:
					return true;
				default:
					return string.IsNullOrEmpty(ibtb.Instance?.OperandExpr);
			}
		}

		/// <summary>
		/// The output pin of the return value of a function or method: the first output parameter without a name.
		/// </summary>
		protected static int? MainReturnPinIndex(IBoxTreeBox ibtb)
		{
			if (!FuncOrMethod(ibtb))
				return null;
			string[] names = ibtb.OutputParams != null ? ibtb.OutputParams.Names : new string[0];
			for (int i = 0; i < names.Length; i++)
			{
				if (string.IsNullOrEmpty(names[i]))
					return i;
			}
			return null;
		}

		/// <summary>
		/// The box's value goes to no output of its own (its output list is empty or holds only unconnected pins).
		/// </summary>
		protected static bool InternalOutputMissing(IBoxTreeBox ibtb)
		{
			return Common.IsEmptyOperand(ibtb.Outputs.List, true);
		}
	}
}
