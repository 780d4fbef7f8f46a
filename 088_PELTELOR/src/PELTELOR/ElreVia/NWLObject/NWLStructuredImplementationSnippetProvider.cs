using System;
using System.Collections.Generic;

#if DEBUG
using System.Diagnostics;
#endif

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NWLObject;
using NWLImplementationObject = PELTELOR.ElreVia.NWLObject.HostNWLImplementationObject;

namespace PELTELOR.ElreVia.NWLObject
{

	/// <summary>
	/// Walks structured network graphs and creates their corresponding ST snippets.
	/// </summary>
	internal class NWLStructuredImplementationSnippetProvider : AbstractNWLStructuredSnippetProvider
	{

        private IExpression _exprLast = null;
        private ISequenceStatement _seqEn = null;
        private bool _bStopOnInstance = false;

        private bool _bIgnoreEnEno = false;

        protected ISequenceStatement _pendingStatement;

        /// <summary>
		/// Initializes a new instance of the ImplementationSnippetProvider class.
		/// </summary>
		/// <param name="builder5">Storage for the created objects.</param>
		/// <param name="ownerObject">Object the snippets etc. will bedependent on.</param>
		/// <param name="snippetParams"></param>
		internal NWLStructuredImplementationSnippetProvider(ILanguageModelBuilder5 builder5, IObject ownerObject, SnippetParams snippetParams)
			: base(builder5, ownerObject, snippetParams)
		{
		}

		/// <summary>
		/// Creates a custom position out of original element position.
		/// </summary>
		/// <param name="item">Item associated with provider.</param>
		/// <param name="lElementPosition">Original element position.</param>
		/// <returns>New combined element position.</returns>
		protected IExprementPosition SetPosition(INWLItem item, long lElementPosition)
		{
			return
				(item != null)
				? Builder.CreateExprementPosition(NWLElementPosition.Combine(item.Id, lElementPosition))
				: Builder.CreateExprementPosition(-1L);
		}

