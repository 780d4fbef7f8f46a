using System;
using PELTELOR.ElreVia;
using System.Diagnostics;
using LSObjects = PELTELOR.ElreVia.Core.Objects;
using LSCompiler = PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{       

    /// <summary>
	/// Class <c>SFCErrorCollector</c> is used in the syntax check.
	/// </summary>
	/// <remarks>
	/// It is an object of the type ISFCElementVisitor.
	/// </remarks>
	internal class SFCErrorCollector : ISFCElementVisitor 
	{
		public SFCErrorCollector(ISFCImplementationObject impl, string stPOU, LSObjects.IMetaObject owner) 
		{
			m_impl = impl;
			m_stPou = Common.GetIdentifier(stPOU);
            m_owner = owner;
		}

		/// <summary>
		/// Another pass to check the entire SFC
		/// </summary>
		/// <remarks>
		/// For now, only syntactic steps are performed here:
		///		- step labels of sub objects conflicting with this POU
		///		- missing or multiple init steps
		///		- jumps to non-existent labels
		/// </remarks>
		public void CheckForGlobalErrors() 
		{
            if (m_owner != null)
            {
                // Labels of this POU are gathered first, and labels of child SFC implementations
                // are merged in afterwards. A child label that is already present raises a
                // conflict error; otherwise it is added, so that later children are also checked
                // against earlier ones.
                LDictionaryCI<string> thisPOULabels = new LDictionaryCI<string>();
                SFCStepLabelCollector thisPOUVisitor = new SFCStepLabelCollector(m_owner.Name, thisPOULabels);
                m_impl.Root.Accept(thisPOUVisitor);
                foreach(System.Guid guidChild in m_owner.SubObjectGuids)
                {
                    LSObjects.IMetaObjectStub stubChild = APEnvironment.ObjectMgr.GetMetaObjectStub(m_owner.ProjectHandle, guidChild);
                    Type[] childTypes = stubChild.EmbeddedObjectTypes;
                    for(int i=0; i < childTypes.Length; i++)
                    {
                        if(typeof(ISFCImplementationObject).IsAssignableFrom(childTypes[i]))
                        {
                            ISFCImplementationObject sfcChild = APEnvironment.ObjectMgr.GetObjectToRead(m_owner.ProjectHandle, guidChild).Object.EmbeddedObjects[i] as ISFCImplementationObject;
                            LDictionaryCI<string> childLabels = new LDictionaryCI<string>();
                            SFCStepLabelCollector ChildVisitor = new SFCStepLabelCollector(stubChild.Name, childLabels);
                            sfcChild.Root.Accept(ChildVisitor);
                            foreach(System.Collections.Generic.KeyValuePair<string, string>kv in childLabels)
                            {
                                if(thisPOULabels.ContainsKey(kv.Key))
                                {
                                    m_sb.Append(Common.GetErrorPragma("Error_StepConflictInAction", m_impl.IDVOID, 
                                        new string[]{stubChild.Name, kv.Key, thisPOULabels[kv.Key]}));
                                }
                                else
                                {
                                    thisPOULabels.Add(kv.Key, kv.Value);
                                }
                            }
                            // Only the first embedded SFC implementation of each child object is
                            // checked.
                            break;
                        }
                    }
                }
            }

            if (m_bFirst) 
			{
				// warning: empty SFC-POU
				m_sb.Append(Common.GetWarningPragma("Warning_EmptySFC",m_impl.IDVOID));
			}

			if (!m_bFirst) 
			{
				if (m_initSteps.Count <= 0) 
				{
					// error: no init step at all
					m_sb.Append(Common.GetErrorPragma("Error_NoInitStep", m_impl.IDVOID));
				}
				else 
				{
					// The first init step is accepted, and every later one is reported at its own
					// id. An empty chart skips the init-step checks altogether, because m_bFirst
					// is still true.
					for (int i=1; i<m_initSteps.Count; i++) 
					{
						ISFCStep sfcstep = m_initSteps[i];
						if (sfcstep!=null) 
						{
							// error: more than one init step
							m_sb.Append(Common.GetErrorPragma("Error_MultipleInitSteps", sfcstep.Id));
						}
					}
				}
			}

			foreach (ISFCJump sfcjump in m_jumps) 
			{
				// Jumps are resolved only here, after the whole chart has been visited, so a jump
				// may point forward to a label defined later.
				if (!m_labels.ContainsKey(Common.GetIdentifier(sfcjump.Name))) 
				{
					// error: jump to non-existent label
					m_sb.Append(Common.GetErrorPragma("Error_UndefinedLabel", sfcjump.Id, new string[]{sfcjump.Name.Value.Value} ));
				}
			}
		}

		/// <summary>
		/// Read errors
		/// </summary>
		public string Errors 
		{
			get 
			{
				return m_sb.ToString();
			}
		}
		/// <summary>
		/// Read warnings
		/// </summary>
		public string Warnings 
		{
			get 
			{
				return m_sbWarnings.ToString();
			}
		}

		/// <summary>
		/// Processing step labels
		/// </summary>
		/// <param name="element">element to be processed</param>
		/// <remarks>
		/// - test of the identifiers, to which a label is given
		/// - test of duplicate identifiers
		/// </remarks>
		private void ProcessLabelElement(ISFCElement element) 
		{
			Debug.Assert(element!=null);
			ISFCAttribute attribute = null;

			if (element is ISFCStep) 
			{
				attribute = element.Name;
			}
			else if (element is ISFCMacro) 
			{
				attribute = element.Name;
			}
			else if (element is ISFCBranch && ((ISFCBranch)element).Parallel) 
			{
				attribute = element.Name;
			}
			if (attribute!=null) 
			{
				string label = Common.GetIdentifier(attribute);
				if (label.Length>0) 
				{
					// the attribute has a label
					if (m_labels.ContainsKey(label)) 
					{
						// some element uses a label already
						m_sb.Append(Common.GetErrorPragma("Error_LabelAlreadyDefined", element.Id, new string[] {attribute.Value.Value}));
						// On a duplicate label the first owner of the label is kept in m_labels.
						return;
					}
					m_labels[label] = attribute;
				}
			}
		}

		/// <summary>
		/// Processing step- and transition function
		/// </summary>
		/// <param name="element">element to verify</param>
		/// <remarks>
		/// Different situations are checked in this routine:
		/// - order; alternations hat to start with a step, ends with a transition
		/// - order; parallel branch has to start and end with steps
		/// </remarks>
		private void ProcessStepTransitionElement(ISFCElement element) 
		{
			Debug.Assert(element!=null);

			if (Common.IsStepElement(element)) 
			{
				// a "Transition" (e.g. ISFCTransition, ISFCBranchOrTransition) 
				// is needed before a ISFCStep
				if (!m_bTransitionElement) 
				{
					// m_bFirstInBranch tells apart an element that opens a branch segment, which
					// gets the branch-specific message, from one inside a plain sequence.
					if (m_bFirstInBranch) 
					{
						m_sb.Append(Common.GetErrorPragma("Error_AlternativeNeedsTransition", element.Id));
					}
					else 
					{
						m_sb.Append(Common.GetErrorPragma("Error_StepNeedsTransition", element.Id));
					}
				}
			}
			else 
			{
				// a ISFCStep is needed before any "Transition"
				if (!m_bStepElement) 
				{
					if (m_bFirstInBranch) 
					{
						m_sb.Append(Common.GetErrorPragma("Error_SimultaneousNeedsStep", element.Id));
					}
					else 
					{
						m_sb.Append(Common.GetErrorPragma("Error_TransitionNeedsStep", element.Id));
					}
				}
			}
		}

		private void SetCurrenElementType(ISFCElement element) 
		{
			Debug.Assert(element!=null);
			// we saw now this element, so the next one has to match this one
			m_bStepElement = Common.IsStepElement(element);
			m_bTransitionElement = Common.IsTransitionElement(element);
		}

		/// <summary>
		/// Processing steps
		/// </summary>
		/// <param name="step">Step to process</param>
		/// <remarks>
		/// - keeping our hands off initial steps
		/// - checking: initial step is not within a parallel branch
		/// </remarks>
		private void ProcessStep(ISFCStep step) 
		{
			Debug.Assert(step!=null);
			if (step.InitStep) 
			{
				// remember this step
				m_initSteps.Add(step);
				if (m_bParallel) 
				{
					// this initial step is within a parallel branch
					m_sb.Append(Common.GetErrorPragma("Error_InitStepNotInParallelBranch", step.Id));
				}
			}
		}

		/// <summary>
		/// process jumps
		/// </summary>
		/// <param name="jump">jump to process</param>
		/// <remarks>
		/// - leave them for later scrutiny
		/// - test of position of jumps within a segment: they have to be the last element of the segment
		/// </remarks>
		private void ProcessJump(ISFCJump jump) 
		{
			Debug.Assert(jump!=null);
			// remember for later
			m_jumps.Add(jump);

			ISFCContainer parent = m_impl.GetElement(m_impl.FindItem(jump.IdParent)) as ISFCContainer;
			if (parent != null) 
			{
				// m_iElement is the index within the enclosing segment. A jump at any index below
				// Count-1 is followed by something and is reported.
				if (m_iElement >= 0 && m_iElement < parent.Count-1) 
				{
					// Error: jump not at end of branch
					m_sb.Append(Common.GetErrorPragma("Error_JumpOnlyAtEndOfBranch", jump.Id));
				}
			}
		}
		#region ISFCElementVisitor Members

        public void VisitBranch(ISFCBranch sfcbranch)
		{
			if (m_bFirst) 
			{
				if (!sfcbranch.Parallel) 
				{
					m_sb.Append(Common.GetErrorPragma("Error_HasToStartWithStep", sfcbranch.Id));
				}
			}
			CheckIdentifier(sfcbranch.Name, true);
			// Clearing the flag before the segments are visited means only the outermost element
			// of the chart can raise the start-with-step error; nested elements never see it set.
			m_bFirst = false;
			// The enclosing segment is captured now because visiting the inner segments overwrites
			// m_currentSegment, and the repair check after the loop looks up the element that
			// follows this branch in the outer segment.
			ISFCSegment path = m_currentSegment;
			ProcessLabelElement(sfcbranch);
			ProcessStepTransitionElement(sfcbranch);

			bool bOldParallel = m_bParallel;
			m_bParallel = bOldParallel || sfcbranch.Parallel;
			// A parallel branch is entered after a transition, so its segments must start with a
			// step; an alternative branch is entered after a step, so its segments must start with
			// a transition. The two flags are always set opposite.
			m_bStepElement = sfcbranch.Parallel ? false : true;
			m_bTransitionElement = m_bStepElement ? false : true;
			bool bIllegalThis = false;
			bool bIllegalNext = false;
			bool bValidInbetween = false;
			ISFCStep stepInBranchFirst = null;
			int iOldElement = m_iElement;
			for (int i=0;i<sfcbranch.SegmentCount;i++) 
			{
				// remember current element
				m_iElement = i;
				// Each segment starts from the same entry state, so the flags are saved here and
				// restored after the segment instead of carrying the state of one segment into the
				// next.
				bool iOldStepElement = m_bStepElement;
				bool iOldTransElement = m_bTransitionElement;
				this.m_bFirstInBranch = true;
				ISFCSegment segment = sfcbranch.GetSegment(i);
				// process branch
				((ISFCElement)segment).Accept(this);
				if (segment.ElementCount > 0) 
				{
					if (sfcbranch.Parallel) 
					{
						if (!m_bStepElement) 
						{
							// error, last element in a parallel branch must be a step
							ISFCElement last = segment.GetElement(segment.ElementCount-1);
							m_sb.Append(Common.GetErrorPragma("Error_SimultaneousNeedsStep", last.Id));

							// an alternative branch at the end of the parallel branch is reparable,
							// if its first segment ends with a step, its last segment and all
							// segments in between end with a jump
							ISFCBranch lastAsBranch = last as ISFCBranch;
							// Only this shape goes into m_reparableStepsCase2: an alternative
							// branch with at least two segments whose first segment has more than
							// one element and ends in a step, whose last segment ends in a jump,
							// and whose middle segments all end in jumps. bValidInner turns true
							// as soon as one middle segment does not end in a jump.
							if (lastAsBranch != null && !lastAsBranch.Parallel) 
							{
								if (lastAsBranch.SegmentCount > 1) 
								{
									ISFCSegment firstSegment = lastAsBranch.GetSegment(0);
									ISFCSegment lastSegment = lastAsBranch.GetSegment(lastAsBranch.SegmentCount-1);
									bool bValidInner = false;
									for (int j=1; j<lastAsBranch.SegmentCount-1; j++) 
									{
										ISFCSegment innerSegment = lastAsBranch.GetSegment(j);
										if (!(innerSegment.GetElement(innerSegment.ElementCount-1) is ISFCJump)) 
										{
											bValidInner = true;
											break;
										}
									}
									ISFCStep firstStep = firstSegment.GetElement(firstSegment.ElementCount-1) as ISFCStep;
									ISFCJump lastJump = lastSegment.GetElement(lastSegment.ElementCount-1) as ISFCJump;
									if (firstStep != null && lastJump != null && !bValidInner && firstSegment.ElementCount > 1) 
									{
										m_reparableStepsCase2.Add(firstStep);
									}
								}
							}
						}
					}
					else 
					{
						ISFCElement last = segment.GetElement(segment.ElementCount-1);
						if (!m_bTransitionElement && !(last is ISFCJump)) 
						{
							// error, last element in a alternative branch must be a transition
							m_sb.Append(Common.GetErrorPragma("Error_AlternativeNeedsTransition", last.Id));
							if (i==0) 
							{
							    bIllegalThis = true;
							}
						}
						// The range stops at SegmentCount-2 inclusive, so every segment between the
						// first and the last is tested. With 4 segments indices 1 and 2
						// are tested.
						if (!(last is ISFCJump) && i>0 && i<sfcbranch.SegmentCount-1) 
						{
						    bValidInbetween = true;
						}
						if (last is ISFCJump && i==sfcbranch.SegmentCount-1) 
						{
						    bIllegalNext = true;
						}
						if (last is ISFCStep && i==0 && segment.ElementCount>1) 
						{
						    stepInBranchFirst = last as ISFCStep;
						}
					}
				}
				// return to initial element status
				m_bStepElement = iOldStepElement;
				m_bTransitionElement = iOldTransElement;
			}

            // Nesting is restored so that an init step after this branch is judged by the
            // enclosing level only.
            m_bParallel = bOldParallel;
			m_bFirstInBranch = false;
			
			// resume index
			m_iElement = iOldElement;
			// Case 1 and case 3 apply only when the first segment lacks a closing transition, the
			// last segment ends in a jump, no counted middle segment ends without a jump, and an
			// element follows this branch in the enclosing segment. A following transition makes
			// case 1; a following alternative branch makes case 3, which also needs a first
			// segment of more than one element that ends in a step.
			if (bIllegalThis && bIllegalNext && !bValidInbetween && path.ElementCount > m_iElement+1) 
			{
				ISFCElement sfcelem = path.GetElement(m_iElement + 1);
				if (sfcelem is ISFCTransition) 
				{
					m_reparableTransitionsCase1.Add(sfcelem as ISFCTransition);
				}
				else if (sfcelem is ISFCBranch && !(sfcelem as ISFCBranch).Parallel
					&& stepInBranchFirst != null) 
				{
					m_reparableStepsCase3.Add(stepInBranchFirst);
				}
			}
			// set status including current element
			SetCurrenElementType(sfcbranch);
		}

        public void VisitTransition(ISFCTransition sfctrans)
		{
			if (m_bFirst) 
			{
				m_sb.Append(Common.GetErrorPragma("Error_HasToStartWithStep", sfctrans.Id));
			}
			ProcessStepTransitionElement(sfctrans);
			SetCurrenElementType(sfctrans);
			m_bFirst = false;
			m_bFirstInBranch = false;
		}

        public void VisitSegment(ISFCSegment sfcsegment)
		{
			// remember our index
			int iOldElement = m_iElement;

			if (m_bFirst) 
			{
				SFCFinalElementFinder finder = new SFCFinalElementFinder();
				((ISFCElement)sfcsegment).Accept(finder);
				ISFCElement lastelement = finder.LastElement;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,2,1,1))
				{
					if (lastelement != null) 
					{
						SFCVirtualJumpFinder jumpfinder = new SFCVirtualJumpFinder();
						lastelement.Accept(jumpfinder);
						if (!jumpfinder.IsJump) 
						{
							m_sbWarnings.Append(Common.GetWarningPragma("Warning_LastElementNoJump", lastelement.Id));
						}
					}
				}
				else
				{
					if (! (lastelement is ISFCJump) && lastelement != null) 
					{
						m_sbWarnings.Append(Common.GetWarningPragma("Warning_LastElementNoJump", lastelement.Id));
					}
				}
				
			}

			m_currentSegment = sfcsegment;
			// process the segment
			for (int i=0;i<sfcsegment.ElementCount;i++) 
			{
				m_iElement = i; 
				((ISFCElement)sfcsegment.GetElement(i)).Accept(this);
                // On newer compilers m_currentSegment is reset after each child, because visiting
                // a nested branch leaves it pointing at an inner segment.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
                    m_currentSegment = sfcsegment;
			}
			// restore our index
			m_iElement = iOldElement;
		}

        public void VisitStep(ISFCStep sfcstep)
		{
			// check our identifier
			string identifier = CheckIdentifier(sfcstep.Name, false);
			
			string identifierAction;
			identifierAction = CheckIdentifier(sfcstep.MainAction, true);
			// Only the first attribute that uses an action name is stored. Every use that collides
			// with a step name is reported, though only against steps already visited; steps seen
			// later are caught in the step-identifier checks below.
			if (!string.IsNullOrEmpty(identifierAction) && !m_stepActions.ContainsKey(identifierAction)) 
			{
				m_stepActions[identifierAction] = sfcstep.MainAction;
			}
			if (!string.IsNullOrEmpty(identifierAction) && m_steps.ContainsKey(identifierAction))
			{
				m_sb.Append(Common.GetErrorPragma("Error_ActionStepConflict", sfcstep.MainAction.Id,
					new string[]{identifierAction}));
			}
			identifierAction = CheckIdentifier(sfcstep.EntryAction, true);
			if (!string.IsNullOrEmpty(identifierAction) && !m_stepActions.ContainsKey(identifierAction)) 
			{
				m_stepActions[identifierAction] = sfcstep.EntryAction;
			}
			if (!string.IsNullOrEmpty(identifierAction) && m_steps.ContainsKey(identifierAction))
			{
				m_sb.Append(Common.GetErrorPragma("Error_ActionStepConflict", sfcstep.EntryAction.Id,
					new string[]{identifierAction}));
			}
			identifierAction = CheckIdentifier(sfcstep.ExitAction, true);
			if (!string.IsNullOrEmpty(identifierAction) && !m_stepActions.ContainsKey(identifierAction)) 
			{
				m_stepActions[identifierAction] = sfcstep.ExitAction;
			}
			if (!string.IsNullOrEmpty(identifierAction) && m_steps.ContainsKey(identifierAction))
			{
				m_sb.Append(Common.GetErrorPragma("Error_ActionStepConflict", sfcstep.ExitAction.Id,
					new string[]{identifierAction}));
			}

			// CheckIdentifier returns null for an invalid name, so such a step is not entered into
			// the step table. Only the first conflict found is reported, and the step is stored
			// only when it has no conflict at all.
			if (identifier != null) 
			{
				if (m_actions.ContainsKey(identifier))
				{
					ISFCActionAssociation sfcaa = m_actions[identifier];
					m_sb.Append(Common.GetErrorPragma("Error_ActionStepConflict", sfcaa.Id,
						new string[]{identifier}));
				}
				else if(m_stepActions.ContainsKey(identifier))
				{
					ISFCAttribute sfca = m_stepActions[identifier];
					m_sb.Append(Common.GetErrorPragma("Error_ActionStepConflict", sfca.Id,
						new string[]{identifier}));
				}
				else if (m_actionVars.ContainsKey(identifier))
				{
                    ISFCActionAssociation sfcaa = m_actionVars[identifier];
					m_sb.Append(Common.GetErrorPragma("Error_ActionVarStepConflict", sfcaa.Id,
						new string[]{identifier}));

				}
					// store the steps for duplicate checks
				else if (!m_steps.ContainsKey(identifier)) 
				{
					m_steps[identifier] = sfcstep;
				} 
			} 

			ProcessLabelElement(sfcstep);
			ProcessStep(sfcstep);
			ProcessStepTransitionElement(sfcstep);
			SetCurrenElementType(sfcstep);

			// loop over all associated actions
			for (int i=0;i<sfcstep.ActionCount;i++) 
			{
				ISFCActionAssociation sfcactionassoc = sfcstep.GetActionAssociation(i);
				((ISFCElement)sfcactionassoc).Accept(this);
			}
			m_bFirst = false;
			m_bFirstInBranch = false;
		}

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			// check the identifier
			string identifier = CheckIdentifier(sfcaa.Name, false);
			if (identifier != null) 
			{
				string variableId = sfcaa.VariableName;
	
				// Both the action name and its variable name are compared against step names, and
				// only the first conflict is reported.
				if (m_steps.ContainsKey(identifier))
				{
					m_sb.Append(Common.GetErrorPragma("Error_ActionStepConflict", sfcaa.Id,
						new string[]{identifier}));
				}
				else if(m_steps.ContainsKey(variableId))
				{
					m_sb.Append(Common.GetErrorPragma("Error_ActionVarStepConflict", sfcaa.Id,
						new string[]{variableId}));
				}
				else
				{
					// check if this association references an existing action
					// if so, check that the symbol attribute is the same
					ISFCActionAssociation sfcaafirst = null;
					if (m_actions.TryGetValue(identifier, out sfcaafirst)) 
					{
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,5,8,0))
						{
							// evaluate symbol attribute
							string symbolToUpper = sfcaafirst.Symbol.Value.Value;
							string symbolUsed = sfcaa.Symbol.Value.Value;
							if (symbolToUpper != symbolUsed)
							{
								m_sbWarnings.Append(Common.GetWarningPragma("Warning_InconsistentAccessRights", sfcaafirst.Id,
									new object[]{identifier, sfcaafirst.Symbol.Value.SymbolicValue}));
								m_sbWarnings.Append(Common.GetWarningPragma("Warning_InconsistentAccessRights", sfcaa.Id,
									new object[]{identifier, sfcaa.Symbol.Value.SymbolicValue}));
							}
						}
					}
					else
					{
						m_actions[identifier] = sfcaa;
					}
					if (!m_actionVars.ContainsKey(variableId))
					{
						// store the actions for duplicate checks
						m_actionVars[variableId] = sfcaa;
					} 
				}

			} 
			
		}

        public void VisitJump(ISFCJump sfcjump)
		{
			// don't need the identifier right now
			// so only check for complete initialisation, i.e. no empty labels
			CheckIdentifier(sfcjump.Name, false);
			if (m_bFirst) 
			{
				// error; jump on first element
				m_sb.Append(Common.GetErrorPragma("Error_HasToStartWithStep", sfcjump.Id));
			}

			ProcessJump(sfcjump);
			ProcessStepTransitionElement(sfcjump);
			SetCurrenElementType(sfcjump);
			m_bFirst = false;
			m_bFirstInBranch = false;
		}

        public void VisitMacro(ISFCMacro sfcmacro)
		{
			// evaluate identifier
			CheckIdentifier(sfcmacro.Name, false);
			// check for several elements with the same identifier
			ProcessLabelElement(sfcmacro);

			// empty macros
			ISFCSegment macroSegment = sfcmacro.GetSegment();
			if (macroSegment.ElementCount <= 0) 
			{
				m_sbWarnings.Append(Common.GetWarningPragma("Warning_EmptyMacro", sfcmacro.Id, new object[]{sfcmacro.Name.Value.Value}));
			}
			((ISFCElement)macroSegment).Accept(this);
		}

		/// <summary>
		/// check for valid identifier
		/// </summary>
		/// <param name="attribute">The attribute to check</param>
		/// <param name="bAllowEmpty">determines whether empty labels are OK</param>
		/// <returns>The identifier</returns>
		/// <remarks>
		/// Used to check the validity of attributes and simultaneously
		/// to extract the identifier.
		/// </remarks>
		protected string CheckIdentifier(ISFCAttribute attribute, bool bAllowEmpty) 
		{
			// default: return null for invalid
			string identifier = null;
			
			// The attribute text must parse as one operand with nothing left after it. Empty or
			// unparsable text returns null, and it is reported unless bAllowEmpty is set and no
			// operand was found.
			LSCompiler.IScanner scan = ((LSCompiler.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(attribute.Value.Value,false,false,false,false);
			scan.AllowMultipleUnderlines = true; 
			LSCompiler.IParser parse = ((LSCompiler.ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scan);
			Debug.Assert(parse!=null);
			
			LSCompiler.IExpression expr = parse.ParseOperand();
			
			// check for remaining tokens
			LSCompiler.IToken next;
			scan.GetNext(out next);
			if (expr == null && bAllowEmpty) 
			{
				return identifier;
			}

            // we accept global variable references like .MyGlobal and 
            // call expressions for backwards compatibility
            // The operand has to be the whole text of the attribute
            if (expr != null && next.Type == LSCompiler.TokenType.EOF)
            {
                if (expr is LSCompiler.IVariableExpression ||
                    expr is LSCompiler.ICompoAccessExpression ||
                    expr is LSCompiler.ICallExpression ||
                    expr is LSCompiler.IIndexAccessExpression ||
                    expr is LSCompiler.IGlobalScopeExpression)
                {
                    // The returned identifier is the trimmed raw text, not a form normalised by
                    // the parser.
                    identifier = attribute.Value.Value.Trim();
                    return identifier;
                }
            }

			ISFCElement element = m_impl.GetElement(attribute);
			m_sb.Append(Common.GetErrorPragma("Error_StepMacroLabelNoIdentifier",element.Id, new string[] { Common.EscapeIdentifier(attribute.Value.Value) }));

            return identifier;
		}

        public ISFCTransition[] ReparableTransitions
        {
            get { return this.m_reparableTransitionsCase1.ToArray(); }
        }

        public ISFCStep[] ReparableSteps
        {
            get { return this.m_reparableStepsCase2.ToArray(); }
        }

        public ISFCStep[] ReparableStepsCase3
        {
            get { return this.m_reparableStepsCase3.ToArray(); }
        }
		#endregion

		#region private members
		/// <summary>
		/// Stays true until the first step, branch, transition or jump has been visited, so it also
		/// marks a chart with no elements.
		/// </summary>
		bool m_bFirst = true;

		bool m_bFirstInBranch;
		bool m_bParallel;
		string m_stPou;

		/// <summary>
		/// Both flags start as true so that the first element of the chart passes the order check;
		/// its start is judged by m_bFirst instead.
		/// </summary>
		bool m_bTransitionElement = true;
		bool m_bStepElement = true;
		ISFCImplementationObject m_impl;
		LSObjects.IMetaObject m_owner = null;
		int m_iElement;

		// error messages
		Utilities.LStringBuilder m_sb = new Utilities.LStringBuilder();

		// Warnings
		Utilities.LStringBuilder m_sbWarnings = new Utilities.LStringBuilder();
		
		LDictionaryCI<ISFCAttribute> m_labels = new LDictionaryCI<ISFCAttribute>();
		Utilities.LList<ISFCJump>m_jumps = new Utilities.LList<ISFCJump>();

		Utilities.LList<ISFCStep> m_initSteps = new Utilities.LList<ISFCStep>();
		LDictionaryCI<ISFCStep> m_steps = new LDictionaryCI<ISFCStep>();
		LDictionaryCI<ISFCActionAssociation>m_actions = new LDictionaryCI<ISFCActionAssociation>();
		LDictionaryCI<ISFCAttribute>m_stepActions = new LDictionaryCI<ISFCAttribute>();
		LDictionaryCI<ISFCActionAssociation>m_actionVars = new LDictionaryCI<ISFCActionAssociation>();
        ISFCSegment m_currentSegment;
        Utilities.LList<ISFCTransition> m_reparableTransitionsCase1 = new Utilities.LList<ISFCTransition>();
        Utilities.LList<ISFCStep> m_reparableStepsCase2 = new Utilities.LList<ISFCStep>();
        Utilities.LList<ISFCStep> m_reparableStepsCase3 = new Utilities.LList<ISFCStep>();
        #endregion
	}
}
