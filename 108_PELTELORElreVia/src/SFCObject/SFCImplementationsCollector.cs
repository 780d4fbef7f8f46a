using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Visitor state is shared across calls. _currentContainer tracks where new generator objects
    /// go, while _currentSteps and _currentTrans hold the open ends of the chain. A transition
    /// links to every step in _currentSteps and clears it; a step or jump links to every transition
    /// in _currentTrans and clears it. Most sections are filled during visiting, and
    /// GeneratePendingElements completes the rest when Implementations is first read.
    /// </summary>
    internal class SFCImplementationsCollector : ISFCElementVisitor
    {

		#region Properties
		/// <summary>
		/// Read from the SFCProperty on each access. VisitTransition uses it to choose between
		/// evaluating a transition's expression every cycle and evaluating it only behind a
		/// temporary guard variable.
		/// </summary>
		private bool CalcActiveTransOnly
		{
			get
			{
				return _property.CalcActiveTransOnly;
			}
		}
		#endregion


        /// <summary>
        /// Label lists supplied by the caller. VisitJump looks up a jump name here and, when it is
        /// found, treats each string in the list as a target step name instead of the label itself.
        /// </summary>
        private LDictionaryCI<System.Collections.IList> _branchLabels;	
        private string _stNamespace = null;
        private string _stPOU;
        /// <summary>
        /// Keyed by the association's variable name. Only the first association seen for a name is
        /// stored, so the AC.RESET line, the init statements and the activation and deactivation
        /// code are generated once per name, while every association still gets its own qualifier
        /// code.
        /// </summary>
        private LDictionaryCI<ISFCActionAssociation> _actions = new LDictionaryCI<ISFCActionAssociation>();
        /// <summary>
        /// Transition generators whose successors are still unknown. VisitStep and VisitJump add
        /// themselves as successor to each of them and then clear the list.
        /// </summary>
        private LList<SFCGeneratorTrans> _currentTrans = new LList<SFCGeneratorTrans>();
        /// <summary>
        /// Step generators visited since the last transition. The next VisitTransition adds each of
        /// them as a predecessor and then clears the list. VisitBranch swaps both lists to fan out
        /// or merge these open ends.
        /// </summary>
        private LList<SFCGeneratorStep> _currentSteps = new LList<SFCGeneratorStep>();
        private SFCProperty _property;
        private LStringBuilder _sbErrors = new LStringBuilder();
        private LStringBuilder _sbEntryActions = new LStringBuilder();
        private LStringBuilder _sbExitActions = new LStringBuilder();
        private LStringBuilder _sbMainActions = new LStringBuilder();
        private LStringBuilder _sbInitACB = new LStringBuilder();
        private LStringBuilder _sbInitStep = new LStringBuilder();
        private LStringBuilder _sbPostActions = new LStringBuilder();
        private LStringBuilder _sbActiveStepsDiagnostic = new LStringBuilder();
        private LStringBuilder _sbIecActions = new LStringBuilder();
        private LStringBuilder _sbActionDeactivate = new LStringBuilder();
        private LStringBuilder _sbActionActivate = new LStringBuilder();
        private LStringBuilder _sbTransitionAssignment = new LStringBuilder();
        private LStringBuilder _sbStepTransition = new LStringBuilder();
        private LStringBuilder _sbBranchReset = new LStringBuilder();
        /// <summary>
        /// Statements for the init/reset path, gathered from every step and from each first action
        /// association. It never appears in the output directly. GeneratePendingElements copies it
        /// into _sbInitResetFlag, so all visiting must be finished before that call.
        /// </summary>
        private LStringBuilder _sbInitFlagCode = new LStringBuilder();
        /// <summary>
        /// Timer restarts for non-initial steps. GeneratePendingElements copies this text into both
        /// the SFCPause block and the SFCQuitError block, when those blocks are generated.
        /// </summary>
        private LStringBuilder _sbPauseFlagCode = new LStringBuilder();
        private LStringBuilder _sbInitResetFlag = new LStringBuilder();
        private LStringBuilder _sbPauseFlag = new LStringBuilder();
        private LStringBuilder _sbTransFlag = new LStringBuilder();
        /// <summary>
        /// Root segment of the generator tree. GeneratePendingElements asks it to write the
        /// step-transition code into _sbStepTransition.
        /// </summary>
        private SFCGeneratorSegment _sfcGenerator;
        /// <summary>
        /// Container that receives the next generator. VisitBranch and VisitSegment replace it with
        /// a nested container and restore the previous one before they return.
        /// </summary>
        private SFCGeneratorContainer _currentContainer;
        /// <summary>
        /// Calls that re-run local SFC actions with __InitLocalActions set.
        /// GenerateLocalActionsReset appends them, and GeneratePendingElements inserts them into
        /// the init/reset block.
        /// </summary>
        private LStringBuilder _sbCallLocalActionsToInit = new LStringBuilder();
        private LStringBuilder _sbOneTimeInit = new LStringBuilder();
        /// <summary>
        /// Lookahead set by VisitSegment to the element after the one being visited, or null for
        /// the last element. VisitStep reads it to find the transition or branch that follows a
        /// step.
        /// </summary>
        private ISFCSegmentElement _nextElement = null;
        /// <summary>
        /// Variable name of the step being visited. VisitActionAssociation embeds it in its
        /// generated conditions, so it holds a value only from the start of VisitStep until
        /// VisitStep clears it.
        /// </summary>
        private string _stCurrentStep = null;
        /// <summary>
        /// Set by the first read of Implementations so that the pending generation runs only once.
        /// That generation appends to builders, so running it a second time would duplicate their
        /// text.
        /// </summary>
        private bool _bClosed = false;
        private IMetaObjectStub _most;
        private IObject _owner;

        /// <summary>
        /// Names of the action objects that have an SFC implementation, added in sorted name order.
        /// GenerateLocalActionsReset queues a re-init call only for names in this list.
        /// </summary>
        private LList<string> _localSFCActions = new LList<string>();

        /// <summary>
        /// Stores the context, makes a fresh root segment the current container, writes one check
        /// per flag into _sbErrors and, when an owner is given, collects the local SFC actions. No
        /// chart element is visited here; the caller starts the visit afterwards.
        /// </summary>
        public SFCImplementationsCollector(LDictionaryCI<System.Collections.IList> branchLabels, string stNamespace, string stPOU, SFCProperty property, IMetaObjectStub most, IObject owner)
        {
			_most = most;
            _branchLabels = branchLabels;
            _stNamespace = stNamespace;
            _stPOU = stPOU;
            _property = property;
            _owner = owner;
            _sfcGenerator = new SFCGeneratorSegment();
            _currentContainer = _sfcGenerator;

            // Flag checks are written in this fixed order. Depending on the flag's Use setting,
            // each call either demands a correctly typed declaration or warns that a declared flag
            // is disabled.
            AddFlagMessages(_sbErrors, Flags.Init);
            AddFlagMessages(_sbErrors, Flags.Reset);
            AddFlagMessages(_sbErrors, Flags.Error);
            AddFlagMessages(_sbErrors, Flags.EnableLimit);
            AddFlagMessages(_sbErrors, Flags.Pause);
            AddFlagMessages(_sbErrors, Flags.QuitError);
            AddFlagMessages(_sbErrors, Flags.Trans);
            AddFlagMessages(_sbErrors, Flags.Tip);
            AddFlagMessages(_sbErrors, Flags.TipMode);
            AddFlagMessages(_sbErrors, Flags.ErrorStep);
            AddFlagMessages(_sbErrors, Flags.ErrorPOU);
            AddFlagMessages(_sbErrors, Flags.CurrentStep);

            if (Common.UseAnalyzationFeature == true)
            {
                AddFlagMessages(_sbErrors, Flags.SFCErrorAnalyzation);
                AddFlagMessages(_sbErrors, Flags.SFCErrorAnalyzationTable);
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
            {
                AddFlagMessages(_sbErrors, Flags.CurrentSteps);
            }

            // For an action owner the candidates are the children of its parent object; for a POU
            // owner they are the owner's own children. Any other owner type leaves
            // arrayGuidChildren null, and no local actions are collected.
            if (_owner != null)
            {
                int nProjectHandle = _owner.MetaObject.ProjectHandle;
                Guid guidParent = _owner.MetaObject.ObjectGuid;
                Guid[] arrayGuidChildren = null;

                Type aType = _owner.GetType();

                if (typeof(IActionObject).IsAssignableFrom(aType))
                {
                    arrayGuidChildren = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, _owner.MetaObject.ParentObjectGuid).SubObjectGuids;
                }
                else if (typeof(IPOUObject).IsAssignableFrom(aType))
                {
                    arrayGuidChildren = _owner.MetaObject.SubObjectGuids;
                }

                if (arrayGuidChildren != null)
                {
                    // Keying by name puts the children in sorted name order. If two children share
                    // a name, the one later in SubObjectGuids replaces the earlier one.
                    SortedDictionary<string, Guid> actionGuidSorted = new SortedDictionary<string,Guid>();

                    foreach(Guid guidChildren in arrayGuidChildren)
                    {
                        IMetaObjectStub mosChildren = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChildren);
                        Debug.Assert(mosChildren != null);
                        actionGuidSorted[mosChildren.Name] = guidChildren;
                    }

                    foreach (Guid guidChildren in actionGuidSorted.Values)
                    {
                        IMetaObjectStub mosChildren = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidChildren);
                        Debug.Assert(mosChildren != null);

                        // A child counts only if it is an action object with exactly one embedded
                        // object type and that type is an SFC implementation object.
                        if (typeof(IActionObject).IsAssignableFrom(mosChildren.ObjectType))
                        {
                            Type[] embeddedObjects = mosChildren.EmbeddedObjectTypes;
                            if (embeddedObjects != null && embeddedObjects.Length == 1)
                            {
                                if (typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjects[0]))
                                {
                                    _localSFCActions.Add(mosChildren.Name);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Produces the whole implementation text. The first read finishes generation, and every
        /// read then joins the section builders in the order below. Changing that order changes the
        /// runtime order of the generated statements.
        /// </summary>
        public string Implementations
        {
            get
            {
                if (!_bClosed)
                {
                    // Must run before the sections are joined, because it fills _sbStepTransition,
                    // _sbInitResetFlag, _sbPauseFlag and _sbTransFlag.
                    GeneratePendingElements();

                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
                    {
                        LList<ISFCActionAssociation> lActions = new LList<ISFCActionAssociation>(_actions.Values);
                        lActions.Sort(ActionComparer.Default);

                        foreach (ISFCActionAssociation aa in lActions)
                        {
                            GenerateActionActivation(aa);
                            GenerateActionDeactivation(aa);
                        }
                    }
                }
                _bClosed = true;

                LStringBuilder sb = new LStringBuilder();

                // Section order: checks, action resets, tip edge detection, one-time init,
                // init/reset and pause handling, exit then entry actions, step timers, step
                // diagnostics, main actions, post actions, IEC action updates, action deactivation
                // and activation, transition evaluation and finally the step-transition code.
                sb.Append("{implicit on}\r\n");
                sb.Append(_sbErrors);
                sb.Append(_sbInitACB);
                // __SFCTipEdge is TRUE only in the cycle where SFCTip goes from FALSE to TRUE,
                // because __SFCTipSave still holds the previous cycle's value at that point.
                // GenerateTransCondition ORs this edge into each transition.
                if (FlagUsed(Flags.Tip))
                {
                    sb.AppendFormat("\t__SFCTipEdge := SFCTip AND NOT __SFCTipSave;\r\n");
                    sb.AppendFormat("\t__SFCTipSave := SFCTip;\r\n");
                }
                sb.Append(_sbOneTimeInit);
                sb.Append(_sbInitResetFlag);
                sb.Append(_sbPauseFlag);
                sb.Append(_sbTransFlag);
                sb.Append(_sbExitActions);
                sb.Append(_sbEntryActions);
                sb.Append(_sbInitStep);

                // Refills SFCCurrentSteps only when __UpdateSteps is TRUE. Every entry from 0 to
                // CURRENT_STEPS_UPPER_BOUND is blanked and __i restarts at 0. The lines from
                // _sbActiveStepsDiagnostic then write the active step names in visit order, and
                // the request is cleared.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) && FlagUsed(Flags.CurrentSteps))
                {
                    sb.AppendLine("IF __UpdateSteps THEN");
                    sb.AppendFormat("\tFOR __i := 0 TO {0} DO\r\n", Common.CURRENT_STEPS_UPPER_BOUND.ToString());
                    sb.AppendLine("\t\tSFCCurrentSteps[__i] := '';");
                    sb.AppendLine("\tEND_FOR");
                    sb.AppendLine("\t__i := 0;");
                    sb.Append(_sbActiveStepsDiagnostic);
                    sb.AppendLine("\t__UpdateSteps := FALSE;");
                    sb.AppendLine("END_IF");
                }

                sb.Append(_sbMainActions);
                sb.Append(_sbPostActions);
                sb.Append(_sbIecActions);

                // Action deactivation runs before activation in each cycle, and both run before
                // the transition variables are assigned and before the step-transition code.
                sb.Append(_sbActionDeactivate);
                sb.Append(_sbActionActivate);
                sb.Append(_sbTransitionAssignment);
                sb.Append(_sbStepTransition);
                sb.Append("{implicit off}\r\n");

                return sb.ToString();
            }
        }

        /// <summary>
        /// Compares stTransitionName case-sensitively with the name of each direct child of mos and
        /// returns true on the first match. A mos without children gives false.
        /// </summary>
        private static bool IsTransitionObject(IMetaObjectStub mos, string stTransitionName)
        {
            foreach (Guid guidSub in mos.SubObjectGuids)
            {
                IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, guidSub);

                if (mosSub.Name == stTransitionName)
                {
                    return true;
                }// if
            }// foreach

            return false;
        }// IsTransitionObject


        /// <summary>
        /// Handles both branch kinds by saving the outer open ends, running each segment from a
        /// copy of them and merging the results. The new container is built with the inverted
        /// Parallel value and is added to the current container before any segment is visited.
        /// </summary>
        public void VisitBranch(ISFCBranch sfcbranch)
        {
            SFCGeneratorContainer oldContainer = _currentContainer;
            SFCGeneratorContainer newContainer = new SFCGeneratorBranch(! sfcbranch.Parallel);

            _currentContainer.Add(newContainer);
            _currentContainer = newContainer;

            LList<SFCGeneratorStep> oldSteps = _currentSteps;
            _currentSteps = new LList<SFCGeneratorStep>();

            LList<SFCGeneratorTrans> oldTrans = _currentTrans;
            _currentTrans = new LList<SFCGeneratorTrans>();

            // Parallel branch: every segment starts from the same incoming transitions, and the
            // steps left open at the end of each segment are appended to oldSteps. For example,
            // with transition T before the branch and segments ending in steps A and B, both A and
            // B are open afterwards, so the transition after the join gets both as predecessors.
            if (sfcbranch.Parallel)
            {
                for (int i = 0; i < sfcbranch.SegmentCount; i++)
                {
                    _currentTrans.Clear();
                    _currentTrans.AddRange(oldTrans);

                    sfcbranch.GetSegment(i).Accept(this);

                    if (_currentSteps.Count > 0) oldSteps.AddRange(_currentSteps);
                    _currentSteps.Clear();
                }// for
                // Each segment's first step consumed the incoming transitions, so no transition
                // remains open after a parallel branch. The collected steps become the current
                // ones.
                _currentTrans.Clear();
                _currentSteps = oldSteps;
            }
            else
            {
                // Alternative branch: every segment starts from the same open steps, so each
                // segment's first transition gets all of them as predecessors. The transitions
                // left open at the end of each segment are collected, so the step after the join
                // becomes the successor of all of them.
                for (int i = 0; i < sfcbranch.SegmentCount; i++)
                {
                    _currentSteps.Clear();
                    _currentSteps.AddRange(oldSteps);

                    sfcbranch.GetSegment(i).Accept(this);

                    if (_currentTrans.Count > 0) oldTrans.AddRange(_currentTrans);
                    _currentTrans.Clear();
                }// for
                // The segments' first transitions consumed the steps that were open before the
                // branch, so the current step list ends empty.
                _currentTrans = oldTrans;
                _currentSteps.Clear();
            }// else  [if parallel]

            // Restoring the container puts later siblings of the branch back into the enclosing
            // container.
            _currentContainer = oldContainer;
        }// VisitBranch


        /// <summary>
        /// Creates a transition generator in the current container, makes every open step a
        /// predecessor and sets its wrapped condition. It then appends the assignment of the
        /// transition variable to _sbTransitionAssignment. The transition stays in _currentTrans
        /// until a following step or jump links to it.
        /// </summary>
        public void VisitTransition(ISFCTransition sfctrans)
        {
            string stTransitionName = sfctrans.VariableName;
            SFCGeneratorTrans sfcgenerator = new SFCGeneratorTrans(_property);

            _currentContainer.Add(sfcgenerator);
            _currentTrans.Add(sfcgenerator);

            foreach (SFCGeneratorStep sfcgeneratorStep in _currentSteps)
            {
                sfcgenerator.AddPredecessor(sfcgeneratorStep);
            }// foreach

            sfcgenerator.TransitionCondition = GenerateTransCondition(stTransitionName);

			// The transition expression is evaluated only when the step condition supplied by the
			// generator is TRUE. That condition is first stored in a temporary named after the
			// transition plus TRANSITION_TMPVAR_POSTFIX, and the generator gets that name through
			// TransVarTmp.
			if (CalcActiveTransOnly)
			{
				string stTransVarTmp = stTransitionName + SFCDeclarationsCollector.TRANSITION_TMPVAR_POSTFIX;
				_sbTransitionAssignment.AppendFormat("\t{0} := {1};\r\n", stTransVarTmp, sfcgenerator.StepCondition);
				_sbTransitionAssignment.AppendFormat("IF {0} THEN\r\n", stTransVarTmp);
				_sbTransitionAssignment.AppendFormat("\t{0}{1} := {2}{3};\r\n",
					Common.GetPositionPragma(sfctrans.Id),
					stTransitionName, 
					Common.GetPositionPragma(sfctrans.Name.Id),
					sfctrans.Name.Value.Value);
				_sbTransitionAssignment.AppendFormat("END_IF\r\n");
				sfcgenerator.TransVarTmp = stTransVarTmp;
			}
			else
			{
				// Without the option, the transition variable is assigned from its expression in
				// every cycle, and TransVarTmp is null.
				_sbTransitionAssignment.AppendFormat("{0}{1} := {2}{3};\r\n",
					Common.GetPositionPragma(sfctrans.Id),
					stTransitionName, 
					Common.GetPositionPragma(sfctrans.Name.Id),
					sfctrans.Name.Value.Value);
				sfcgenerator.TransVarTmp = null;
			}

            // Clearing the open steps keeps them from becoming predecessors of a later transition
            // in the same chain.
            _currentSteps.Clear();
        }// VisitTransition


        /// <summary>
        /// Visits the elements of a segment in order inside a new nested segment container. Before
        /// each element the following element is published in _nextElement, and it is reset to null
        /// afterwards, so a nested visit that changes it does not carry over into the next
        /// iteration.
        /// </summary>
        public void VisitSegment(ISFCSegment sfcsegment)
        {
            SFCGeneratorContainer oldContainer = _currentContainer;
            SFCGeneratorContainer newContainer = new SFCGeneratorSegment();

            _currentContainer.Add(newContainer);
            _currentContainer = newContainer;

            for (int i = 0; i < sfcsegment.ElementCount; i++)
            {
                if (i < sfcsegment.ElementCount - 1)
                {
                    _nextElement = sfcsegment.GetElement(i + 1);
                }
                sfcsegment.GetElement(i).Accept(this);
                _nextElement = null;
            }// for

            _currentContainer = oldContainer;
        }// VisitSegment

        /// <summary>
        /// Emits all code for one step: a type check, timer and time-limit supervision, the copy of
        /// `_x` into `x`, and init and pause statements. It also emits the entry, exit and main
        /// action calls, a step generator with activation, condition and deactivation text, the
        /// step's action associations and the CurrentSteps diagnostic line.
        /// </summary>
        public void VisitStep(ISFCStep sfcstep)
        {
            _stCurrentStep = sfcstep.VariableName;
            string stStepType = sfcstep.GetVariableType(_stNamespace);
			_sbErrors.AppendFormat("{{IF NOT hastype(variable:{0}, {1})}}\r\n\t", _stCurrentStep, stStepType);
			_sbErrors.Append(Common.GetCompileErrorPragma("Error_ImpVarHasWrongType", sfcstep.Id, _stCurrentStep, stStepType));
			_sbErrors.AppendFormat("\t;\r\n");
            _sbErrors.AppendFormat("{{END_IF}}\r\n");

            _sbInitStep.Append(Common.GetPositionPragma(sfcstep.Id));
            // While `_x` is TRUE, the generated code writes `t` as TIME() minus `_t`. The
            // maximum-time supervision below is nested inside this IF.
            _sbInitStep.AppendFormat("\r\nIF {0}._x THEN\r\n", _stCurrentStep);
            _sbInitStep.AppendFormat("\t{0}.t := TIME() - {0}._t;\r\n", _stCurrentStep);
            string stMaximum = sfcstep.MaxTime.Value.Value;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
            {
                stMaximum = String.IsNullOrEmpty(stMaximum) ? string.Empty : stMaximum.Trim();
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60))
            {
                stMaximum = Common.GetExpressionText(sfcstep.MaxTime.Value.Value);
            }
            else
            {
                stMaximum = Common.GetToken(sfcstep.MaxTime);
            }
            if (stMaximum.Length > 0)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
                    stMaximum = string.Format("{0}({1})", Common.GetPositionPragma(sfcstep.MaxTime.Id), stMaximum);

                string errorCheckCondition = string.Empty;
                // The extra SFCError = FALSE term is used only in the SFCEnableLimit branch below;
                // the branch without EnableLimit does not include it.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
                {
                    errorCheckCondition = " AND SFCError = FALSE";
                }

                // Supervision needs the Error flag. With EnableLimit, the limit is checked only
                // when SFCEnableLimit is TRUE; if TipMode is used as well, the error is raised
                // only when SFCTipMode is FALSE. The error step and POU names are written only
                // when their flags are used.
                if (FlagUsed(Flags.Error))
                {
                    if (FlagUsed(Flags.EnableLimit))
                    {
                        _sbInitStep.AppendFormat("\tIF SFCEnableLimit AND {0}.t >= {1}{2} THEN\r\n", _stCurrentStep, stMaximum, errorCheckCondition);
                        if (FlagUsed(Flags.TipMode))
                        {
                            _sbInitStep.AppendFormat("\t\tIF NOT SFCTipMode THEN\r\n");
                            _sbInitStep.AppendFormat("\t\t\tSFCError := TRUE;\r\n");
                            if (FlagUsed(Flags.ErrorStep))
                            {
                                _sbInitStep.AppendFormat("\t\t\tSFCErrorStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name));
                            }
                            if (FlagUsed(Flags.ErrorPOU))
                            {
                                _sbInitStep.AppendFormat("\t\t\tSFCErrorPOU := '{0}';\r\n", Common.GetIdentifier(_stPOU));
                            }
                            if (Common.UseAnalyzationFeature == true)
                            {
                                if (FlagUsed(Flags.SFCErrorAnalyzation))
                                {
                                    // The following element decides the analysis input. A
                                    // transition passes its own expression text. An alternative
                                    // branch passes the first transition of each segment, combined
                                    // pairwise, so T1, T2 and T3 become ((T1) AND (T2)) AND (T3).
                                    // A parallel branch or any other element writes no analysis
                                    // call.
                                    if (_nextElement is ISFCTransition)
                                    {
                                        ISFCTransition sfctrans = _nextElement as ISFCTransition;
                                        GetElementExpression(sfctrans);
                                        _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", sfctrans.Name.Value.Value);
                                    }
                                    else if ( _nextElement is ISFCBranch)
                                    {
                                        ISFCBranch sfcbranch = _nextElement as ISFCBranch;
                                        if (!sfcbranch.Parallel)
                                        {
                                            string sTransNames = null;
                                            for (int j = 0; j < sfcbranch.SegmentCount; j++)
                                            {
                                                ISFCSegment sfcsegment = sfcbranch.GetSegment(j);
                                                if (sfcsegment.ElementCount > 0)
                                                {
                                                    ISFCElement sfcelement = sfcsegment.GetElement(0);
                                                    if (sfcelement is ISFCTransition)
                                                    {
                                                        ISFCTransition sfctranstion = sfcelement as ISFCTransition;
                                                        if (sTransNames == null)
                                                        {
                                                            sTransNames = sfctranstion.Name.Value.Value;
                                                        }
                                                        else
                                                        {
                                                            sTransNames = "(" + sTransNames + ") AND (" + sfctranstion.Name.Value.Value + ")";
                                                        }
                                                    }
                                                }
                                            }

                                            _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", sTransNames);
                                        }
                                    }
                                }
                                // Chooses the input expression the same way as above, but writes
                                // it to the analysis table output instead of the string.
                                if (FlagUsed(Flags.SFCErrorAnalyzationTable))
                                {
                                    if (_nextElement is ISFCTransition)
                                    {
                                        ISFCTransition sfctrans = _nextElement as ISFCTransition;
                                        _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", sfctrans.Name.Value.Value);
                                    }
                                    else if (_nextElement is ISFCBranch)
                                    {
                                        ISFCBranch sfcbranch = _nextElement as ISFCBranch;
                                        if (!sfcbranch.Parallel)
                                        {
                                            string sTransNames = null;
                                            for (int j = 0; j < sfcbranch.SegmentCount; j++)
                                            {
                                                ISFCSegment sfcsegment = sfcbranch.GetSegment(j);
                                                if (sfcsegment.ElementCount > 0)
                                                {
                                                    ISFCElement sfcelement = sfcsegment.GetElement(0);
                                                    if (sfcelement is ISFCTransition)
                                                    {
                                                        ISFCTransition sfctranstion = sfcelement as ISFCTransition;
                                                        if (sTransNames == null)
                                                        {
                                                            sTransNames = sfctranstion.Name.Value.Value;
                                                        }
                                                        else
                                                        {
                                                            sTransNames = "(" + sTransNames + ") AND (" + sfctranstion.Name.Value.Value + ")";
                                                        }
                                                    }
                                                }
                                            }

                                            _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", sTransNames);
                                        }
                                    }
                                }
                            }
                            // Closes the IF NOT SFCTipMode block.
                            _sbInitStep.AppendFormat("\t\tEND_IF\r\n");
                        }
                        else
                        {
                            // Without TipMode, the error is raised as soon as the limit is
                            // reached, with the same error step, POU and analysis outputs.
                            _sbInitStep.AppendFormat("\t\tSFCError := TRUE;\r\n");
                            if (FlagUsed(Flags.ErrorStep))
                            {
                                _sbInitStep.AppendFormat("\t\tSFCErrorStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name));
                            }
                            if (FlagUsed(Flags.ErrorPOU))
                            {
                                _sbInitStep.AppendFormat("\t\tSFCErrorPOU := '{0}';\r\n", Common.GetIdentifier(_stPOU));
                            }
                            if (Common.UseAnalyzationFeature == true)
                            {
                                if (FlagUsed(Flags.SFCErrorAnalyzation))
                                {
                                    if (_nextElement is ISFCTransition)
                                    {
                                        ISFCTransition sfctrans = _nextElement as ISFCTransition;
                                        _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", sfctrans.Name.Value.Value);
                                    }
                                    else if ( _nextElement is ISFCBranch)
                                    {
                                        ISFCBranch sfcbranch = _nextElement as ISFCBranch;
                                        if (!sfcbranch.Parallel)
                                        {
                                            string sTransNames = null;
                                            for (int j = 0; j < sfcbranch.SegmentCount; j++)
                                            {
                                                ISFCSegment sfcsegment = sfcbranch.GetSegment(j);
                                                if (sfcsegment.ElementCount > 0)
                                                {
                                                    ISFCElement sfcelement = sfcsegment.GetElement(0);
                                                    if (sfcelement is ISFCTransition)
                                                    {
                                                        ISFCTransition sfctranstion = sfcelement as ISFCTransition;
                                                        if (sTransNames == null)
                                                        {
                                                            sTransNames = sfctranstion.Name.Value.Value;
                                                        }
                                                        else
                                                        {
                                                            sTransNames = "(" + sTransNames + ") AND (" + sfctranstion.Name.Value.Value + ")";
                                                        }
                                                    }
                                                }
                                            }

                                            _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", sTransNames);
                                        }
                                    }
                                }
                                if (FlagUsed(Flags.SFCErrorAnalyzationTable))
                                {
                                    if (_nextElement is ISFCTransition)
                                    {
                                        ISFCTransition sfctrans = _nextElement as ISFCTransition;
                                        _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", sfctrans.Name.Value.Value);
                                    }
                                    else if (_nextElement is ISFCBranch)
                                    {
                                        ISFCBranch sfcbranch = _nextElement as ISFCBranch;
                                        if (!sfcbranch.Parallel)
                                        {
                                            string sTransNames = null;
                                            for (int j = 0; j < sfcbranch.SegmentCount; j++)
                                            {
                                                ISFCSegment sfcsegment = sfcbranch.GetSegment(j);
                                                if (sfcsegment.ElementCount > 0)
                                                {
                                                    ISFCElement sfcelement = sfcsegment.GetElement(0);
                                                    if (sfcelement is ISFCTransition)
                                                    {
                                                        ISFCTransition sfctranstion = sfcelement as ISFCTransition;
                                                        if (sTransNames == null)
                                                        {
                                                            sTransNames = sfctranstion.Name.Value.Value;
                                                        }
                                                        else
                                                        {
                                                            sTransNames = "(" + sTransNames + ") AND (" + sfctranstion.Name.Value.Value + ")";
                                                        }
                                                    }
                                                }
                                            }

                                            _sbInitStep.AppendFormat("\t\t\t__AnalyzeExpressionTable(InputExp := {0}, DoAnalyze := TRUE, OutTable => SFCErrorAnalyzationTable);\r\n", sTransNames);
                                        }
                                    }
                                }
                            }
                        }
                        // Closes the SFCEnableLimit limit check.
                        _sbInitStep.AppendFormat("\tEND_IF\r\n");
                    }
                    else
                    {
                        // Without EnableLimit, the limit is always checked, with no SFCError guard
                        // and no analysis calls.
                        _sbInitStep.AppendFormat("\tIF {0}.t >= {1} THEN\r\n", _stCurrentStep, stMaximum);
                        _sbInitStep.AppendFormat("\t\tSFCError := TRUE;\r\n");
                        if (FlagUsed(Flags.ErrorStep))
                        {
                            _sbInitStep.AppendFormat("\t\tSFCErrorStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name));
                        }
                        if (FlagUsed(Flags.ErrorPOU))
                        {
                            _sbInitStep.AppendFormat("\t\tSFCErrorPOU := '{0}';\r\n", Common.GetIdentifier(_stPOU));
                        }
                        _sbInitStep.AppendFormat("\tEND_IF\r\n");
                    }
                }
            }

            // Closes the IF on `_x` opened above.
            _sbInitStep.AppendFormat("END_IF\r\n");


            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 10))
            {
                _sbInitStep.AppendFormat("{0}.x := {0}._x;\r\n", _stCurrentStep);
            }
            else
            {
                _sbPostActions.Append(Common.GetPositionPragma(sfcstep.Id));
                _sbPostActions.AppendFormat("{0}.x := {0}._x;\r\n", _stCurrentStep);
            }


            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) && sfcstep.InitStep)
            {
                if (FlagUsed(Flags.CurrentStep))
                {
                    _sbInitFlagCode.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name));
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) && FlagUsed(Flags.CurrentSteps))
                {
                    _sbInitFlagCode.AppendFormat("\tFOR __i := 0 TO {0} DO\r\n", Common.CURRENT_STEPS_UPPER_BOUND.ToString());
                    _sbInitFlagCode.AppendLine("\t\tSFCCurrentSteps[__i] := '';");
                    _sbInitFlagCode.AppendLine("\tEND_FOR");
                    _sbInitFlagCode.AppendFormat("\tSFCCurrentSteps[0] := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name));
                }
            }

            // Every step gets a reset line, and `_x` and `x` become TRUE only for initial steps,
            // so after init only the initial steps are set.
            _sbInitFlagCode.AppendFormat("\t{0}._x := {0}.x := {1};\r\n", _stCurrentStep, sfcstep.InitStep ? "TRUE" : "FALSE");

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0)
                || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 80) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)))
            {
                if (sfcstep.InitStep)
                {
                    _sbInitFlagCode.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
                }
            }

            if (!sfcstep.InitStep)
            {
                _sbInitFlagCode.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
                _sbPauseFlagCode.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
            }
            else
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0)
                    || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 80) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)))
                {
                    _sbOneTimeInit.AppendLine("IF __OneTimeInit THEN");
                    _sbOneTimeInit.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
                    {
                        if (FlagUsed(Flags.CurrentStep))
                        {
                            _sbOneTimeInit.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", _stCurrentStep);
                        }
                        if (FlagUsed(Flags.CurrentSteps))
                        {
                            _sbOneTimeInit.AppendFormat("\tSFCCurrentSteps[0] := '{0}';\r\n", _stCurrentStep);
                        }
                    }
                    _sbOneTimeInit.AppendLine("\t__OneTimeInit := FALSE;");
                    _sbOneTimeInit.AppendLine("END_IF");
                }
            }

            if (Common.GetIdentifier(sfcstep.EntryAction).Length > 0)
            {
                string sAct = Common.GetIdentifier(sfcstep.EntryAction);

                _sbEntryActions.AppendFormat("\r\nIF {0}._x AND NOT {0}.x THEN\r\n", _stCurrentStep);
                _sbEntryActions.AppendFormat("\t{0}{1}();\r\n", Common.GetPositionPragma(sfcstep.EntryAction.Id), sAct);
                _sbEntryActions.AppendFormat("END_IF\r\n");

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					GenerateLocalActionsReset(sAct);
				}
			}

            // The exit action is called in the cycle where `_x` is FALSE and `x` is still TRUE.
            if (Common.GetIdentifier(sfcstep.ExitAction).Length > 0)
            {
                string sAct = Common.GetIdentifier(sfcstep.ExitAction);

                _sbExitActions.AppendFormat("\r\nIF NOT {0}._x AND {0}.x THEN\r\n", _stCurrentStep);
                _sbExitActions.AppendFormat("\t{0}{1}();\r\n", Common.GetPositionPragma(sfcstep.ExitAction.Id), sAct);
                _sbExitActions.AppendFormat("END_IF\r\n");

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					GenerateLocalActionsReset(sAct);
				}
            }

            // The main action is called in every cycle while `_x` is TRUE.
            if (Common.GetIdentifier(sfcstep.MainAction).Length > 0)
            {
                string sAct = Common.GetIdentifier(sfcstep.MainAction);

                _sbMainActions.AppendFormat("\r\nIF {0}._x THEN\r\n", _stCurrentStep);
                _sbMainActions.AppendFormat("\t{0}{1}();\r\n", Common.GetPositionPragma(sfcstep.MainAction.Id), sAct);
                _sbMainActions.AppendFormat("END_IF\r\n");

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
				{
					GenerateLocalActionsReset(sAct);
				}
            }

            // Adding the generator to _currentSteps makes it a predecessor of the next transition
            // visited; it is not added to _currentContainer here.
            SFCGeneratorStep sfcgenerator = new SFCGeneratorStep();
            _currentSteps.Add(sfcgenerator);

            // Text that the incoming transitions carry in their Flags property. It is SFCTrans :=
            // TRUE when the Trans flag is used and SFCCurrentStep set to this step's name when
            // CurrentStep is used, and it is empty when neither is used.
            LStringBuilder sbTransFlag = new LStringBuilder();
            if (FlagUsed(Flags.Trans))
            {
                sbTransFlag.AppendFormat("\tSFCTrans := TRUE;\r\n");
            }
            if (FlagUsed(Flags.CurrentStep))
            {
                sbTransFlag.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", Common.GetIdentifier(sfcstep.Name));
            }
            string stFlags = sbTransFlag.ToString();

            // The activation text sets `_x` to TRUE, `t` to t#0ms and `_t` to TIME().
            LStringBuilder sbAct = new LStringBuilder();
            sbAct.AppendFormat("\t{0}._x := TRUE;\r\n", _stCurrentStep);
            sbAct.AppendFormat("\t{0}.t := t#0ms;\r\n", _stCurrentStep);
            sbAct.AppendFormat("\t{0}._t := TIME();\r\n", _stCurrentStep);
            sfcgenerator.Activation = sbAct.ToString();

            // Each open transition gets this step as a successor and this step's flag text.
            foreach (SFCGeneratorTrans sfcgeneratorTrans in _currentTrans)
            {
                sfcgeneratorTrans.AddSuccessor(sfcgenerator);
                sfcgeneratorTrans.Flags = stFlags;
            }// foreach

            // Action associations are visited before _stCurrentStep is cleared, because their
            // qualifier code refers to the step's variable name.
            for (int i = 0; i < sfcstep.ActionCount; i++)
            {
                sfcstep.GetActionAssociation(i).Accept(this);
            }// for

            string stMinimum = sfcstep.MinTime.Value.Value;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
            {
                stMinimum = String.IsNullOrEmpty(stMinimum) ? string.Empty : stMinimum.Trim();
            }
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60))
            {
                stMinimum = Common.GetExpressionText(sfcstep.MinTime.Value.Value);
            }
            else
            {
                stMinimum = Common.GetToken(sfcstep.MinTime);
            }
            if (stMinimum.Length > 0)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 10))
                    stMinimum = string.Format("{0}({1})", Common.GetPositionPragma(sfcstep.MinTime.Id), stMinimum);

                sfcgenerator.Condition = "(" + _stCurrentStep + ".x AND " + _stCurrentStep + ".t >= " + stMinimum + ")";
            }// if
            else
            {
                sfcgenerator.Condition = _stCurrentStep + ".x";
            }// else
            
            // The deactivation text sets `_x` to FALSE and `t` to t#0ms.
            LStringBuilder sbDeact = new LStringBuilder();
            sbDeact.AppendFormat("\t{0}._x := FALSE;\r\n", _stCurrentStep);
            sbDeact.AppendFormat("\t{0}.t := t#0ms;\r\n", _stCurrentStep);
            sfcgenerator.Deactivation = sbDeact.ToString();

            // Each step adds a guarded line that fills the next SFCCurrentSteps slot while `_x` is
            // TRUE and __i is at most CURRENT_STEPS_UPPER_BOUND. With a bound of 9, at most 10
            // active step names are listed.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) && FlagUsed(Flags.CurrentSteps))
            {
                _sbActiveStepsDiagnostic.AppendFormat("\tIF {0}._x AND __i <= {1} THEN\r\n", _stCurrentStep, Common.CURRENT_STEPS_UPPER_BOUND.ToString());
                _sbActiveStepsDiagnostic.AppendFormat("\t\tSFCCurrentSteps[__i] := '{0}';\r\n", _stCurrentStep);
                _sbActiveStepsDiagnostic.AppendLine("\t\t__i := __i + 1;");
                _sbActiveStepsDiagnostic.AppendLine("\tEND_IF");
            }
            
            // Clearing the open transitions ends their linking to this step. The step itself stays
            // open in _currentSteps for the next transition.
            _stCurrentStep = null;
            _currentTrans.Clear();
        }// VisitStep


        private string GetElementExpression(ISFCElement sfcelem)
        {
            if (sfcelem is ISFCTransition)
            {
                ISFCTransition sfctrans = _nextElement as ISFCTransition;
                string s = sfctrans.Name.Value.Value;
                if (!IsTransitionObject(_most, sfctrans.Name.Value.Value))
                {
                    return (String.Format("__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", sfctrans.Name.Value.Value));
                }
            }
            else if (_nextElement is ISFCBranch)
            {
                ISFCBranch sfcbranch = _nextElement as ISFCBranch;
                if (!sfcbranch.Parallel)
                {
                    string sTransNames = null;
                    for (int j = 0; j < sfcbranch.SegmentCount; j++)
                    {
                        ISFCSegment sfcsegment = sfcbranch.GetSegment(j);
                        if (sfcsegment.ElementCount > 0)
                        {
                            string s = GetElementExpression(sfcsegment.GetElement(0));
                            if (s != null)
                            {
                                if (sTransNames == null)
                                {
                                    sTransNames = s;
                                }
                                else
                                {
                                    sTransNames = "(" + sTransNames + ") AND (" + s + ")";
                                }
                            }
                        }
                    }

                    return (String.Format("__AnalyzeExpression(InputExp := {0}, DoAnalyze := TRUE, OutString => SFCErrorAnalyzation);\r\n", sTransNames));
                }
            }

            return (null);
        }// GetElementExpression


        /// <summary>
        /// Appends the per-cycle deactivation code for one action variable: call `AC` and copy
        /// `AC.Q` into `_x`. Then, at compile time, a non-BOOL action is called once in the cycle
        /// where `x` is TRUE and `_x` is FALSE, while a BOOL action variable is assigned `_x`.
        /// </summary>
        private void GenerateActionDeactivation(ISFCActionAssociation sfcaa)
        {
            string aName = Common.GetIdentifier(sfcaa.Name);
            string variableName = sfcaa.VariableName;
            _sbActionDeactivate.AppendFormat("{0}.AC();\r\n",                                      variableName);
            _sbActionDeactivate.AppendFormat("{0}._x := {0}.AC.Q;\r\n",                            variableName);

            _sbActionDeactivate.AppendFormat("\r\n{{IF NOT hastype(variable:{0}, BOOL)}}\r\n",    aName);
            _sbActionDeactivate.AppendFormat("\tIF {0}.x AND NOT {0}._x THEN\r\n",                 variableName);
            _sbActionDeactivate.AppendFormat("\t\t{0}{1}();\r\n",                                  Common.GetPositionPragma(sfcaa.Name.Id), aName);
            _sbActionDeactivate.AppendFormat("\tEND_IF\r\n");
            _sbActionDeactivate.AppendFormat("{{ELSE}}\r\n");
            _sbActionDeactivate.AppendFormat("\t{0}{1} := {2}._x;\r\n",                           Common.GetPositionPragma(sfcaa.Name.Id), aName, variableName);
            _sbActionDeactivate.AppendFormat("{{END_IF}}\r\n");
        }


        /// <summary>
        /// Appends the activation code, in which `_x` becomes `AC.Q` OR (`_x` AND `AC.P`). For a
        /// non-BOOL action name, `x` is updated before the action call when `_x` is TRUE, and set
        /// again after the IF. For a BOOL variable, `x` is updated and the variable is assigned
        /// `_x`.
        /// </summary>
        private void GenerateActionActivation(ISFCActionAssociation sfcaa)
        {
            string aName = Common.GetIdentifier(sfcaa.Name);
            string variableName = sfcaa.VariableName;
            _sbActionActivate.AppendFormat("{0}.AC();\r\n",                                                  variableName);
            _sbActionActivate.AppendFormat("{0}._x := {0}.AC.Q OR ({0}._x AND {0}.AC.P);\r\n",              variableName);

            _sbActionActivate.AppendFormat("{{IF NOT hastype(variable:{0}, BOOL)}}\r\n",                    aName);
            _sbActionActivate.AppendFormat("\tIF {0}._x THEN\r\n",                                          variableName);
            _sbActionActivate.AppendFormat("\t\t{0}.x := {0}._x;\r\n",                                      variableName);
            _sbActionActivate.AppendFormat("\r\n\t\t{0}{1}();\r\n",                                           Common.GetPositionPragma(sfcaa.Name.Id), aName);
            _sbActionActivate.AppendFormat("\tEND_IF\r\n");
            _sbActionActivate.AppendFormat("\t{0}.x := {0}._x;\r\n",                                        variableName);
            _sbActionActivate.AppendFormat("{{ELSE}}\r\n");
            _sbActionActivate.AppendFormat("\t{0}.x := {0}._x;\r\n",                                        variableName);
            _sbActionActivate.AppendFormat("\t{0}{1} := {2}._x;\r\n",                                         Common.GetPositionPragma(sfcaa.Name.Id), aName, variableName);
            _sbActionActivate.AppendFormat("{{END_IF}}\r\n");
        }


        /// <summary>
        /// Handles one step-action association. It checks the variable type, registers the first
        /// association per variable name with its init and reset code, and writes the qualifier
        /// code that ties the action to the current step. It uses _stCurrentStep, so it must run
        /// inside VisitStep.
        /// </summary>
        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {
            string aName = Common.GetIdentifier(sfcaa.Name);
            string variableName = sfcaa.VariableName;
            string expectedType = sfcaa.GetVariableType(_stNamespace);
            _sbErrors.AppendFormat("{{IF NOT hastype(variable:{0}, {1})}}\r\n\t", variableName, expectedType);
			_sbErrors.Append(Common.GetCompileErrorPragma("Error_ImpVarHasWrongType", sfcaa.Id, variableName, expectedType));
			_sbErrors.AppendFormat("\t;\r\n{{END_IF}}\r\n");

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 50))
            {
                _sbErrors.AppendFormat("{{IF defined (TTTZZZTThjgasdg)}}\r\n");
                _sbErrors.AppendFormat("\tIF FALSE THEN\r\n");
                _sbErrors.AppendFormat("\t\t{0}{1} := FALSE;\r\n", Common.GetPositionPragma(sfcaa.Name.Id), sfcaa.Name.Value.Value);
                _sbErrors.AppendFormat("\tEND_IF\r\n");
                _sbErrors.AppendFormat("{{END_IF}}\r\n");
            }

            if (!_actions.ContainsKey(variableName))
            {
                _actions[variableName] = sfcaa;
                _sbInitACB.AppendFormat("{0}.AC.RESET();\r\n", variableName);

                if(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
                {
                    GenerateActionDeactivation(sfcaa);
                    GenerateActionActivation(sfcaa);
                }

                // Reset sequence for init: `_x` and `x` become FALSE, then `AC.R0` is held TRUE
                // while the action or its block is processed, and it is released afterwards.
                _sbInitFlagCode.AppendFormat("\t\t\t{0}._x := {0}.x := FALSE;\r\n", variableName);
                _sbInitFlagCode.AppendFormat("\t\t\t{0}.AC.R0 := TRUE;\r\n", variableName);
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,3,0,20))
                {
                    _sbInitFlagCode.AppendFormat("\t\t\t{{IF NOT hastype(variable:{0}, BOOL)}}\r\n", aName);
                    _sbInitFlagCode.AppendFormat("\t\t\t\t{0}();\r\n", aName);
                    _sbInitFlagCode.AppendFormat("\t\t\t{{ELSE}}\r\n");
                    _sbInitFlagCode.AppendFormat("\t\t\t\t{0} := FALSE;\r\n", aName);
                    _sbInitFlagCode.AppendFormat("\t\t\t{{END_IF}}\r\n");
                }
                else
                {
                    _sbInitFlagCode.AppendFormat("\t\t\t{0}.AC();\r\n", variableName);
                    _sbInitFlagCode.AppendFormat("\t\t\t{{IF hastype(variable:{0}, BOOL)}}\r\n", aName);
                    _sbInitFlagCode.AppendFormat("\t\t\t\t{0}{1} := FALSE;\r\n", Common.GetPositionPragma(sfcaa.Name.Id), aName);
                    _sbInitFlagCode.AppendFormat("\t\t\t{{END_IF}}\r\n");
                }

                _sbInitFlagCode.AppendFormat("\t\t\t{0}.AC.R0 := FALSE;\r\n", variableName);

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                {
                    GenerateLocalActionsReset(aName);
                }
            }
            
            //qualifier
            LStringBuilder sb;
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,4,24))
            {
                sb  = _sbInitStep;
            }
            else
            {
                // Order is of IEC actions is not defined in IEC, but quite important in practise concerning the
                // timing of step transitions.  Therefor action updates are perfromed as POST ACTIONS and the outstanding
                // actions including the onch the "N"-action are executed before the steps.
                sb = _sbIecActions;
            }
            sb.Append(Common.GetPositionPragma(sfcaa.Qualifier.Id));

            IToken token = null;
            // Reads the first token of the qualifier text, which names the qualifier; what follows
            // it is the optional parameter.
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(sfcaa.Qualifier.Value.Value, false, false, false, false);
            scanner.GetNext(out token);
										

            string strAct = string.Empty;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20))
            {
                strAct = sfcaa.Qualifier.Value.Value.Substring(scanner.SourceOffset);
            }

            // Accepted first tokens are an identifier or the operators > and <, which are mapped
            // to the qualifiers S and R.
            if (token.Type == TokenType.Identifier 
                || (token.Type == TokenType.Operator && (scanner.GetOperator(token) == Operator.GreaterThan || scanner.GetOperator(token) == Operator.LessThan)))
            {
                string qualifier = string.Empty;
                if (token.Type == TokenType.Identifier)
                {
                    qualifier = scanner.GetIdentifier(token);	//N, P, P0, P1
                }
                else if (scanner.GetOperator(token) == Operator.GreaterThan)
                {
                    qualifier = "S";
                }
                else if (scanner.GetOperator(token) == Operator.LessThan)
                {
                    qualifier = "R";
                }

                if (string.Compare(qualifier, "T", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    sb.Append(Common.GetCompileErrorPragma("Error_QualifierNotDefined", sfcaa.Qualifier.Id, qualifier));
                }
                else
                {
					string stQualifier = qualifier;
					// S and R use members named S0 and R0, so s becomes s0. Any other qualifier,
					// such as N or P, is used as written.
					if (string.Compare(qualifier, "S", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(qualifier, "R", StringComparison.OrdinalIgnoreCase) == 0)
					{
						stQualifier = qualifier + "0";
					}
                    
                    sb.AppendFormat("{{IF NOT defined(variable:{0}.AC.{1})}}\r\n\t", variableName, stQualifier);
                    sb.Append(Common.GetCompileErrorPragma("Error_QualifierNotDefined", sfcaa.Qualifier.Id, qualifier));
                    sb.AppendFormat("{{ELSE}}\r\n");
                    sb.AppendFormat("\t{0}.AC.{1} S= {2}.x;\r\n", variableName, stQualifier, _stCurrentStep);

                    scanner.GetNext(out token);
                    if (string.IsNullOrEmpty(strAct))
                    {
                        strAct = scanner.GetTokenText(token);
                    }

					if (token.Type != TokenType.EndOfStream)
                    {
                        if (token.Type == TokenType.IntegerConstant)
                        {
                            sb.AppendFormat("{{IF NOT hasattribute(variable:{0}.AC.{1}, 'TimeControlled')}}\r\n\t", variableName, stQualifier);
                            sb.Append(Common.GetCompileErrorPragma("Error_QualifierNotTimeControlled", sfcaa.Qualifier.Id, qualifier));
                            sb.AppendFormat("{{ELSE}}\r\n");
                            if(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,2,1,20))
                            {
                                sb.AppendFormat("\t{0}.AC.T := {1};\r\n", variableName, strAct);
                            }
                            else
                            {
                                sb.AppendFormat("\tIF {0}.x THEN\r\n", _stCurrentStep);
                                sb.AppendFormat("\t\t{0}.AC.T := {1};\r\n", variableName, strAct);
                                sb.AppendFormat("\tEND_IF\r\n");
                            }
                            sb.AppendFormat("{{END_IF}}\r\n");
                        }
                        else
                        {
                            // For any other parameter, a time-controlled qualifier requires it to
                            // be of type TIME and assigns it to `AC.T`. Otherwise the parameter is
                            // assigned to the member named after the qualifier with _P appended,
                            // e.g. N_P for N.
                            sb.AppendFormat("{{IF hasattribute(variable:{0}.AC.{1}, 'TimeControlled')}}\r\n", variableName, stQualifier);
                            sb.AppendFormat("\t{{IF NOT hastype(variable:{0}, TIME)}}\r\n\t\t", strAct);
                            sb.Append(Common.GetCompileErrorPragma("Error_QualifierNeedsTime", sfcaa.Qualifier.Id, qualifier));
                            sb.AppendFormat("\t{{ELSE}}\r\n");
                            if(!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,2,1,20))
                            {
                                sb.AppendFormat("\t\t{0}.AC.T := {1};\r\n", variableName, strAct);
                            }
                            else
                            {
                                sb.AppendFormat("\t\tIF {0}.x THEN\r\n", _stCurrentStep);
                                sb.AppendFormat("\t\t\t{0}.AC.T := {1};\r\n", variableName, strAct);
                                sb.AppendFormat("\t\tEND_IF\r\n");
                            }
                            sb.AppendFormat("\t{{END_IF}}\r\n");
                            sb.AppendFormat("{{ELSE}}\r\n");
                            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
                            {
                                sb.AppendFormat("\t{0}.AC.{1}_P := {2};\r\n", variableName, stQualifier, strAct);
                            }
                            else
                            {
                                sb.AppendFormat("\tIF {0}.x THEN\r\n", _stCurrentStep);
                                sb.AppendFormat("\t\t{0}.AC.{1}_P := {2};\r\n", variableName, stQualifier, strAct);
                                sb.AppendFormat("\tEND_IF\r\n");
                            }
                            sb.AppendFormat("{{END_IF}}\r\n");
                        }
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20))
                        {
                            IScanner exprScanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(strAct, false, false, false, false);
                            IParser2 parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(exprScanner) as IParser2;
                            Debug.Assert(parser != null);

                            IExpression exprParameter = parser.ParseExpression();
                            exprScanner.GetNext(out token);
							
							if (token.Type != TokenType.EndOfStream)
                            {
                                sb.Append(Common.GetErrorPragma("Error_OnlyOneParameterPerQualifierAllowed", sfcaa.Qualifier.Id));
                            }
                            
                            if (exprParameter == null)
                            {
                                sb.Append(Common.GetErrorPragma("Error_WrongQualifierParameter", sfcaa.Qualifier.Id, strAct));
                            }
                        }
                        else
                        {
                            // Older versions skip one token, and the check after this block
                            // reports any further token.
                            scanner.GetNext(out token);
                        }
                    }
                    else
                    {
                        // Without a parameter, a time-controlled qualifier reports that it needs a
                        // time, and a qualifier with a _P member reports that it needs a
                        // parameter.
                        sb.AppendFormat("{{IF hasattribute(variable:{0}.AC.{1}, 'TimeControlled')}}\r\n\t", variableName, stQualifier);
                        sb.Append(Common.GetCompileErrorPragma("Error_QualifierNeedsTime", sfcaa.Qualifier.Id, qualifier));
                        sb.AppendFormat("{{ELSE}}\r\n");
                        sb.AppendFormat("\t{{IF defined(variable:{0}.AC.{1}_P)}}\r\n\t\t", variableName, stQualifier);
                        sb.Append(Common.GetCompileErrorPragma("Error_QualifierNeedsParameter", sfcaa.Qualifier.Id, qualifier));
                        sb.AppendFormat("\t{{END_IF}}\r\n");
                        sb.AppendFormat("{{END_IF}}\r\n");
                    }
                    if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 20) && token.Type != TokenType.EndOfStream)
                    {
                        sb.Append(Common.GetErrorPragma("Error_OnlyOneParameterPerQualifierAllowed", sfcaa.Qualifier.Id));
                    }
                    // Closes the defined() check on the qualifier member.
                    sb.AppendFormat("{{END_IF}}\r\n");
                }
            }
            else if (token.Type != TokenType.EndOfStream)
            {
                sb.Append(Common.GetErrorPragma("Error_QualifierNotDefined", sfcaa.Qualifier.Id, strAct));
            }
            else		//nothing or empty string
            {
				// An empty qualifier reports Error_NoQualifier with the action's variable name.
				sb.Append(Common.GetErrorPragma("Error_NoQualifier", sfcaa.Qualifier.Id, variableName));
            }
        }


        /// <summary>
        /// Connects the open transitions to the jump target. If the label is in _branchLabels, each
        /// listed name gets its own step generator; otherwise the label itself is used as the step
        /// name. These generators hold only activation text and are linked as successors, without
        /// being added to _currentSteps or the container.
        /// </summary>
        public void VisitJump(ISFCJump sfcjump)
        {
            string stLabelName = Common.GetIdentifier(sfcjump.Name);

            if (_branchLabels.ContainsKey(stLabelName))
            {
                // Each listed name gets a separate generator, and every open transition is linked
                // to all of them.
                foreach (string s in _branchLabels[stLabelName])
                {
                    SFCGeneratorStep sfcgenerator = new SFCGeneratorStep();

                    LStringBuilder sbTransFlag = new LStringBuilder();
                    if (FlagUsed(Flags.Trans))
                    {
                        sbTransFlag.AppendFormat("\tSFCTrans := TRUE;\r\n");
                    }
                    if (FlagUsed(Flags.CurrentStep))
                    {
                        sbTransFlag.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", s);
                    }
                    string stFlags = sbTransFlag.ToString();

                    LStringBuilder sbAct = new LStringBuilder();
                    sbAct.AppendFormat("\t{0}._x := TRUE;\r\n", s);
                    sbAct.AppendFormat("\t{0}.t := t#0ms;\r\n", s);
                    sbAct.AppendFormat("\t{0}._t := TIME();\r\n", s);
                    sfcgenerator.Activation = sbAct.ToString();

                    foreach (SFCGeneratorTrans sfcgeneratorTrans in _currentTrans)
                    {
                        sfcgeneratorTrans.AddSuccessor(sfcgenerator);
                        sfcgeneratorTrans.Flags = stFlags;
                    }// foreach
                }// foreach
            }// if
            else
            {
                SFCGeneratorStep sfcgenerator = new SFCGeneratorStep();

                LStringBuilder sbTransFlag = new LStringBuilder();
                if (FlagUsed(Flags.Trans))
                {
                    sbTransFlag.AppendFormat("\tSFCTrans := TRUE;\r\n");
                }
                if (FlagUsed(Flags.CurrentStep))
                {
                    sbTransFlag.AppendFormat("\tSFCCurrentStep := '{0}';\r\n", stLabelName);
                }
                string stFlags = sbTransFlag.ToString();

                LStringBuilder sbAct = new LStringBuilder();
                sbAct.AppendFormat("\t{0}._x := TRUE;\r\n", stLabelName);
                sbAct.AppendFormat("\t{0}.t := t#0ms;\r\n", stLabelName);
                sbAct.AppendFormat("\t{0}._t := TIME();\r\n", stLabelName);
                sfcgenerator.Activation = sbAct.ToString();

                foreach (SFCGeneratorTrans sfcgeneratorTrans in _currentTrans)
                {
                    sfcgeneratorTrans.AddSuccessor(sfcgenerator);
                    sfcgeneratorTrans.Flags = stFlags;
                }// foreach
            }// else

            // No transition stays open after a jump, so nothing that follows links back to these
            // transitions.
            _currentTrans.Clear();
        }// VisitJump


        /// <summary>
        /// Visits the macro's segment in place, so its elements link to the open steps and
        /// transitions of the surrounding chain.
        /// </summary>
        public void VisitMacro(ISFCMacro sfcmacro)
        {
            sfcmacro.GetSegment().Accept(this);
        }// VisitMacro

        /// <summary>
        /// Queues a re-init for a local SFC action by setting __InitLocalActions and calling the
        /// action. A name used in several places is queued once per use.
        /// </summary>
        void GenerateLocalActionsReset(string stLocalAction)
        {
            if (_localSFCActions.Contains(stLocalAction))
            {
                _sbCallLocalActionsToInit.AppendFormat("\t__InitLocalActions := TRUE;\r\n");
                _sbCallLocalActionsToInit.AppendFormat("\t{0}();\r\n", stLocalAction);
            }
        }
        
        /// <summary>
        /// Wraps a transition name in its enabling condition. With Tip and TipMode, T1 gives ((T1)
        /// AND NOT SFCTipMode OR __SFCTipEdge); AND binds tighter than OR, so the tip edge passes
        /// even in tip mode while the normal condition is blocked. Tip alone gives ((T1) OR
        /// __SFCTipEdge), and no Tip gives (T1).
        /// </summary>
        private string GenerateTransCondition(string stTrans)
        {
            string sTransCondition;
            if (FlagUsed(Flags.Tip))
            {
                if (FlagUsed(Flags.TipMode))
                {
                    sTransCondition = String.Format("(({0}) AND NOT SFCTipMode OR __SFCTipEdge)", stTrans);
                }// if
                else
                {
                    sTransCondition = String.Format("(({0}) OR __SFCTipEdge)", stTrans);
                }// else
            }// if
            else
            {
                sTransCondition = String.Format("({0})", stTrans);
            }// else

            return sTransCondition;
        }// GenerateTransCondition


        /// <summary>
        /// Finishes the sections that depend on the whole chart. It writes the step-transition code
        /// from the generator tree, adds error resets to the init code and wraps that code in the
        /// SFCInit/SFCReset blocks. It then builds the pause, quit-error and SFCTrans statements.
        /// </summary>
        private void GeneratePendingElements()
        {
            // A fresh builder means _sbStepTransition holds only the generator output.
            _sbStepTransition = new LStringBuilder();
            _sfcGenerator.Generate(_sbStepTransition,false);

            // Error resets are added to _sbInitFlagCode before it is copied into the init/reset
            // blocks below, so they run on init and reset.
            if (FlagUsed(Flags.Error))
            {
                _sbInitFlagCode.AppendFormat("SFCError := FALSE;\r\n");
                if (FlagUsed(Flags.ErrorStep))
                {
                    _sbInitFlagCode.AppendFormat("SFCErrorStep := '';\r\n");
                }
                if (FlagUsed(Flags.ErrorPOU))
                {
                    _sbInitFlagCode.AppendFormat("SFCErrorPOU := '';\r\n");
                }
                if (Common.UseAnalyzationFeature == true)
                {
                    if (FlagUsed(Flags.SFCErrorAnalyzation))
                    {
                        _sbInitFlagCode.AppendFormat("SFCErrorAnalyzation := '';\r\n");
                    }
                    if (FlagUsed(Flags.SFCErrorAnalyzationTable))
                    {
                        _sbInitFlagCode.Append("FOR __AnalyzeExpressionTable.Index := 0 TO TABLE_UPPER_BOUND DO\r\n");
                        _sbInitFlagCode.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].name := ''; \r\n");
                        _sbInitFlagCode.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].address := ''; \r\n");
                        _sbInitFlagCode.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].comment := ''; \r\n");
                        _sbInitFlagCode.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].value := FALSE; \r\n");
                        _sbInitFlagCode.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].failed := FALSE; \r\n");
                        _sbInitFlagCode.Append("END_FOR\r\n");
                    }
                }
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
                {
                    if (FlagUsed(Flags.Init))
                    {
                        if (FlagUsed(Flags.Reset))
                        {
                            _sbInitResetFlag.AppendFormat("IF SFCInit OR SFCReset THEN\r\n");
                            _sbInitResetFlag.Append(_sbInitFlagCode);
                            _sbInitResetFlag.AppendFormat("\tIF SFCInit THEN\r\n");
                            _sbInitResetFlag.AppendFormat("\t\tRETURN;\r\n");
                            _sbInitResetFlag.AppendFormat("\tEND_IF\r\n");
                            _sbInitResetFlag.AppendFormat("END_IF\r\n");
                        }
                        else
                        {
                            _sbInitResetFlag.AppendFormat("IF SFCInit THEN\r\n");
                            _sbInitResetFlag.Append(_sbInitFlagCode);
                            _sbInitResetFlag.AppendFormat("\tRETURN;\r\n");
                            _sbInitResetFlag.AppendFormat("END_IF\r\n");
                        }
                    }
                    else if (FlagUsed(Flags.Reset))
                    {
                        _sbInitResetFlag.AppendFormat("IF SFCReset THEN\r\n");
                        _sbInitResetFlag.Append(_sbInitFlagCode);
                        _sbInitResetFlag.AppendFormat("END_IF\r\n");
                    }
                }
            }
			bool bLocalActionsAvailable = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0))
            {
                if (FlagUsed(Flags.Init))
                {
                    if (FlagUsed(Flags.Reset))
                    {
                        _sbInitResetFlag.AppendFormat("IF SFCInit OR SFCReset THEN\r\n");
                        _sbInitResetFlag.Append(_sbInitFlagCode);
						if (_sbCallLocalActionsToInit.Length > 0)
						{
							_sbInitResetFlag.Append(_sbCallLocalActionsToInit);
						}
						if (bLocalActionsAvailable)
						{
							_sbInitResetFlag.AppendFormat("\tIF SFCInit OR __InitLocalActions THEN\r\n");
							_sbInitResetFlag.Append("\t\t__InitLocalActions := FALSE;\r\n");
						}
						else
						{
							_sbInitResetFlag.AppendFormat("\tIF SFCInit THEN\r\n");
						}
                        _sbInitResetFlag.AppendFormat("\t\tRETURN;\r\n");
                        _sbInitResetFlag.AppendFormat("\tEND_IF\r\n");
                        _sbInitResetFlag.AppendFormat("END_IF\r\n");
                    }
                    else
                    {
                        _sbInitResetFlag.AppendFormat("IF SFCInit THEN\r\n");
                        _sbInitResetFlag.Append(_sbInitFlagCode);
						if (_sbCallLocalActionsToInit.Length > 0)
						{
							_sbInitResetFlag.Append(_sbCallLocalActionsToInit);
						}
						if (bLocalActionsAvailable)
						{
							_sbInitResetFlag.Append("\t__InitLocalActions := FALSE;\r\n");
						}
						_sbInitResetFlag.AppendFormat("\tRETURN;\r\n");
                        _sbInitResetFlag.AppendFormat("END_IF\r\n");
                    }
                }
                else if (FlagUsed(Flags.Reset))
                {
                    // Reset alone returns only if queued local action calls set
                    // __InitLocalActions; otherwise the cycle continues.
                    _sbInitResetFlag.AppendFormat("IF SFCReset THEN\r\n");
                    _sbInitResetFlag.Append(_sbInitFlagCode);
					if (_sbCallLocalActionsToInit.Length > 0)
					{
						_sbInitResetFlag.Append(_sbCallLocalActionsToInit);
					}
					if (bLocalActionsAvailable)
					{
						_sbInitResetFlag.AppendFormat("IF __InitLocalActions THEN\r\n");
						_sbInitResetFlag.Append("\t__InitLocalActions := FALSE;\r\n");
						_sbInitResetFlag.AppendFormat("\tRETURN;\r\n");
						_sbInitResetFlag.AppendFormat("END_IF\r\n");
					}
					_sbInitResetFlag.AppendFormat("END_IF\r\n");
                }
            }
            // SFCPause clears the error outputs, restarts the timers of non-initial steps and
            // returns, so none of the step or action sections emitted after it run while paused.
            if (FlagUsed(Flags.Pause))
            {
                _sbPauseFlag.AppendFormat("IF SFCPause THEN\r\n");
                if (FlagUsed(Flags.Error))
                {
                    _sbPauseFlag.AppendFormat("\tSFCError := FALSE;\r\n");
                }
                if (FlagUsed(Flags.ErrorStep))
                {
                    _sbPauseFlag.AppendFormat("\tSFCErrorStep := '';\r\n");
                }
                if (FlagUsed(Flags.ErrorPOU))
                {
                    _sbPauseFlag.AppendFormat("\tSFCErrorPOU := '';\r\n");
                }
                _sbPauseFlag.Append(_sbPauseFlagCode);
                _sbPauseFlag.AppendFormat("\tRETURN;\r\n");
                _sbPauseFlag.AppendFormat("END_IF\r\n");
            }
            if (FlagUsed(Flags.QuitError) && FlagUsed(Flags.Error))
            {
                _sbPauseFlag.AppendFormat("IF SFCQuitError THEN\r\n");
                _sbPauseFlag.AppendFormat("\tSFCError := FALSE;\r\n");
                if (FlagUsed(Flags.ErrorStep))
                {
                    _sbPauseFlag.AppendFormat("\tSFCErrorStep := '';\r\n");
                }
                if (FlagUsed(Flags.ErrorPOU))
                {
                    _sbPauseFlag.AppendFormat("\tSFCErrorPOU := '';\r\n");
                }
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) && Common.UseAnalyzationFeature == true)
                {
                    if (FlagUsed(Flags.SFCErrorAnalyzation))
                    {
                        _sbPauseFlag.AppendFormat("SFCErrorAnalyzation := '';\r\n");
                    }
                    if (FlagUsed(Flags.SFCErrorAnalyzationTable))
                    {
                        _sbPauseFlag.Append("FOR __AnalyzeExpressionTable.Index := 0 TO TABLE_UPPER_BOUND DO\r\n");
                        _sbPauseFlag.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].name := ''; \r\n");
                        _sbPauseFlag.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].address := ''; \r\n");
                        _sbPauseFlag.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].comment := ''; \r\n");
                        _sbPauseFlag.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].value := FALSE; \r\n");
                        _sbPauseFlag.Append("\tSFCErrorAnalyzationTable[__AnalyzeExpressionTable.Index].failed := FALSE; \r\n");
                        _sbPauseFlag.Append("END_FOR\r\n");
                    }
                }
                _sbPauseFlag.Append(_sbPauseFlagCode);
                _sbPauseFlag.AppendFormat("\tRETURN;\r\n");
                _sbPauseFlag.AppendFormat("END_IF\r\n");
            }

            // SFCTrans is reset early in each cycle, before the transition flag text can set it
            // again.
            if (FlagUsed(Flags.Trans))
            {
                _sbTransFlag.AppendFormat("SFCTrans := FALSE;\r\n");
            }
        }// GeneratePendingElements

        #region Flags

        /// <summary>
        /// Reads a flag's Use setting from the SFCProperty; every flag-dependent choice in this
        /// class goes through this method.
        /// </summary>
        private bool FlagUsed(Flags flag)
        {
            return _property.GetFlagData(flag).Use;
        }// FlagUsed

        private void AddFlagMessages(LStringBuilder sb, Flags flag)
        {
			string sFlagName;
			string sFlagType;
            if (FlagUsed(flag))
            {
				sFlagName = FlagDefinition.FLAGS_VARIABLE[(int)flag];
				string stFlagType = FlagDefinition.FLAGS_VARIABLE_TYPE[(int)flag];
				const string USED_CURRENT_STEP_INDEX_REPLACEMENT = "###";
				// Each ### in the flag type text is replaced by CURRENT_STEPS_UPPER_BOUND, so with
				// a bound of 9 the checked type contains 9 in that place.
				sFlagType = stFlagType.Replace(USED_CURRENT_STEP_INDEX_REPLACEMENT, Common.CURRENT_STEPS_UPPER_BOUND.ToString());
                sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", sFlagName);
                sb.AppendFormat("\t{{IF NOT hastype(variable:{0}, {1}, FALSE)}}\r\n\t\t", sFlagName, sFlagType);
                sb.Append(Common.GetCompileErrorPragma("Error_ImpVarHasWrongType", sFlagName, sFlagType));
				sb.AppendFormat("\t\t;\r\n\t{{END_IF}}\r\n");
                
				sb.AppendFormat("{{ELSE}}\r\n\t");
                sb.Append(Common.GetCompileErrorPragma("Error_ImpVarNotDefined", sFlagName));

                sb.AppendFormat("\t;\r\n{{END_IF}}\r\n");
            }
            else
            {
				sFlagName = FlagDefinition.FLAGS_VARIABLE[(int)flag];
				sb.AppendFormat("{{IF defined(variable:{0})}}\r\n", sFlagName);
                sb.AppendFormat("\t{{IF NOT hasattribute(variable:{0}, 'ignore-duplicate')}}\r\n", sFlagName);
                sb.Append(Common.GetCompileWarningPragma("Warning_ImpVarDisabled", sFlagName));
				sb.AppendFormat("\t\t;\r\n\t{{END_IF}}\r\n");

                sb.AppendFormat("{{END_IF}}\r\n");
            }
        }// AddFlagMessages

        #endregion
    }// SFCImplementationsCollector
}// PELTELOR.ElreVia.SFCObject
