using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.STObject;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Collects the hidden helper variables a network needs and turns them into declaration
    /// statements. Instance-level variables go to _implVars; static ones, used only for edge
    /// triggers in methods, property accessors and transitions, go to _implStaticVars.
    /// </summary>
    internal class NWLStructuredDeclarationSnippetProvider : AbstractNWLStructuredSnippetProvider
    {
        #region Private members.
        /// <summary>
        /// Keys are generated names, so a second request for the same object and pin adds nothing
        /// and only the first declaration is kept.
        /// </summary>
        private ImplVarList _implVars;
        private ImplVarList _implStaticVars;
        /// <summary>
        /// Set once any trigger variable gets the "instancevar" attribute, and never reset
        /// afterwards. Callers read it through AttributeInstanceVarDeclared.
        /// </summary>
        private bool _bInstanceVarAttributeDeclared;
        #endregion

        #region Constructor/Destructor.

        /// <summary>
        /// Constructor for SnippetProvider.
        /// </summary>
        /// <param name="builder5">The ILanguageModelBuilder5 to create some LSD.</param>
        /// <param name="owner">Owner of the new snippet</param>
        /// <param name="snippetParams">snippet parameters</param>
        internal NWLStructuredDeclarationSnippetProvider(ILanguageModelBuilder5 builder5,
                                                         IObject owner,
                                                         SnippetParams snippetParams)
            : base(builder5, owner, snippetParams)
        {
            // Create implVars lists for local and global checking.
            _implVars = new ImplVarList(ObjectName);
            // Both lists use the same object name as prefix, so names in the two lists follow the
            // same scheme.
            _implStaticVars = new ImplVarList(ObjectName);
        }

        #endregion

        #region Implementations.

        /// <summary>
        /// A demux that has an input splits the branch, so its value needs a variable to be read
        /// more than once. A demux with a null input gets no variable.
        /// </summary>
        protected override void Process(IBoxTreeDemux ibtdm,
                                        IExpression expression)
        {
            // Implicit variable only for network branches.
            if (ibtdm.Input != null)
            {
                _implVars.AddBranch(ibtdm.VarId);
            }
            // For others object we create no implicit variable.
        }

        /// <summary>
        /// Decides per box which pins need a helper variable. The answer depends on the EN/ENO
        /// state, on whether the box is top level or nested, on the call type and on the compiler
        /// version. Each version check keeps code built for older compilers unchanged, so the
        /// checks must not be merged or reordered.
        /// </summary>
        protected override void Process(IBoxTreeBox ibtb,
                                        IList<IExpression> expressions,
                                        IBoxTreeAssign ibtaTopLevel,
                                        bool bIsTopLevel)
        {
            // all available sockets
            IBoxTree[] sockets = ibtb.InputItemList;
            IOperand[] outputs = ibtb.Outputs.List;

            // check operator boxes or boxes with a call type function or function block
            bool bOperatorLikeCall = Common.OperatorLikeCall(ibtb);
            // True only when CallType holds the enum's default value, which is the value this code
            // treats as a function call.
            bool bFunctionCall = ibtb.CallType == default(Operator);

            // if not optional input "en" exist, we need also optional output "eno"
            bool bEnSetByParameterOrProperty = Common.GetEnByPropertyOrParam(ibtb);
            bool bEnoSetByParameterOrProperty = Common.GetEnoByPropertyOrParam(ibtb);
            // When both EN and ENO come from a parameter or property, one combined EN/ENO variable
            // replaces the separate EN and output variables below.
            bool bEnAndEnoSetByParameterOrProperty = bEnSetByParameterOrProperty && bEnoSetByParameterOrProperty;

            // get position of the main output
            int? nMainReturnOutputIndex = Common.GetBoxMainOutputIndex(ibtb);

            if (bEnAndEnoSetByParameterOrProperty)
            {
                _implVars.AddEnEno(ibtb.Id);

                if (bIsTopLevel)
                {
                    // Starts at 1 because pin 0 is handled on its own. Each unconnected extra
                    // output adds the name for (Id, 0), so several null outputs still give only
                    // one variable.
                    for (int nOutput = 1; nOutput < outputs.Length; nOutput++)
                    {
                        if (outputs[nOutput] == null)
                        {
                            _implVars.Add(ibtb.Id, 0);
                        }
                    }
                }
            }

            // In case of a boxing of a POU call EN/ENO branches, we need implicit variables for the triggers.
            // If EN or ENO is present we don't need triggers for such trigger pins.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                IBoxTreeBox6 box6 = ibtb as IBoxTreeBox6;
                for (int i = 0; i < box6.InputFlags.Length; i++)
                {
                    IFlags2 flags2 = box6.InputFlags[i];
                    if (flags2.Rtrig || flags2.Ftrig)
                    {
                        // Declares one trigger variable per edge-flagged input pin, named by box
                        // Id and pin index, such as __RT12_3.
                        Trigger(ibtb as IBoxTreeBox6, i, null);
                    }
                }
            }

            // Declare an implicit variable for EN if the location is NOT set by a parameter or a property. 
            // In future, there shall be no difference between missing _and_ set to 0; for further details see 
            // the comments in NWLBoxBuilder.BuildEnInput. It would be better to analyze the NWLBuilder for correct/
            // missing constants then. Since this diff. doesn't exist yet, we need an IVI for every EN IP without 
            // input. (If the optional input is missing when building the statement, we can't say, is it EN? 
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
            {
                // An EN variable is added only when EN comes from a parameter or property and ENO
                // does not. Comparison operators are excluded, and so are nested boxes that have
                // no top-level assign.
                if (bEnSetByParameterOrProperty)
                {
                    if (!bEnoSetByParameterOrProperty && !Common.IsComparisonOperator(ibtb) && // no compare (<, >) !
                        (ibtaTopLevel != null || bIsTopLevel))
                    {
                        _implVars.AddEn(ibtb.Id);
                    }
                }
            }

            // operators need one implicit variable for every output pin
            if (bOperatorLikeCall && (Common.GetOperator(ibtb) != null || bFunctionCall))
            {
                if (bIsTopLevel)
                {
                    // if top level and there is no output or only one NULL-Output  we create a implicit variable
                    if (outputs.Length == 0 || (outputs.Length == 1 && outputs[0] == null))
                    {
                        // A jump at top level produces no value, so it never needs an output
                        // variable.
                        if (ibtb.CallType != Operator.Jump) // but not for jump operator
                        {
                            _implVars.Add(ibtb.Id, 0);
                        }
                    }
                }
                if (bEnoSetByParameterOrProperty && ibtb.Outputs.List.Length > 1)
                {
                    bool bResult = false;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                    {
                        if (ibtb.CallType == Operator.Move)
                        {
                            // With EN present, input 0 is the EN pin, so the real source of a MOVE
                            // is socket 1.
                            IBoxTreeOperand inputOp = sockets[bEnSetByParameterOrProperty ? 1 : 0] as IBoxTreeOperand;
                            if (inputOp != null)
                            {
                                if (IsEmptyIdentifier(inputOp.Operand.OperandExpr))
                                {
                                    bResult = true;
                                }
                            }
                        }
                    }
                    // For NWLOperator call with ENO we create an implicit variable for the 2. Return Output (not if it is our variable or '0ref!')
                    IOperand opNWL = ibtb.Outputs.List[1];
                    // Only the second output is checked. A connected output whose name is flagged
                    // as wrong gets a variable named after that operand's Id.
                    if (opNWL != null && IsWrongIdentifier(opNWL.OperandExpr) && !bResult)
                    {
                        _implVars.Add(opNWL.Id, 0);
                    }
                }

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                {
                    // If EN is set by a parameter or a property, and ENO not, we need an implicit variable for the main output pin. 
                    // At the moment it seems we need this (to solve problems with existing output variables so that it's excluded again,...).
                    // In future, there shall be no difference between missing _and_ set to 0; for further details see 
                    // the comments in NWLBoxBuilder.BuildEnInput. It would be better to analyze the NWLBuilder for correct/
                    // missing constants, then (in both builders). Since this diff. doesn't exist yet, we need an IVI for every EN IP without input. 
                    // (If the optional input is missing when building the statement, we can't say, is it EN? 
                    if (bEnSetByParameterOrProperty && !bEnoSetByParameterOrProperty && !Common.IsComparisonOperator(ibtb) && // no compare (<, >) !
                        ibtaTopLevel != null)
                    {
                        _implVars.Add(ibtb.Id, 0);
                    }
                }
            }
            else
            {
                bool bSetExplicitThis = !String.IsNullOrEmpty(ibtb.Instance.OperandExpr);
                // for function blocks we create a implicit variable for the output pin 2 
                // (only the second pin can be a wrong variable as the first is the instance and can't be a wrong variable)        
                if ((bEnAndEnoSetByParameterOrProperty) && ibtb.Outputs.List.Length > 1)
                {
                    if (ibtb.CallType == Operator.Call || ibtb.CallType == Operator.InstanceCall)
                    {
                        IOperand op = ibtb.Outputs.List[1];
                        if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 20))
                        {
                            if (IsWrongIdentifier(op.OperandExpr))
                            {
                                _implVars.Add(op.Id, 0);
                            }
                        }
                    }
                }

                if (FuncOrMethod(ibtb))
                {
                    int? nMainReturnPinIndex = MainReturnPinIndex(ibtb);

                    if (nMainReturnOutputIndex != null)
                    {
                        if (!InternalOutputMissing(ibtb))
                        {
                            if (nMainReturnPinIndex == null || (nMainReturnPinIndex != null && nMainReturnPinIndex.Value != nMainReturnOutputIndex.Value && !bEnAndEnoSetByParameterOrProperty))
                            {
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                                {
                                    if (!(nMainReturnPinIndex == null && bEnAndEnoSetByParameterOrProperty))
                                    {
                                        _implVars.Add(ibtb.Id, (int)nMainReturnOutputIndex);
                                    }
                                }
                                else
                                {
                                    _implVars.Add(ibtb.Id, (int)nMainReturnOutputIndex);
                                }
                            }
                        }
                    }

                    // When ENO is present, output 0 is the ENO pin and is skipped. Each remaining
                    // output gets its own minor Id i.
                    for (int i = bEnoSetByParameterOrProperty ? 1 : 0; i < outputs.Length; i++)
                    {
                        if (outputs[i] != null)
                        {
                            // Assumes every connected output's Flags object implements IFlags2.
                            // Otherwise flags2 is null and the check below throws.
                            IFlags2 flags2 = (outputs[i].Flags as IFlags2);
                            bool bExplicitInstanceMethod = false;
                            if (!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60) && ibtb.CallType == Operator.Call))
                            {
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0))
                                {
                                    if (nMainReturnPinIndex != null && nMainReturnPinIndex.Value == i)
                                        continue;
                                }
                            }
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40))
                            {
                                if (bSetExplicitThis)
                                {
                                    bExplicitInstanceMethod = true;
                                }
                            }
                            if (flags2.Negation2 || flags2.Set2 || flags2.Reset || bExplicitInstanceMethod)
                            {
                                _implVars.Add(ibtb.Id, i);
                            }
                        }
                        else
                        {
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 40) &&
                            ibtb.CallType == Operator.Call)
                            {
                                if (!(InternalOutputMissing(ibtb) && bIsTopLevel) &&
                                    (!InternalOutputMissing(ibtb) || bIsTopLevel))
                                {
                                    _implVars.Add(ibtb.Id, i);
                                }
                            }
                            else
                                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 60) &&
                            ibtb.CallType == Operator.Call)
                            {
                                if (!InternalOutputMissing(ibtb) || bIsTopLevel)
                                {
                                    _implVars.Add(ibtb.Id, i);
                                }
                            }
                        }
                    }
                    // Adds the pin-0 output variable when EN is set without ENO. Because of
                    // deduplication, this is harmless if the main output already added pin 0.
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0))
                    {
                        // If EN is set by a parameter or a property, and ENO not, we need an implicit variable for the main output pin. 
                        // At the moment it seems we need this (to solve problems with existing output variables so that it's excluded again,...).
                        // In future, there shall be no difference between missing _and_ set to 0; for further details see 
                        // the comments in NWLBoxBuilder.BuildEnInput. It would be better to analyze the NWLBuilder for correct/
                        // missing constants. Since this diff. doesn't exist yet, we need an IVI for every EN IP without input. 
                        // (If the optional input is missing when building the statement, we can't say, is it EN?). If an output is already connected,
                        // of course we don't need an ivi.
                        if (bEnSetByParameterOrProperty && !bEnoSetByParameterOrProperty)
                        {
                            _implVars.Add(ibtb.Id, 0);
                        }
                    }
                }
            }

            // for outputs at top level we create a implicit variable for the pin 0.
            if (bEnoSetByParameterOrProperty && bIsTopLevel)
            {
                // Adds the BOOL pin-0 variable for top-level boxes with ENO. If an earlier step
                // already added (Id, 0) with the lazy type, this call adds nothing and the lazy
                // type stays.
                _implVars.Add(ibtb.Id, 0, "BOOL");
            }
        }

        protected override void Process(IBoxTreeAssign ibta,
                                        IExpression expression,
                                        bool bIsTopLevel)
        {
            // Every output operand is dereferenced below, so the list must hold no null entries.
            IOperand[] outputs = ibta.Outputs.List;
            // an implicit variable for all oputputs is needed if there are more than one output
            if (outputs.Length > 1 || !bIsTopLevel)
            {
                // With several outputs, or inside a nested tree, the assigned value is held once
                // in a variable and then copied out.
                _implVars.Add(ibta.Id, 0);
            }

            for (int i = 0; i < outputs.Length; i++)
            {
                IOperand opOut = outputs[i];
                // Return and jump outputs are control flow, not stores, so they never get a
                // variable.
                if (!opOut.Flags.Return && !opOut.Flags.Jump)
                {
                    if (IsWrongIdentifier(opOut.OperandExpr))
                    {
                        _implVars.Add(opOut.Id, i);
                    }
                }
            }
        }

        protected override void Process(INetwork inw)
        {
            INetworkWithIL inwIL = inw as INetworkWithIL;
            if (inwIL != null)
            {
                // Variables of an IL network are added under their names as given, without the
                // object-name prefix.
                if (inwIL.ILActive)
                {
                    // Create implicit variables for the IL stuff inside a network 
                    AdapterILCode adapter = new AdapterILCode();
                    IList<ImplicitVariable> listImplVars = adapter.GetImplicitVariables(inwIL);
                    LStringBuilder sb = new LStringBuilder();
                    foreach (ImplicitVariable implvar in listImplVars)
                    {
                        _implVars.AddVerbatim(implvar.Name);
                    }
                }
            }
        }

        protected override void Process(IBoxTreeParallel ibtp,
                                        ISequenceStatement seqInput,
                                        IExpression exprInput,
                                        IList<ISequenceStatement> seqTrees,
                                        IList<IExpression> exprTrees,
                                        IList<int> boxed,
                                        IList<int> wired,
                                        bool bIsTopLevel,
                                        IList<IStatement> seqInitializations,
                                        IList<IStatement> seqAssignments)
        {
            // Parallel branch implicit variables for the intersection point (used for correct execution check).
            if (boxed.Count > 0)
            {
                // Declares the input-side and output-side BOOL flags for the intersection point.
                // They exist only when at least one path is boxed.
                _implVars.AddParallelBranch(ibtp.Id, true);
                _implVars.AddParallelBranch(ibtp.Id, false);
            }
        }

        #endregion

        #region Interface implementations.

        /// <summary>
        /// Get the resulting ILanguageModel.
        /// </summary>
        internal ISequenceStatement Result
        {
            get
            {
                // Declarations are created only for non-empty lists, so an empty network adds no
                // statements.
                if (_implVars.List.Count > 0)
                {
                    // In an action the object name is passed through, and with it the scope of the
                    // declarations. Otherwise null is passed.
                    IVariableDeclarationListStatement declList = Builder.CreateImplicitVariableDeclarations(
                        _implVars.List,                                                                                           
                        IsAction ? ObjectName : null);
                    Res.AddStatement(declList);
                }

                if (_implStaticVars.List.Count > 0)
                {
                    // Static trigger declarations are emitted only when the builder supports them.
                    // With any other builder they are dropped.
                    if (AdVanguardNWLLanguageModelBuilder.IsNWLLanguageModelBuilder3(this.Builder))
                    {
                        Res.AddStatement(AdVanguardNWLLanguageModelBuilder.CreateStaticImplicitVariableDeclarationSnippet(Builder, _implStaticVars.List));
                    }
                }
                return Res;
            }
        }

        /// <summary>
        /// Indicates, if the instancevar attribute has already been declared to prevent redundant definition (4.0 CAx - making things simple).
        /// </summary>
        public bool AttributeInstanceVarDeclared
        {
            get { return _bInstanceVarAttributeDeclared; }
        }

        #endregion

        protected override void Trigger(IBoxTree ibt)
        {
            if (ibt.Flags.Rtrig || ibt.Flags.Ftrig)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
                {
                    // No have to retrigger in functions. Those are executed in ordinary sequence.
                    if (!IsFunction)
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20))
                        {
                            if (!IsParentAFunctionBlock && (IsPouMethod || IsPropertyAccessor || IsTransition))
                            {
                                _implStaticVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                                return;
                            }
                        }
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                        {
                            if (!IsParentAFunctionBlock && (IsPouMethod))
                            {
                                _implStaticVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                                return;
                            }
                        }
                        // In methods we must use non-static variables because static variables have their own triggers rule (until CR 2.37834/RSC 2.37260 are considered).
                        ImplicitVariable iv = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                        if (IsPouMethod || IsPropertyAccessor || IsTransition)
                        {
                            if ((!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || IsParentAFunctionBlock ||
                                 !(IsPropertyAccessor || IsTransition)) && iv != null)
                            {
                                iv.AddAttribute(new Attribute("instancevar"));
                                _bInstanceVarAttributeDeclared = true;
                            }
                        }
                    }
                }
                else
                {
                    // In methods we must use non-static variables. This is a policy change in PELCAP - The question is if the static code shall
                    // be buildable from day 0 (besides of attributes).
                    ImplicitVariable iv = _implVars.AddTrigger(ibt.Id, ibt.Flags.Rtrig);
                    if (IsPouMethod && iv != null)
                    {
                        iv.AddAttribute(new Attribute("instancevar"));
                        _bInstanceVarAttributeDeclared = true;
                    }
                }
            }
        }

        /// <summary>
        /// The pin form of Trigger. It follows the same version rules, but names the variable by
        /// box Id and pin index, so each pin of one box has its own trigger.
        /// </summary>
        protected override void Trigger(IBoxTreeBox6 ibtb, int nInputPinIndex, IExpression expression)
        {
            if (ibtb == null)
            {
                throw new ArgumentNullException("ibtb");
            }
            // A pin index past the flag array is ignored, never thrown on.
            if (nInputPinIndex < ibtb.InputFlags.Length)
            {
                IFlags2 flags2 = ibtb.InputFlags[nInputPinIndex];
                if (flags2.Rtrig || flags2.Ftrig)
                {
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30))
                    {
                        // No have to retrigger in functions. Those are executed in ordinary sequence.
                        if (!IsFunction)
                        {
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20))
                            {
                                if (!IsParentAFunctionBlock && (IsPouMethod || IsTransition || IsPropertyAccessor))
                                {
                                    _implStaticVars.AddTrigger(ibtb.Id, nInputPinIndex, flags2.Rtrig);
                                    return;
                                }
                            }
                            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                            {
                                if (!IsParentAFunctionBlock && (IsPouMethod))
                                {
                                    _implStaticVars.AddTrigger(ibtb.Id, nInputPinIndex, flags2.Rtrig);
                                    return;
                                }
                            }
                            // In methods we must use non-static variables because static variables have their own triggers rule (until CR 2.37834/RSC 2.37260 are considered).
                            ImplicitVariable iv = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags2.Rtrig);
                            if ((IsPouMethod || IsPropertyAccessor || IsTransition) && (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) ||
                                                                                        IsParentAFunctionBlock || !(IsPropertyAccessor || IsTransition)) && iv != null)
                            {
                                iv.AddAttribute(new Attribute("instancevar"));
                                _bInstanceVarAttributeDeclared = true;
                            }
                        }
                    }
                    else
                    {
                        // In methods we must use non-static variables. This is a policy change in PELCAP - The question is if the static code shall
                        // be buildable from day 0 (besides of attributes).
                        ImplicitVariable iv = _implVars.AddTrigger(ibtb.Id, nInputPinIndex, flags2.Rtrig);
                        if (IsPouMethod && iv != null)
                        {
                            iv.AddAttribute(new Attribute("instancevar"));
                            _bInstanceVarAttributeDeclared = true;
                        }
                    }
                }
            }
        }

        protected override void ProcessLegacyBranch(IOperand iop, bool bSplitPoint)
        {
            // A variable is needed only at a split point. Null operands and non-split points add
            // nothing.
            if (iop != null && bSplitPoint)
                _implVars.AddLegacyBranch(iop.OperandExpr);
        }

        public override IExpression CurrentExpression
        {
            get
            {
                // Error prevention must not be considered within the snippet creator.
                return null;
            }
        }
    }
}