		/// <summary>
		/// Performs the walk of a network.
		/// </summary>
		/// <param name="inw"></param>
		protected override void Process(INetwork inw)
		{
            SetPosition(inw, NWLElementPosition.AllOnelineDefault);
            if (inw.Label != null && inw.Label != "")
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 110))
                {
                    // make sure, there is a ":" char in snippet
                    string stmnt = inw.Label.Trim();
                    IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(stmnt, false, false, false, false);
                    IToken tk;
                    if (sc.GetNext(out tk) == TokenType.Identifier && sc.GetNext(out tk) == TokenType.EndOfFile)
                        stmnt += ":";

                    long pos = NWLElementPosition.Combine(((INWLItem)inw).Id, (long)NWLElementPosition.Quantity.NetworkLabel);
                    stmnt = "{p " + pos.ToString() + "}" + stmnt;
                    ISequenceStatement2 labels = (ISequenceStatement2)Builder.ParseSTSnippet(stmnt);
                    
                    AddStatement(labels);
                }
                else
                {
                    // remove trailing ':'
                    string label = inw.Label.EndsWith(":") ? inw.Label.Substring(0, inw.Label.Length - 1) : inw.Label;

                    SetPosition(inw, NWLElementPosition.AllOnelineDefault + (long)NWLElementPosition.Quantity.NetworkLabel);
                    ILabelStatement lbl = Builder.CreateLabelStatement(label);
                    AddStatement(lbl);
                }
            }

            INetworkWithIL nil = inw as INetworkWithIL;
            if (nil != null
                && nil.ILActive)
            {
                IAdapterILCode aIlCode = new AdapterILCode();
                string snippetIL = aIlCode.GetImplementationSnippetFromIL(nil, true, true);

                ISequenceStatement snippetISS = Builder.ParseSTSnippet(snippetIL);
                AddStatement(snippetISS);
            }
		}

		/// <summary>
		/// Finalize processing network.
		/// </summary>
		/// <param name="inw"></param>
		protected override void PostProcess(INetwork inw)
		{
            if (PostProcessNetwork.Statements.Length > 0)
                Result.AddStatement(PostProcessNetwork);
        }

		/// <summary>
		/// Performs the walk of an operand.
		/// </summary>
		/// <param name="iop"></param>
        /// <param name="bIsTopLevel"></param>
		protected override void Process(IOperand iop, bool bIsTopLevel)
        {
            string varNameOrExpr = iop.OperandExpr.Trim();

            SetPosition(iop, NWLElementPosition.AllOnelineDefault);

            if (!string.IsNullOrEmpty(varNameOrExpr))
            {
                IExpression nameOrExpr = null;

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    nameOrExpr = Builder.CreateExpression(varNameOrExpr);
                }
                else
                {
                    nameOrExpr = Builder.CreateExpression(varNameOrExpr, varNameOrExpr);
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && !string.IsNullOrEmpty(varNameOrExpr) && ((IFlags2)iop.Flags).Negation2)
                {
                    nameOrExpr = Builder.CreateNegatedExpression(nameOrExpr);
                }


                _exprLast = nameOrExpr;
                if (bIsTopLevel)
                {
                    AddStatement(Builder.CreateExpressionStatement(nameOrExpr));
                }
            }
            else
            {
                _exprLast = null;
            }
		}

		/// <summary>
		/// Finalizes the walk of an operand.
		/// </summary>
		/// <param name="ibto"></param>
        protected override void PostProcess(IBoxTreeOperand ibto)
        {
            if (CurrentBoxTreeParallel != null
                && MayBeConnectedToParallelBranch
                && !IsPureWiredBranch
                && _exprLast != null)
            {
                string varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, CurrentBoxTreeParallel.Id, true);
                IExpression exprVar = Builder.CreateVariableExpression(varname);
                List<IExpression> exprAnd = new List<IExpression>();
                exprAnd.Add(exprVar);
                exprAnd.Add(_exprLast);
                _exprLast = Builder.CreateOperatorExpression(Operator.And, exprAnd);
            }
        }

		/// <summary>
		/// Walks an operand within the legacy branch
		/// </summary>
		/// <param name="iop"></param>
		/// <param name="bSplitPoint"></param>
		protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            if (!bSplitPoint)
            {
                string varname = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, iop.OperandExpr.Trim());
                this._exprLast = Builder.CreateVariableExpression(varname);
            }
		}

		/// <summary>
		/// Walks a box.
		/// </summary>
		/// <param name="ibtb"></param>
		/// <param name="expressions"></param>
		/// <param name="ibtaTopLevel"></param>
		/// <param name="bIsTopLevel"></param>
		protected override void Process(IBoxTreeBox ibtb, IList<IExpression> expressions, IBoxTreeAssign ibtaTopLevel, bool bIsTopLevel)
        {
            IBoxTree[] @params = ibtb.InputItemList;

            IOperand[] params_out = ibtb.Outputs.List;

            bool bIsOperation = Common.OperatorLikeCall(ibtb);
            bool bIsVirtualSubstitute = (ibtb.CallType == Operator.None);


            bool bEnabled = Common.GetEnByPropertyOrParam(ibtb);
            bool bEnO = Common.GetEnoByPropertyOrParam(ibtb);

            bool bHasEnEno = bEnabled && bEnO;
            bool bProvidesSTSnippet = (ibtb as IBoxTreeBox8).ProvidesSTSnippet;

            int nNrParams = bEnabled ? 1 : 0;

            int? mainOutputIndex = Common.GetBoxMainOutputIndex(ibtb);

            string boxName = ibtb.BoxType.ToUpperInvariant().Trim();
            string[] inParamNames = ibtb.InputParams.Names;
            string[] outParamNames = ibtb.OutputParams.Names;

            IExpression exprEnAssignee = null;
            bool bSetEnVar = false;
            bool bSetEnVarLater = false;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)
                && bEnabled && !bEnO)
            {
                if (ibtaTopLevel != null)
                {
                    bSetEnVar = true;
                }
                else if (bIsTopLevel)
                {
                    bSetEnVarLater = true;
                }
                if (Common.IsComparisonOperator(ibtb))
                {
                    bSetEnVar = bSetEnVarLater = false;
                }
            }


            IExpression exprEn = null;
            IExpression exprEnVar = null;


            #region EN

            if (bEnabled)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    IFlags2 fInputEn = (ibtb as IBoxTreeBox6).InputFlags[0];

                    if (expressions[0] == null)
                    {
                        SetPosition(@params[0], 0);

                        expressions[0] = Builder.CreateVariableExpression(string.Empty);
                    }

                    if (fInputEn.Negation2)
                    {
                        exprEn = Builder.CreateNegatedExpression(expressions[0]);
                    }
                    else if (fInputEn.Rtrig || fInputEn.Ftrig)
                    {
                        Trigger(ibtb as IBoxTreeBox6, 0, expressions[0]);
                        exprEn = _exprLast;
                    }
                    else
                    {
                        exprEn = expressions[0];
                    }

                    if ((@params[0] is IBoxTreeBox) && (@params[0].Flags.Ftrig || @params[0].Flags.Rtrig) && FlagWarnings)
                    {
                        SetPosition(@params[0], 105553116266496L);
                        string warning = Strings.NWLWarnEdgeDetectionInvalid;
                        IStatement warnstmt = Builder.CreateWarningStatement(warning);
                        PostProcessNetwork.AddStatement(warnstmt);

                        if (!Adapter.IsFlagsFixed(@params[0].Flags))
                        {
                            Adapter.ReportFormatCheckWarning(
                                NWLElementPosition.Combine(@params[0].Id, 105553116266496L),
                                warning,
                                ibtb.Id,
                                @params[0].Id,
                                0,
                                GuessAction.TransferRight);
                        }
                    }
                }
                else
                {
                    if (((@params[0].Flags) as IFlags2).Negation2)
                        exprEn = Builder.CreateNegatedExpression(expressions[0]);
                    else
                        exprEn = expressions[0];
                }

                if (bHasEnEno)
                {
                    string varname = ImplVarList.GetImpliciteEnEnoVariableName(ObjectName, ibtb.Id);

                    SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                    exprEnVar = Builder.CreateVariableExpression(varname);

                    ((ILanguageModelBuilder5)Builder).CreateExprementPosition(NWLElementPosition.Combine(((INWLItem)ibtb).Id, 211106232532992L));
                    IStatement enstmt = Builder.CreateAssignmentStatement(exprEnVar, exprEn, new Flags(), false);
                    AddStatement(enstmt);
                }
                else if (bSetEnVar || bSetEnVarLater)
                {
                    string varname = ImplVarList.GetImpliciteEnVariableName(ObjectName, ibtb.Id);

                    SetPosition(ibtb, 211106232532992L);
                    exprEnAssignee = Builder.CreateVariableExpression(varname);
                    IStatement enstmt = Builder.CreateAssignmentStatement(exprEnAssignee, exprEn, new Flags(), false);
                    AddStatement(enstmt);
                }
            }

            #endregion   // EN


            #region Input pins

            List<IExpression> exprInputs = new List<IExpression>(@params.Length - nNrParams);
            for (int i = nNrParams; i < @params.Length; ++i)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    SetPosition(@params[i], 0);
                    IFlags2 f = (ibtb as IBoxTreeBox6).InputFlags[i];

                    if (f.Negation2)
                    {
                        exprInputs.Add(Builder.CreateNegatedExpression(expressions[i]));
                    }
                    else if (f.Rtrig || f.Ftrig)
                    {
                        Trigger(ibtb as IBoxTreeBox6, i, expressions[i]);
                        exprInputs.Add(_exprLast);
                    }
                    else
                    {
                        exprInputs.Add(expressions[i]);
                    }
                    if ((@params[i] is IBoxTreeBox) && (@params[i].Flags.Ftrig || @params[i].Flags.Rtrig) && FlagWarnings)
                    {
                        SetPosition(@params[i], 105553116266496L);

                        string warning = Strings.NWLWarnEdgeDetectionInvalid;
                        IStatement warnstmt = Builder.CreateWarningStatement(warning);
                        PostProcessNetwork.AddStatement(warnstmt);

                        if (!Adapter.IsFlagsFixed(@params[i].Flags))
                        {
                            Adapter.ReportFormatCheckWarning(
                                NWLElementPosition.Combine(@params[i].Id, 105553116266496L),
                                warning,
                                ibtb.Id,
                                @params[i].Id,
                                i,
                                GuessAction.TransferRight);
                        }
                    }
                }
                else
                {
                    if (((@params[i].Flags) as IFlags2).Negation2)
                        exprInputs.Add(Builder.CreateNegatedExpression(expressions[i]));
                    else
                        exprInputs.Add(expressions[i]);
                }

            }
            #endregion

            CheckEnEno( ibtb);

            #region Bit wise assignment
            OperatorInfo opInfo = Common.GetOperator(ibtb);
            if (bIsOperation && (opInfo != null || bIsVirtualSubstitute))
            {
                string strBoxName = boxName;
                if (opInfo != null)
                    strBoxName = opInfo.Name;

                Operator binop = Common.GetOperator(strBoxName);
                bool bIsEnOnlyForComparison = Common.IsComparisonOperator(ibtb);
                bool bHasWarning = false;
                string warning = string.Empty;
                if (!bEnabled && bEnO)
                {
                    warning = Strings.HintENMissing;
                    bHasWarning = true;
                }
                if (opInfo != null)
                {
                    if (((@params.Length - nNrParams) > opInfo.MaxInputPinCount) ||
                        ((@params.Length - nNrParams) < opInfo.MinInputPinCount))
                    {
                        warning = Strings.HintImproperInputsCount;
                        bHasWarning = true;
                    }
                }
                if (bHasWarning)
                {
                    SetPosition(ibtb, 105553116266496L);
                    IStatement warnStmt = Builder.CreateErrorStatement(Strings.NWLWarnBrokenElementDetected, warning);

                    AddStatement(warnStmt);

                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0) && Common.IsShortCircuitingOperator(ibtb))
                {
                    SetPosition(ibtb, 105553116266496L);
                    IStatement msgStmt = Builder.CreateErrorStatement(Strings.NWLShortCircuitingOperatorNotSupported);
                    AddStatement(msgStmt);
                }


                for (int tIndex = 0; tIndex < exprInputs.Count; tIndex++)
                {
                    if (exprInputs[tIndex] == null)
                    {
                        string expr = "???";
                        exprInputs[tIndex] = Builder.CreateVariableExpression(expr);
                    }
                }
                IStatement asgnmntStmt = null;
                IExpression exprCall = null;
                SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                if (binop == Operator.LanguageFunction)
                {
                    IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(strBoxName, false, false, false, false);

                    IToken tk;
                    Operator fromToOp = Operator.None;
                    Operator toFromOp = Operator.None;
                    sc.GetNext(out tk);
                    sc.GetConversion(tk, out fromToOp, out toFromOp);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 10))
                    {
                        string fromToOperatorName = sc.GetOperatorText(fromToOp);
                        string toFromOperatorName = sc.GetOperatorText(toFromOp);

                        exprCall = Builder.CreateConversionExpression(fromToOperatorName, toFromOperatorName, exprInputs[0]);
                    }
                    else
                    {
                        exprCall = Builder.CreateConversionExpression(fromToOp.ToString(), toFromOp.ToString(), exprInputs[0]);
                    }
                }
                else if (binop != Operator.AssignmentExpression && binop != Operator.SuperCall)
                {
                    if (binop == Operator.None)
                    {
                        SetPosition(ibtb, 105553116266496L);
                        warning = strBoxName.Replace('?', '_');
                        IStatement errStmt = Builder.CreateErrorStatement(string.Format(Strings.NWLErrUnknownBoxType, warning));
                        AddStatement(errStmt);
                        exprCall = EldeDexNWLLanguageModelBuilder.CreateNonFormalCallExpression(Builder,
                                                                         null,
                                                                         false, 
                                                                         warning, 
                                                                         exprInputs, 
                                                                         null);
                    }
                    else
                    {
                        exprCall = Builder.CreateOperatorExpression(binop, exprInputs);
                    }
                }
                if (exprEn != null && !bEnO)
                {
                    if (bIsEnOnlyForComparison)
                    {
                        List<IExpression> exprs = new List<IExpression>(2);
                        exprs.Add(exprEn);
                        exprs.Add(exprCall);
                        exprCall = Builder.CreateOperatorExpression(Operator.And, exprs);
                    }
                    else if (!bSetEnVar && !bSetEnVarLater)
                    {
                        SetPosition(ibtb, 105553116266496L);
                        IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrEnOnlyForComparison);
                        AddStatement(errStmt);
                    }
                }

                IExpression exprResultVar = null;
                IOperand opOutput = null;
                if (ibtb.Outputs.List.Length > (bEnO ? 1 : 0))
                {
                    opOutput = ibtb.Outputs.List[bEnO ? 1 : 0];
                }

                if (opOutput != null)
                {
                    IExpression exprOutput;
                    IFlags2 opOutputFlags;
                    if (IsWrongIdentifier(opOutput.OperandExpr))
                    {
                        boxName = ImplVarList.GetImplicitVariableName(ObjectName, opOutput.Id, 0);
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                        {
                            NWLLanguageModelBuilder nwlBuilder = null;
                            INWLItem backupItem = null;
                            if (Builder is NWLLanguageModelBuilder)
                            {
                                nwlBuilder = Builder as NWLLanguageModelBuilder;
                                backupItem = nwlBuilder.CurrentItem;
                                nwlBuilder.CurrentItem = opOutput;
                            }
                            IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                            AddStatement(errStmt);
                            if (nwlBuilder != null)
                            {
                                nwlBuilder.CurrentItem = backupItem;
                            }
                        }
                    }
                    else
                    {
                        boxName = opOutput.OperandExpr;
                    }
                    SetPosition(opOutput, NWLElementPosition.AllOnelineDefault);
                    exprOutput = Builder.CreateExpression(boxName);

                    opOutputFlags = opOutput.Flags as IFlags2;
                    if (opOutputFlags.Negation2)
                    {
                        exprCall = Builder.CreateNegatedExpression(exprCall);
                    }

                    if (binop == Operator.AssignmentExpression)
                    {
                        if (opOutputFlags.Negation2)
                        {
                            exprInputs[0] = Builder.CreateNegatedExpression(exprInputs[0]);
                        }
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 30) ||
                           (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 70) && 
                           !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)))
                        {
                            if (!IsWrongIdentifier((exprInputs[0] as IExprement).ToString()))
                            {
                                asgnmntStmt = Builder.CreateAssignmentStatement(exprOutput, exprInputs[0], opOutputFlags, false);
                            }
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10))
                        {
                            if (!IsWrongIdentifier((exprInputs[0] as IExprement).ToString())
                                && !(exprInputs[0] as IExprement).ToString().Contains("?"))
                            {
                                asgnmntStmt = Builder.CreateAssignmentStatement(exprOutput, exprInputs[0], opOutputFlags, false);
                            }
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 60) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        {
                            asgnmntStmt = Builder.CreateAssignmentStatement(exprOutput, exprInputs[0], opOutputFlags, false);
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        {
                            if (!IsWrongIdentifier((exprInputs[0] as IExprement).ToString())
                                && !(exprInputs[0] as IExprement).ToString().Contains("?"))
                            {
                                asgnmntStmt = Builder.CreateAssignmentStatement(exprOutput, exprInputs[0], new Flags(), false);
                            }
                        }
                        else
                        {
                            asgnmntStmt = Builder.CreateAssignmentStatement(exprOutput, exprInputs[0], new Flags(), false);
                        }
                    }
                    else
                    {
                        asgnmntStmt = Builder.CreateAssignmentStatement(exprOutput, exprCall, opOutputFlags, false);

                    }
                }
                else
                {
                    SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                    if (binop == Operator.SuperCall)
                    {
                        ICallExpression exprSuperCall = Builder.CreateCallExpression(null, false, "SUPER^", (List<IAssignmentExpression>)null, (List<IAssignmentExpression>)null);
                        asgnmntStmt = Builder.CreateCallStatement(exprSuperCall);
                    }
                    else
                    {
                        boxName = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, 0);
                        IExpression exprVar = Builder.CreateVariableExpression(boxName);
                        if (binop == Operator.AssignmentExpression)
                        {
                            exprCall = exprInputs[0];
                        }
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (ibtb.Flags as IFlags2).Negation2)
                        {
                            exprCall = Builder.CreateNegatedExpression(exprCall);
                        }
                        asgnmntStmt = Builder.CreateAssignmentStatement(exprVar, exprCall, new Flags(), false);
                        if (bSetEnVar)
                        {
                            exprResultVar = exprVar;
                        }
                    }
                }
                if (asgnmntStmt != null)
                {

                    if (bHasEnEno && !_bIgnoreEnEno)
                    {
                        if (exprEnVar != null)
                        {
                            IStatement boxStmt = Builder.CreateIfStatement(exprEnVar, asgnmntStmt);
                            AddStatement(boxStmt);
                        }
                    }
                    else if (bSetEnVar || bSetEnVarLater)
                    {
                        if (exprEnAssignee != null)
                        {
                            _seqEn = Builder.CreateSequenceStatement();
                            _seqEn.AddStatement(asgnmntStmt);
                            IStatement boxStmt = Builder.CreateIfStatement(exprEnAssignee, _seqEn);
                            AddStatement(boxStmt);
                        }

                        if (!bSetEnVar)
                        {
                            _seqEn = null;
                        }
                    }
                    else if (bIsTopLevel)
                    {
                        AddStatement(asgnmntStmt);
                    }
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (ibtb.Flags as IFlags2).Negation2 && exprEnVar != null)
                {
                    exprEnVar = Builder.CreateNegatedExpression(exprEnVar);
                }
                if (!bIsTopLevel)
                {
                    if (exprEnVar != null)
                    {
                        _exprLast = exprEnVar;
                    }
                    else if (bSetEnVarLater)
                    {
                        _exprLast = null;
                    }
                    else if (bSetEnVar)
                    {
                        _exprLast = exprResultVar;
                    }
                    else
                    {
                        _exprLast = exprCall;
                    }
                }

            #endregion
            }
            else
            {
                #region Function, method or FB box

                string strRealInstantName;
                string strBlackBoxName;
                bool bIsLocalMethod = false;
                bool bIsFBInstance = !string.IsNullOrEmpty(ibtb.Instance.OperandExpr);
                bool bIsFunctionOrMethod = FuncOrMethod(ibtb);

                bool needCallStatement = bIsTopLevel;
                if (ibtb.CallType == Operator.BlockInputCallExpression ||
                    ibtb.CallType == Operator.CallMethodWithoutBlock)
                {
                    int pos = boxName.LastIndexOf('.');
                    if (pos > 0)
                    {
                        boxName = boxName.Substring(0, pos);
                    }
                    else
                    if (Common.IsLocalMethodCall(ibtb))
                    {
                        bIsLocalMethod = true;
                    }
                }

                if (bIsFBInstance)
                {
                    strRealInstantName = ibtb.Instance.OperandExpr;
                    strBlackBoxName = ibtb.Instance.OperandExpr;

                    if (ibtb.CallType == Operator.CallMethodWithoutBlock
                        || ibtb.CallType == Operator.BlockInputCallExpression)
                    {

                        IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(ibtb.BoxType, false, false, false, false);

                        IToken tk;
                        string method = null;
                        while (sc.GetNext(out tk) != TokenType.EndOfFile)
                            if (tk.Type == TokenType.Identifier)
                                method = sc.GetIdentifier(tk);

                        if (strRealInstantName == string.Empty)
                            strRealInstantName = method;
                        else if (method != null)
                            strRealInstantName += "." + method;
                    }

                    if (bIsFunctionOrMethod
                        && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60)
                            && ibtb.CallType == Operator.BlockInputCallExpression)
                        {
                            needCallStatement = true;
                        }
                    }
                    else
                    {
                        needCallStatement = true;
                    }
                }
                else
                {
                    strRealInstantName = ibtb.BoxType;
                    strBlackBoxName = ibtb.BoxType;

                    if (ibtb.CallType == Operator.CallVirtualSubstitute)
                        needCallStatement = true;

                    if (ibtb.CallType == Operator.CallMethodWithoutBlock
                        && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 41))
                    {
                        needCallStatement = true;
                    }
                }

                if (exprEn != null
                    && !bEnO
                    && !bSetEnVar
                    && !bSetEnVarLater)
                {
                    SetPosition(ibtb, 105553116266496L);
                    IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrEnOnlyForComparison);
                    AddStatement(errStmt);
                }

                #region set output assignment

                int? mainRetIndex = MainReturnPinIndex(ibtb);

                IExpression exprOut = null;

                if (mainOutputIndex != null)
                {
                    if (outParamNames.Length > mainOutputIndex)
                    {
                        if (bIsFBInstance)
                        {
                            SetPosition(ibtb.Instance, NWLElementPosition.AllOnelineDefault);
                        }
                        else
                        {
                            SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                        }

                        if (exprEnVar != null)
                        {
                            exprOut = exprEnVar;
                        }
                        else
                        {
                            exprOut = Builder.CreateCompoAccessExpression(strBlackBoxName, outParamNames[mainOutputIndex.Value]);
                        }

                    }
                }

                if (_bStopOnInstance && ibtb.Instance.OperandExpr != null && !bHasEnEno && ibtb.CallType == Operator.CallMethod && exprOut != null)
                {
                    _exprLast = exprOut;
                    return;
                }
                #endregion set output assignment


                List<IAssignmentExpression> inputs = new List<IAssignmentExpression>();
                List<IAssignmentExpression> outputs = new List<IAssignmentExpression>();

                //  create input list
                SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);


                if (bEnabled)
                    exprInputs.Insert(0, exprEn);

                for (int i = nNrParams; i < @params.Length; i++)
                {
                    if (exprInputs[i] != null && i < inParamNames.Length)
                    {
                        IExpression exprNewVal = exprInputs[i];
                        IExpression exprAssignmentTarget = Builder.CreateVariableExpression(inParamNames[i]);

                        IAssignmentExpression assgnmntExpr = Builder.CreateAssignmentExpression(exprAssignmentTarget, exprNewVal, false);
                        inputs.Add(assgnmntExpr);
                    }
                }
                //  create output mapping list
                for (int i = bEnO ? 1 : 0; i < params_out.Length; i++)
                {
                    string boxname = string.Empty;
                    bool hasVirtualAssignee = false;
                    IFlags2 f = new Flags();
                    if (bIsFBInstance && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 30))
                        hasVirtualAssignee = true;

                    if (params_out[i] != null)
                    {
                        SetPosition(params_out[i], 246290604621824L);


                        boxname = params_out[i].OperandExpr?.Trim();
                        f = params_out[i].Flags as IFlags2;
                        if (IsLegacyBranch(params_out[i]) &&
                             APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                        {
                            boxname = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, boxname);
                        }

                        if (f.Negation2 || f.Set2 || f.Reset)
                        {
                            hasVirtualAssignee = true;
                        }

                    }

                    if (bIsFunctionOrMethod)
                    {

                        if (!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60)
                            && ibtb.CallType == Operator.BlockInputCallExpression) &&
                            (mainRetIndex.HasValue && mainRetIndex.Value == i))
                            continue;
                        if (mainOutputIndex != null)
                            if (mainOutputIndex == i)               //  output assignment 
                            {
                                boxname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, (int)mainOutputIndex);
                                exprOut = Builder.CreateVariableExpression(boxname);
                            }
                    }

                    bool bIsSomething = !string.IsNullOrEmpty(boxname);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                    {
                        bIsSomething = true;
                    }

                    if (bIsSomething
                        && i < outParamNames.Length)
                    {
                        IExpression exprput = Builder.CreateExpression(boxname, boxname);
                        IExpression exprVar;

                        if (hasVirtualAssignee)
                        {
                            if (bIsFunctionOrMethod)
                            {
                                string output = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, i);
                                exprVar = Builder.CreateVariableExpression(output);

                                IExpression exprIn = Builder.CreateVariableExpression(outParamNames[i]);
                                IAssignmentExpression asgnPut = Builder.CreateAssignmentExpression(exprIn, exprVar, false);
                                outputs.Add(asgnPut);

                                exprput = Builder.CreateExpression(boxname);
                                if (exprput == null)
                                {
                                    exprput = Builder.CreateVariableExpression(boxname);
                                }
                            }
                            else
                            {
                                exprVar = Builder.CreateCompoAccessExpression(strBlackBoxName, outParamNames[i]);
                            }
                            if (f.Negation2)
                            {
                                exprVar = Builder.CreateNegatedExpression(exprVar);
                            }
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                            {
                                if (!string.IsNullOrEmpty(boxname))
                                {
                                    IStatement assignmentStmt = Builder.CreateAssignmentStatement(exprput, exprVar, f, false);
                                    if (_pendingStatement == null)
                                    {
                                        _pendingStatement = Builder.CreateSequenceStatement();
                                    }
                                    _pendingStatement.AddStatement(assignmentStmt);
                                }
                            }
                            else
                            {
                                IStatement assignmentStmt = Builder.CreateAssignmentStatement(exprput, exprVar, f, false);
                                if (_pendingStatement == null)
                                {
                                    _pendingStatement = Builder.CreateSequenceStatement();
                                }
                                _pendingStatement.AddStatement(assignmentStmt);
                            }
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        {
                            if (!string.IsNullOrEmpty(boxname))
                            {
                                exprVar = Builder.CreateVariableExpression(outParamNames[i]);

                                IAssignmentExpression asgnPut = Builder.CreateAssignmentExpression(exprVar, exprput, false);
                                outputs.Add(asgnPut);
                            }
                        }
                        else
                        {
                            exprVar = Builder.CreateVariableExpression(outParamNames[i]);

                            IAssignmentExpression asgnPut = Builder.CreateAssignmentExpression(exprVar, exprput, false);
                            outputs.Add(asgnPut);
                        }
                    }
                }

                //  create call and call statement
                if (bIsFBInstance)
                {
                    SetPosition(ibtb.Instance, NWLElementPosition.AllOnelineDefault);
                }
                else
                {
                    SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                }

                ICallExpression2 exprCall = null;
                IStatement stmntCall = null;

                if (bIsVirtualSubstitute
                    && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                    && bProvidesSTSnippet
                    && (ibtb as IBoxTreeBox7).STSnippet != null)
                {
                    string strSTSnippet = ((ILanguageModelSnippetProvider)((IBoxTreeBox7)ibtb).STSnippet.Snippet).GetImplementationSnippet();

                    stmntCall = Builder.ParseSTSnippet(strSTSnippet);
                    needCallStatement = true;
                    exprOut = exprEnVar;
                }
                else
                if (bIsVirtualSubstitute & bProvidesSTSnippet && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                {
                    //  create empty statement
                    stmntCall = Builder.CreateSequenceStatement();
                    exprOut = exprEnVar;
                }
                else
                {
                    if ((ibtb as IBoxTreeBox8).ContainsExtensibleInputs && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0)
                        && EldeDexNWLLanguageModelBuilder.IsNWLLanguageModelBuilder3(Builder))
                    {
                        exprCall = EldeDexNWLLanguageModelBuilder.CreateNonFormalCallExpression(Builder, null, false, strRealInstantName, exprInputs, outputs);
                    }
                    else
                    {
                        exprCall = Builder.CreateCallExpression(null, false, strRealInstantName, inputs, outputs);
                    }

                    stmntCall = Builder.CreateCallStatement(exprCall);

                }

                if (bIsFunctionOrMethod)
                {
                    if (mainRetIndex != null)
                    {
                        if (mainOutputIndex != null)
                        {
                            if (mainOutputIndex == mainRetIndex)
                            {
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60)
                                    && ibtb.CallType == Operator.BlockInputCallExpression)
                                {
                                    needCallStatement = true;
                                    string varname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, (int)mainOutputIndex);
                                    exprOut = Builder.CreateVariableExpression(varname);
                                }
                                else
                                {
                                    exprOut = exprCall;
                                }
                            }
                            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60)
                                && ibtb.CallType == Operator.BlockInputCallExpression)
                            {
                                needCallStatement = ShouldPushLocalMethodStatementcall(needCallStatement, bIsLocalMethod, false);
                            }
                            else
                            {
#if DEBUG
                                Debug.Assert(mainRetIndex.Value < params_out.Length);
#endif


                                IOperand retOutput = params_out[mainRetIndex.Value];
#if DEBUG
                                Debug.Assert(retOutput != null);
#endif
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 40)
                                    && string.IsNullOrEmpty(retOutput.OperandExpr))
                                {
                                    needCallStatement = true;
                                }
                                else
                                {
                                    SetPosition(retOutput, NWLElementPosition.AllOnelineDefault);
                                    IExpression exprRetVal = Builder.CreateExpression(retOutput.OperandExpr);
                                    IExpression exprRetNeg = exprCall;
                                    if ((retOutput.Flags as IFlags2).Negation2)
                                    {
                                        exprRetNeg = Builder.CreateNegatedExpression(exprRetNeg);
                                    }

                                    if (exprRetVal == null)
                                    {
                                        string boxVar = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, (int)mainOutputIndex);

                                        exprRetVal = Builder.CreateVariableExpression(boxVar);

                                        IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                                        AddStatement(errStmt);
                                    }

                                    stmntCall = Builder.CreateAssignmentStatement(exprRetVal, exprRetNeg, retOutput.Flags as IFlags2, false);

                                    needCallStatement = true;
                                
                                    if (exprEnVar == null)
                                    {
                                        string varname = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, (int)mainOutputIndex);

                                        exprOut = Builder.CreateVariableExpression(varname);
                                    }
                                }
                            }
                        }
                        else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                        {
                            exprOut = exprCall;
                        }
                    }
                    else if (InternalOutputMissing(ibtb) && !bIsTopLevel)
                    {
                        needCallStatement = false;
                        exprOut = exprCall;
                    }
                    else if (mainOutputIndex.HasValue)
                    {
                        needCallStatement = true;

                        string varName;
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0) && bHasEnEno)
                        {
                            varName = ImplVarList.GetImpliciteEnEnoVariableName(ObjectName, ibtb.Id);
                        }
                        else
                        {
                            varName = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, (int)mainOutputIndex);
                        }
                        exprOut = Builder.CreateVariableExpression(varName);
                    }
                    else if (!mainOutputIndex.HasValue && !mainRetIndex.HasValue && ibtb.Outputs.List.Length == 0
                        && bHasEnEno && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                    {
                        exprOut = exprEnVar;
                        needCallStatement = true;
                    }
                    else if (ibtb.Outputs.List.Length == 0
                        && !bIsTopLevel)
                    {
                        exprOut = exprCall;
                    }
                    if (exprEnAssignee != null)
                    {
                        needCallStatement = true;
                        int index;
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 50))
                        {
                            index = (!mainOutputIndex.HasValue)
                              ? 0
                              : (int)mainOutputIndex;
                        }
                        else
                        {
                            index = (int)mainOutputIndex;
                        }
                        string varName = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, index);
                        IExpression exprOutVar = Builder.CreateVariableExpression(varName);

                        stmntCall = Builder.CreateAssignmentStatement(exprOutVar, exprOut, new Flags(), false);
                        exprOut = exprOutVar;
                    }
                }

                if ((bIsFBInstance && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 30)) ||
                    (exprEnVar != null && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0)))
                {
                    if (_pendingStatement != null)
                    {
                        if (stmntCall is ISequenceStatement)
                        {
                            (stmntCall as ISequenceStatement).AddStatement(_pendingStatement);
                            
                        }
                        else
                        {
                            ISequenceStatement seq = Builder.CreateSequenceStatement();
                            seq.AddStatement(stmntCall);
                            seq.AddStatement(_pendingStatement);
                            stmntCall = seq;
                        }
                        _pendingStatement = null;
                    }
                }
                if (exprEnVar != null)
                {
                    SetPosition(ibtb, 263882790666240L);
                    IExpression exprEnVari = Builder.CreateExpression(exprEnVar.ToString());
                    stmntCall = Builder.CreateIfStatement(exprEnVari, stmntCall);
                    SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                }
                else if (exprEnAssignee != null)
                {
                    _seqEn = Builder.CreateSequenceStatement();
                    _seqEn.AddStatement(stmntCall);
                    stmntCall = Builder.CreateIfStatement(exprEnAssignee, _seqEn);
                    if (!bSetEnVar)
                    {
                        _seqEn = null;
                    }
                }
                if (needCallStatement)
                {
                    AddStatement(stmntCall);
                }
                bool add_dot_this = true;
                if (ibtb.CallType == Operator.CallMethod)
                {
                    add_dot_this = false;
                }
                else
                if (ibtb.CallType == Operator.BlockInputCallExpression ||
                    ibtb.CallType == Operator.CallMethodWithoutBlock)
                {
                    add_dot_this = true;
                }
                if (!bIsLocalMethod)
                {
                    if (bIsFBInstance)
                    {
                        IStatement instanceStatement = Builder.CreateTypeAssertionStatement(ibtb.Instance.OperandExpr, ibtb.BoxType, add_dot_this);
                        AddStatement(instanceStatement);
                    }
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && (ibtb.Flags as IFlags2).Negation2)
                {
                    exprOut = Builder.CreateNegatedExpression(exprOut);
                    if (bIsTopLevel && exprEnVar != null)
                    {
                        exprEnVar = Builder.CreateNegatedExpression(exprEnVar);
                    }
                }
                _exprLast = exprOut;

                #endregion

            }

            if (bIsTopLevel && exprEnVar != null)
            {
                string varnameOut = ImplVarList.GetImplicitVariableName(ObjectName, ibtb.Id, 0);
                SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);
                IExpression exprTopOut = Builder.CreateVariableExpression(varnameOut);
                bool bOutFlag = false;
                if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60)
                     && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                    || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 40))
                {
                    bOutFlag = true;
                }
                IStatement stmtTopOut = Builder.CreateAssignmentStatement(exprTopOut, exprEnVar, new Flags(), bOutFlag);
                AddStatement(stmtTopOut);
            }
        }

        /// <summary>
        /// Reports inconsistent EN/ENO declarations and an unconnected ENO of a box.
        /// </summary>
        /// <param name="ibtb">The box to check.</param>
        private void CheckEnEno(IBoxTreeBox ibtb)
        {
            IBoxTreeBox5 ibtb5 = ibtb as IBoxTreeBox5;
            if (ibtb5 == null)
                return;

            if (ibtb5.En.HasValue && ibtb5.Eno.HasValue)
            {
                if (Common.GetEnoByPropertyOrParam(ibtb) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 40))
                {
                    IBoxTreeBox7 ibtb7 = ibtb as IBoxTreeBox7;
                    if (ibtb7 != null && ibtb7.MainOutputIndex.HasValue && ibtb7.MainOutputIndex.Value > 0)
                    {
                        SetPosition(ibtb, 35184372088832L);
                        AddStatement(Builder.CreateErrorStatement(Strings.NWLErrEnoNotConnected));
                    }
                }
                return;
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 50) && !Common.GetEnByPropertyOrParam(ibtb))
                return;

            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, GuidObject);
            if (metaObject == null)
                return;

            Guid objectGuid = metaObject.ObjectGuid;
            IPreCompileContext context;
            APEnvironment.LanguageModelMgr.FindSignature(objectGuid, out context);
            if (context == null)
            {
                context = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
            }
            if (context == null)
                return;

            context.CreatePrecompileScope(Guid.Empty);
            IIdentifierInfo[] infos = context.GetIdentifierInfo(objectGuid, ibtb.BoxType);
            if (infos == null || infos.Length == 0)
                return;

            ISignature signature = infos[0].Signature;
            if (signature == null)
                return;

            IVariable[] sigInputs = signature.AllInputs;
            IVariable[] sigOutputs = signature.Outputs;
            if (sigInputs.Length == 0 || sigOutputs.Length == 0)
            {
                if (!NWLImplementationObject.ProjectLoadAlreadyFinished)
                {
                    ObjectToCheckAfterProjectLoad toCheck = new ObjectToCheckAfterProjectLoad(objectGuid, signature.ObjectGuid, signature.OrgName);
                    NWLImplementationObject.ObjectsToCheckAfterLoad.Add(toCheck);
                }
            }

            bool bHasEnInput = sigInputs.Length > 0 && sigInputs[0].OrgName.ToUpperInvariant().Trim() == "EN";
            bool bHasEnoOutput = sigOutputs.Length > 0 && sigOutputs[0].OrgName.ToUpperInvariant().Trim() == "ENO";
            if (!bHasEnInput && !bHasEnoOutput)
                return;

            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0)
                && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 120)
                    || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
                return;

            SetPosition(ibtb, 105553116266496L);
            IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrEnEnoInconsistency);
            AddStatement(errStmt);
        }

        /// <summary>
        /// Checks, if an EN/ENO assignment and/or a RETRUNS assignment should be pushed to the statements or if the call statement
        /// is already one of them
        /// </summary>
        /// <param name="bPushCallStatement">true if a call statement is already pushed</param>
        /// <param name="bLocalMethodCall">true if the call is an local method</param>
        /// <param name="mainReturnIndexEqualsMainOutputIndex">true if the main output is at the same index as the RETURNs value for metjhod anf FB calls. In this case  use the RETUNRs.</param>
        /// <returns>false, if the call statement is already one of EN/ENO assignate an RETURN assignation</returns>
        private bool ShouldPushLocalMethodStatementcall(bool bPushCallStatement, bool bLocalMethodCall, bool mainReturnIndexEqualsMainOutputIndex)
        {
            if (bLocalMethodCall && !mainReturnIndexEqualsMainOutputIndex)
            {
                return true;
            }
            return bPushCallStatement;
        }

        /// <summary>
        /// Retrieves the result of the walk.
        /// </summary>
        internal ISequenceStatement Result { get { return this.Res; } }

        protected override void Trigger(IBoxTree ibt)
        {
            string varName = null;

            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && IsFunction)
                {
                    IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrorTriggerInFunction);
                    AddStatement(errStmt);
                    return;
                }
                varName = ImplVarList.GetImplicitTriggerVariableName(ObjectName, ibt.Id, ibt.Flags.Rtrig);

                SetPosition(ibt, NWLElementPosition.AllOnelineDefault);

                List<IAssignmentExpression> listInOuts = new List<IAssignmentExpression>();
                IExpression exprPrev = this._exprLast;
                IExpression exprClk = Builder.CreateVariableExpression("CLK");
                if (exprPrev == null)
                {
                    exprPrev = Builder.CreateExpression(string.Empty, string.Empty);
                }
                IAssignmentExpression exprInOut = Builder.CreateAssignmentExpression(exprClk, exprPrev, false);
                listInOuts.Add(exprInOut);

                ICallExpression2 exprTrigger = Builder.CreateCallExpression(null, false, varName, listInOuts, null);
                IStatement stmtTrigger = Builder.CreateCallStatement(exprTrigger);
                AddStatement(stmtTrigger);

                _exprLast = Builder.CreateCompoAccessExpression(varName, "Q");
            }
        }
        #region Overrides of AbstractNWLStructuredSnippetProvider

        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
            if (ibtb == null) throw new ArgumentNullException("ibtb");
            string varName = null;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && IsFunction)
            {
                IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrorTriggerInFunction);
                AddStatement(errStmt);
                return;
            }
            if (expression == null)
            {
                expression = Builder.CreateExpression(string.Empty, string.Empty);
            }
            if (nInputPinIndex < ibtb.InputFlags.Length)
            {

                IFlags2 inputFlags = ibtb.InputFlags[nInputPinIndex];
                varName = ImplVarList.GetImplicitTriggerVariableName(ObjectName, ibtb.Id, nInputPinIndex, inputFlags.Rtrig);

                SetPosition(ibtb, NWLElementPosition.AllOnelineDefault);

                List<IAssignmentExpression> listInOuts = new List<IAssignmentExpression>();
                IExpression exprClk = Builder.CreateVariableExpression("CLK");
                IAssignmentExpression exprInOut = Builder.CreateAssignmentExpression(exprClk, expression, false);
                listInOuts.Add(exprInOut);

                ICallExpression2 exprTrigger = Builder.CreateCallExpression(null, false, varName, listInOuts, null);
                IStatement stmtTrigger = Builder.CreateCallStatement(exprTrigger);
                AddStatement(stmtTrigger);

                _exprLast = Builder.CreateCompoAccessExpression(varName, "Q");
            }

        }
        #endregion

        public override IExpression CurrentExpression { get { return _exprLast; } }


        private void AddStatement(IStatement statement)
        {
            if (SwitchStatements != null)
            {
                SwitchStatements.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    SwitchStatements.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
            else
            {
                Result.AddStatement(statement);
                if (_pendingStatement != null)
                {
                    Result.AddStatement(_pendingStatement);
                    _pendingStatement = null;
                }
            }
        }

        #region Overrides of AbstractNWLStructuredSnippetProvider

        protected override void PushBranchInput(IBoxTreeParallel ibtp, IList<int> boxed, IList<int> wired)
        {

            if (boxed.Count > 0)
            {
                string varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                IExpression exprPinAssignee = Builder.CreateVariableExpression(varname);
                BranchInput.Push(exprPinAssignee);
            }
            else
            {
                BranchInput.Push(CurrentExpression);
            }
        }
        protected override void PeekBranchInput()
        {
            _exprLast = BranchInput.Peek();
        }

        protected override void PopBranchInput()
        {
            BranchInput.Pop();
        }

        protected override void Process(IBoxTreeAssign ibta, IExpression expression, bool bIsTopLevel)
        {

            IOperand[] params_out = ibta.Outputs.List;


            bool bOutputAssignmentRequired = (params_out.Length > 1) || !bIsTopLevel;

            IExpression exprNewVal;
            string varnameStart = string.Empty;
            if (expression == null)
            {
                SetPosition(ibta, NWLElementPosition.AllOnelineDefault);
                IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentSource);
                AddStatement(errStmt);
                return;
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                if ((ibta.Flags as IFlags2).Negation2)
                {
                    exprNewVal = Builder.CreateNegatedExpression(expression);
                    if (FlagWarnings && !(((IBoxTree)ibta).Flags as Flags).Fixed)
                    {
                        SetPosition(ibta, NWLElementPosition.AllOnelineDefault);
                        string warning;
                        string error = string.Empty;
                        GuessAction action;

                        if (bIsTopLevel)
                        {
                            warning = Strings.NWLWarnProbableUnintentionalNegation;
                            action = GuessAction.ClearModifier;
                        }
                        else
                        {
                            warning = Strings.NWLWarnProbableWrongNegation;
                            error = Strings.NWLManualCorrection;
                            action = GuessAction.LeaveAsIs;
                        }

                        IStatement warnstmt = Builder.CreateWarningStatement(warning);

                        Adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, NWLElementPosition.AllOnelineDefault),
                                                         warning,
                                                         ibta.Id, -1, -1, action, error);
                        PostProcessNetwork.AddStatement(warnstmt);
                        Adapter.SetCriticalWarning(true);

                    }
                }
                else if ((ibta.Flags.Ftrig || ibta.Flags.Rtrig))
                {
                    exprNewVal = expression;        //  expression is as expected
                    if (FlagWarnings)
                    {
                        SetPosition(ibta, NWLElementPosition.AllOnelineDefault);
                        string warning;
                        string error = string.Empty;
                        GuessAction action;

                        if (bIsTopLevel)
                        {
                            warning = Strings.NWLWarnProbableUnintentionalEdgeDetection;
                            action = GuessAction.ClearModifier;
                        }
                        else
                        {
                            warning = Strings.NWLWarnProbableWrongEdgeDetection;
                            error = Strings.NWLManualCorrection;
                            action = GuessAction.LeaveAsIs;
                        }

                        if ((!bIsTopLevel) ||
                            (bIsTopLevel && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 10)))
                        {
                            IStatement warnstmt = Builder.CreateWarningStatement(warning);

                            PostProcessNetwork.AddStatement(warnstmt);
                        }

                        if (!Adapter.IsFlagsFixed(ibta.Flags))
                        {
                            Adapter.ReportFormatCheckWarning(NWLElementPosition.Combine(ibta.Id, NWLElementPosition.AllOnelineDefault),
                                                             warning,
                                                             ibta.Id, -1, -1, action, error);
                            Adapter.SetCriticalWarning(true);
                        }

                    }
                }
                else
                {
                    exprNewVal = expression;        //  expression is as expected
                }
            }
            else if ((ibta.RValue.Flags as IFlags2).Negation2)
            {
                exprNewVal = Builder.CreateNegatedExpression(expression);
            }
            else
            {
                exprNewVal = expression;
            }

            if (bOutputAssignmentRequired)
            {

                varnameStart = ImplVarList.GetImplicitVariableName(ObjectName, ibta.Id, 0);

                SetPosition(ibta, NWLElementPosition.AllOnelineDefault);
                IExpression exprPinAssignee = Builder.CreateVariableExpression(varnameStart);

                IStatement stmntNewVal = Builder.CreateAssignmentStatement(exprPinAssignee, exprNewVal, ibta.Flags as IFlags2, false);
                if (CurrentBoxTreeParallel != null)
                {
                    this.ImplicitInitialization = stmntNewVal;
                }
                if (_seqEn != null)
                {
                    this._seqEn.AddStatement(stmntNewVal);
                }
                else
                {
                    AddStatement(stmntNewVal);
                }
                exprNewVal = exprPinAssignee;
            }

            for (int i = 0; i < params_out.Length; i++)
            {
                IExpression exprOut;

                IOperand theIOp = params_out[i];
                bool bIsNegation = ((theIOp.Flags as IFlags2).Negation2);

                SetPosition(theIOp, NWLElementPosition.AllOnelineDefault);
                if (bIsNegation)
                {
                    exprOut = Builder.CreateNegatedExpression(exprNewVal);
                }
                else
                {
                    exprOut = exprNewVal;
                }

                string strOperandExpr = theIOp.OperandExpr.Trim();
                SetPosition(theIOp, NWLElementPosition.AllOnelineDefault);

                IStatement boxStmt;
                if (theIOp.Flags.Return)
                {
                    boxStmt = Builder.CreateReturnStatement(exprOut);
                }
                else if (theIOp.Flags.Jump)
                {
                    boxStmt = Builder.CreateJumpStatement(exprOut, strOperandExpr);
                }
                else
                {
                    bool bWrongIdentifier = IsWrongIdentifier(strOperandExpr);
                    if (bWrongIdentifier)
                    {
                        strOperandExpr = ImplVarList.GetImplicitVariableName(ObjectName, theIOp.Id, i);
                    }
                    else if (IsLegacyBranch(theIOp))
                    {
                        strOperandExpr = ImplVarList.GetImplicitLegacyBranchVariableName(ObjectName, strOperandExpr);
                    }

                    IExpression exprPinAssignee = Builder.CreateExpression(strOperandExpr);

                    boxStmt = Builder.CreateAssignmentStatement(exprPinAssignee, exprOut, theIOp.Flags as IFlags2, false);

                    if (bWrongIdentifier)
                    {
                        SetPosition(theIOp, NWLElementPosition.AllOnelineDefault);
                        IStatement errStmt = Builder.CreateErrorStatement(Strings.NWLErrNoAssignmentExpression);
                        AddStatement(errStmt);
                    }
                }

                if (_seqEn != null)
                {
                    this._seqEn.AddStatement(boxStmt);
                }
                else if (this.CurrentBoxTreeParallel != null)
                {
                    IntermediateAssignment = boxStmt;
                }
                else
                {
                    AddStatement(boxStmt);
                }
            }
            _seqEn = null;
            if (!bIsTopLevel)
            {
                _exprLast = exprNewVal;
            }
        }

        protected override void Process(PELTELOR.ElreVia.NWLObject.IBoxTreeDemux ibtdm, PELTELOR.ElreVia.Core.LanguageModel.IExpression expression)
        {
            SetPosition(ibtdm, NWLElementPosition.AllOnelineDefault);

            string varname = ImplVarList.GetImplicitBranchVariableName(ObjectName, ibtdm.VarId);
            IExpression exprPinAssignee = Builder.CreateVariableExpression(varname);
            if (ibtdm.Input == null)
            {
                _exprLast = exprPinAssignee;
                return;
            }

            //  expression is output of previous/source node - can be function or operand
            if (expression != null)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    if ((ibtdm.Flags as IFlags2).Negation2)
                    {
                        expression = Builder.CreateNegatedExpression(expression);
                    }
                }
                else if ((ibtdm.Input.Flags as IFlags2).Negation2)
                {
                    expression = Builder.CreateNegatedExpression(expression);
                }

                IStatement stmntNewVal = Builder.CreateAssignmentStatement(exprPinAssignee, expression, ibtdm.Flags as IFlags2, false);

                AddStatement(stmntNewVal);
            }
        }

        protected override void Process(PELTELOR.ElreVia.NWLObject.IBoxTreeTerminator ibtt, PELTELOR.ElreVia.Core.LanguageModel.IExpression expression, bool bIsTopLevel)
        {
            SetPosition(ibtt, NWLElementPosition.AllOnelineDefault);

            if (bIsTopLevel)
            {
                this._exprLast = null;
            }
            else if (CurrentBoxTreeParallel != null && !IsPureWiredBranch)
            {
                string varname = ImplVarList.GetImplicitParallelBranchVariableName(this.ObjectName, CurrentBoxTreeParallel.Id, true);
                _exprLast = Builder.CreateVariableExpression(varname);
            }
            else
            {
                IExpression sym = Builder.CreateExpression("TRUE");

                this._exprLast = sym;
            }
        }
        #endregion

        protected override void Process(IBoxTreeParallel ibtp,
                                        ISequenceStatement seqInput, IExpression exprInput,
                                        IList<ISequenceStatement> seqTrees, IList<IExpression> exprTrees,
                                        IList<int> boxed, IList<int> wired,
                                        bool bIsTopLevel,
                                        IList<IStatement> seqInitializations,
                                        IList<IStatement> seqAssignments)
        {
            SetPosition(ibtp, NWLElementPosition.AllOnelineDefault);

            // put entire net in sequence statement
            ISequenceStatement seqNwkExpr = Builder.CreateSequenceStatement();

            if (exprInput == null)
            {

                exprInput = Builder.CreateExpression("TRUE");
            }

            seqNwkExpr.AddStatement(seqInput);

            if (boxed.Count == 0)
            {
                List<IExpression> exprOrTree = new List<IExpression>();

                for (int i = 0; i < wired.Count; i++)
                {
                    int j = wired[i];
                    IExpression exprTmp = exprTrees[j];
                    exprOrTree.Add(exprTmp);
                }
                IExpression exprOr = Builder.CreateOperatorExpression(Operator.Or, exprOrTree);

                List<IExpression> exprAndTreeParts = new List<IExpression>();
                exprAndTreeParts.Add(exprInput);
                exprAndTreeParts.Add(exprOr);

                foreach (ISequenceStatement seq in seqTrees)
                {
                    if ((seq != null) && (seq.Statements.Length > 0))
                    {
                        seqNwkExpr.AddStatement(seq);
                    }
                }
                _exprLast = Builder.CreateOperatorExpression(Operator.And, exprAndTreeParts);
                this.SwitchStatements = seqNwkExpr;
                return;
            }


            IExpression exprVarDst = null;

            if (ibtp.Mode == OperationMode.Split)
            {
                string varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                IExpression exprVarSrc = Builder.CreateVariableExpression(varname);

                varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, false);
                exprVarDst = Builder.CreateVariableExpression(varname);

                // Must be within the sequence in case
                // of multiple tree body iterations!!!!!!
                IStatement stmtInput
                    = Builder.CreateAssignmentStatement(exprVarSrc, exprInput, new Flags(), false);
                seqNwkExpr.AddStatement(stmtInput);

                foreach (IStatement istmt in seqInitializations)
                {
                    seqNwkExpr.AddStatement(istmt);
                }

                foreach (ISequenceStatement seqExpr in seqTrees)
                {
                    if ((seqExpr != null) && (seqExpr.Statements.Length > 0))
                    {
                        seqNwkExpr.AddStatement(seqExpr);
                    }
                }
                List<IExpression> exprOrTree = new List<IExpression>();
                for (int n = 0; n < ibtp.Trees.Length; n++)
                {
                    exprOrTree.Add(exprTrees[n]);
                }
                IExpression exprOr = Builder.CreateOperatorExpression(Operator.Or, exprOrTree);
                IStatement stmtOut = Builder.CreateAssignmentStatement(exprVarDst, exprOr, new Flags(), false);
                seqNwkExpr.AddStatement(stmtOut);
            }
            else if (ibtp.Mode == OperationMode.Join)
            {
                string varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, true);
                IExpression exprVarSrc = Builder.CreateVariableExpression(varname);

                varname = ImplVarList.GetImplicitParallelBranchVariableName(ObjectName, ibtp.Id, false);
                exprVarDst = Builder.CreateVariableExpression(varname);

                // Must be within the sequence in case
                // of multiple tree body iterations!!!!!!
                IStatement stmtInput
                    = Builder.CreateAssignmentStatement(exprVarSrc, exprInput, new Flags(), false);

                seqNwkExpr.AddStatement(stmtInput);

                foreach (IStatement istmt in seqInitializations)
                {
                    seqNwkExpr.AddStatement(istmt);
                }

                ISequenceStatement2 seqBoxed = Builder.CreateSequenceStatement() as ISequenceStatement2;

                IStatement dstInit = Builder.CreateAssignmentStatement(exprVarDst, exprVarSrc, new Flags(), false);
                ISequenceStatement seqWired = Builder.CreateSequenceStatement();
                seqWired.AddStatement(dstInit);
                foreach (IStatement istmt in seqAssignments)
                {
                    seqWired.AddStatement(istmt);
                }

                IList<IExpression> exprs = new List<IExpression>();
                IList<ISequenceStatement2> seqs = new List<ISequenceStatement2>();

                for (int i = 0; i < wired.Count; i++)
                {
                    exprs.Add(exprTrees[wired[i]]);
                    seqs.Add(seqWired as ISequenceStatement2);

                    int j = wired[i];
                    ISequenceStatement seq = seqTrees[j];
                    if (seq != null)
                    {
                        seqNwkExpr.AddStatement(seq);
                    }
                }

                if (boxed.Count > 1)
                {
                    List<IExpression> exprOrTree = new List<IExpression>();

                    for (int i = 0; i < boxed.Count; i++)
                    {
                        int j = boxed[i];

                        ((ISequenceStatement)seqBoxed).AddStatement(seqTrees[j]);

                        IExpression exprTree = exprTrees[j];
                        exprOrTree.Add(exprTree);
                    }
                    IExpression exprMux = Builder.CreateOperatorExpression(Operator.Or, exprOrTree);
                    IStatement stmtOrBoxed = Builder.CreateAssignmentStatement(exprVarDst, exprMux, new Flags(), false);
                    ((ISequenceStatement)seqBoxed).AddStatement(stmtOrBoxed);
                }
                else  // boxed.Count == 1
                {
                    int j = boxed[0];

                    ((ISequenceStatement)seqBoxed).AddStatement(seqTrees[j]);

                    IExpression exprTree = exprTrees[j];
                    IStatement stmtOrBoxed = Builder.CreateAssignmentStatement(exprVarDst, exprTree, new Flags(), false);
                    ((ISequenceStatement)seqBoxed).AddStatement(stmtOrBoxed);
                }
                if (wired.Count == 0)
                {
                    seqNwkExpr.AddStatement((IStatement)seqBoxed);
                }
                else
                {
                    IIfStatement ifStatement = (Builder).CreateIfStatement(exprs, seqs, seqBoxed);

                    seqNwkExpr.AddStatement(ifStatement);
                }
            }

            this.SwitchStatements = seqNwkExpr;
            _exprLast = exprVarDst;
        }
    }
}
