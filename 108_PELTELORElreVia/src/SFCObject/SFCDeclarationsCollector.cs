/*
 * Walks an SFC element tree and builds the text of a VAR block declaring the hidden variables
 * behind it. Visits fill three builders, one each for action associations, steps and transitions,
 * and record a label list for each parallel divergence in _branches. Declarations and
 * FlagDeclarations then read these builders together with the SFCProperty flag settings and
 * compiler version checks. Because the properties assemble their text from what the visits have
 * collected so far, the tree must be visited before Declarations is read.
 */
using System;
using System.Collections;						// IEnumerator
using System.Diagnostics;						// Debug

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
	internal class SFCDeclarationsCollector : ISFCElementVisitor
	{
        private ISFCImplementationObject _impl;
		private LStringBuilder _sbSteps = new LStringBuilder();
		private LStringBuilder _sbTransitions = new LStringBuilder();
		private LStringBuilder _sbActions = new LStringBuilder();

		/// <summary>
		/// Records action associations by name so each is declared only once; the first one visited
		/// under a name is kept and later ones are skipped.
		/// </summary>
		private LDictionaryCI<ISFCActionAssociation> _actions = new LDictionaryCI<ISFCActionAssociation>();

		private string _stNamespace;
        private SFCProperty _property;

        /// <summary>
        /// Maps a parallel divergence's name to the list of labels SFCBranchLabelCollector finds at
        /// the start of its segments; exposed through BranchLabels.
        /// </summary>
        private LDictionaryCI<IList> _branches = new LDictionaryCI<IList>();
        public static readonly string TRANSITION_TMPVAR_POSTFIX = "\x005f\x005f";

        internal string AdditionalDeclarations { get; set; } = "";
		public SFCDeclarationsCollector(ISFCImplementationObject impl, string stNamespace, SFCProperty property)
        {
			_stNamespace = stNamespace;
            _impl = impl;
            _property = property;
		}
				
		/// <summary>
		/// Appends one declaration for element to sb, or nothing when the element has no variable
		/// name or GetVariableType returns null. bTmp adds TRANSITION_TMPVAR_POSTFIX to the name
		/// and drops the attribute lines, bIgnore adds an 'ignore-duplicate' attribute, and bInit
		/// gives the variable an initializer. Example: a step whose variable is Step1, with bInit
		/// set, yields the line Step1 : &lt;type&gt; := (_x := TRUE); after its attribute lines.
		/// </summary>
		private void AddDeclaration(ISFCElement element, bool bInit, bool bIgnore, bool bTmp, LStringBuilder sb)
		{
            string stTypeName = element.GetVariableType(_stNamespace);
            if (element.VariableName != null && stTypeName != null)
			{
                string stVarname = element.VariableName;
                if (stVarname == null)
				{
					return;
				}
                if (bTmp)
                {
                    stVarname += TRANSITION_TMPVAR_POSTFIX;
                }
                sb.Append("\t{attribute 'hide'}\r\n");   // Do not display these variables in code completion list
				if (bIgnore)
				{
					sb.Append("\t{attribute 'ignore-duplicate'}\r\n");	// Attribute is allowed at InitStructure declaration!
				}
                if (bTmp == false)
                {
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 10))
                    {
                        sb.Append("\t{attribute 'sfc-variable'}\r\n");
                    }

                    // The element must implement ISFCAttributeContainer, or this cast throws
                    // InvalidCastException. Only attributes whose value differs from their
                    // default, compared case-insensitively, are written, with identifier and
                    // symbolic value passed through Common.BuildIECString.
                    foreach (ISFCAttribute attrib in ((ISFCAttributeContainer)element).Attributes)
                    {
                        ISFCAttributeDescription desc = _impl.GetAttributeDescription(attrib.AttributeId);
                        if (string.Compare(attrib.Value.Value, attrib.Value.Default, StringComparison.OrdinalIgnoreCase) != 0)
                        {
                            // Implicit default values should not be generated
                            sb.AppendFormat("\t{{attribute {0} := {1}}}\r\n", 
                                Common.BuildIECString(desc.Identifier), 
                                Common.BuildIECString(attrib.Value.SymbolicValue));
                        }
                    }
                }
				if (bInit)
				{
                    sb.AppendFormat("\t{0} : {1} := (_x := TRUE);\r\n", stVarname, stTypeName);
				}
				else
				{
					sb.AppendFormat("\t{0} : {1};\r\n", stVarname, stTypeName);
				}
			}
		}

        /// <summary>
        /// Declares each flag whose property data has both Use and Declare set, in a fixed order,
        /// and CurrentSteps only for newer compilers. The two analysis variables, added when
        /// Common.UseAnalyzationFeature is on, are declared as soon as their flag's Use is set,
        /// while Declare only decides whether the 'ignore-duplicate' attribute precedes them.
        /// </summary>
        public string FlagDeclarations
        {
            get
            {
                LStringBuilder sb = new LStringBuilder();

                // Add flags variables
                AddFlagVariable(sb, Flags.EnableLimit);
                AddFlagVariable(sb, Flags.Error);
                AddFlagVariable(sb, Flags.Init);
                AddFlagVariable(sb, Flags.Reset);
                AddFlagVariable(sb, Flags.QuitError);
                AddFlagVariable(sb, Flags.Pause);
                AddFlagVariable(sb, Flags.Trans);
                AddFlagVariable(sb, Flags.ErrorStep);
                AddFlagVariable(sb, Flags.ErrorPOU);
                AddFlagVariable(sb, Flags.Tip);
                AddFlagVariable(sb, Flags.CurrentStep);
                AddFlagVariable(sb, Flags.TipMode);

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0))
                {
                    AddFlagVariable(sb, Flags.CurrentSteps);
                }

                // Add disconnected actions and transition extension variables
                if (Common.UseAnalyzationFeature)
                {
                    AddFlagVariable(sb, Flags.SFCErrorAnalyzation);
                    AddFlagVariable(sb, Flags.SFCErrorAnalyzationTable);


                    ISFCPropertyFlagData flag = _property.GetFlagData(Flags.SFCErrorAnalyzation);
                    if (flag.Use)
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) && flag.Declare)
                        {
                            // Attribute 'ignore-duplicate' is available in V3.5.5 SP6 update (25188) and further versions
                            sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
                        }
                        sb.Append("\t__AnalyzeExpression : AnalyzeExpression;\r\n");
                    }

                    flag = _property.GetFlagData(Flags.SFCErrorAnalyzationTable);
                    if (flag.Use)
                    {
                        if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) && flag.Declare)
                        {
                            // Attribute 'ignore-duplicate' is available in V3.5.5 SP6 update (25188) and further versions
                            sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
                        }
                        sb.Append("\t__AnalyzeExpressionTable : AnalyzeExpressionTable;\r\n");
                    }
                }

                return sb.ToString();
            }
        }

		/// <summary>
		/// Builds a new VAR block on each read, wrapped in {implicit on} and {implicit off}, in
		/// this order: flag variables, the tip variables, actions, steps, transitions, then helper
		/// variables gated by compiler version or flags, and finally AdditionalDeclarations.
		/// </summary>
		public string Declarations
		{
			get
            {
				LStringBuilder sb = new LStringBuilder();
                sb.Append("{implicit on}\r\nVAR\r\n");

                sb.Append(FlagDeclarations);

                // The following two declarations are required for generation of SFC Characterization
                if (FlagUsed(Flags.Tip))
                {
                    sb.Append("{attribute 'ignore-duplicate'}\r\n");
                    sb.Append("__SFCTipSave: BOOL\r\n;");
                    sb.Append("{attribute 'ignore-duplicate'}\r\n");
                    sb.Append("__SFCTipEdge: BOOL\r\n;");
                }
                

                // Add action association variables
				sb.Append(_sbActions);

                // Add step variables
				sb.Append(_sbSteps);

                // Add transition variables
				sb.Append(_sbTransitions);

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                {
                    sb.AppendLine("\t{attribute 'hide'}");
                    sb.AppendLine("\t{attribute 'ignore-duplicate'}");
                    sb.AppendLine("\t__InitLocalActions: BOOL;");
                }

                // Add one-time init and step update variables
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0) || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 80) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0)))
                {
                    sb.AppendLine("\t{attribute 'hide'}");
                    sb.AppendLine("\t{attribute 'ignore-duplicate'}");
                    sb.AppendLine("\t__OneTimeInit: BOOL := TRUE;");
                }

                // __i and __UpdateSteps are declared only when the CurrentSteps flag is used;
                // SFCGeneratorTrans sets __UpdateSteps to TRUE after each transition under the
                // same condition.
                if( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0) && _property.GetFlagData(Flags.CurrentSteps).Use)
                {
                    sb.AppendLine("\t{attribute 'hide'}");
                    sb.AppendLine("\t{attribute 'ignore-duplicate'}");
                    sb.AppendLine("\t__i: INT := 0;");
                    sb.AppendLine("\t{attribute 'hide'}");
                    sb.AppendLine("\t{attribute 'ignore-duplicate'}");
                    sb.AppendLine("\t__UpdateSteps: BOOL := TRUE;");
                }

                if (!string.IsNullOrEmpty(AdditionalDeclarations))
                {
                    sb.Append(AdditionalDeclarations);
                }

                sb.Append("END_VAR\r\n{implicit off}\r\n");
                
                return sb.ToString();
			}
		}

        public LDictionaryCI<IList> BranchLabels
        {
            get { return _branches; }
        }

		/// <summary>
		/// Only parallel branches get a label list, and only once per name: the collector is run on
		/// the branch itself and its list is stored under the branch's name value. Every branch,
		/// parallel or not, is then descended so the steps and transitions inside it are declared.
		/// </summary>
		public void VisitBranch(ISFCBranch sfcbranch)
		{
            if (sfcbranch.Parallel)
            {
                // Only declare labels for divergences, not convergences
                string stLbl = Common.GetIdentifier(sfcbranch.Name);
                if (!string.IsNullOrEmpty(stLbl) && !_branches.ContainsKey(stLbl))
                {
                    SFCBranchLabelCollector branchLabelCol = new SFCBranchLabelCollector();
                    sfcbranch.Accept(branchLabelCol);
                    _branches.Add(sfcbranch.Name.Value.Value, branchLabelCol.Labels);
                }
            }
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
			{
				sfcbranch.GetSegment(i).Accept(this);
			}
		}

		/// <summary>
		/// With CalcActiveTransOnly set, each transition gets a second, temporary variable named
		/// with TRANSITION_TMPVAR_POSTFIX and without attributes.
		/// </summary>
		public void VisitTransition(ISFCTransition sfctrans)
		{
            AddDeclaration(sfctrans, false, false, false, _sbTransitions);
            if (CalcActiveTransOnly)
            {
                AddDeclaration(sfctrans, false, false, true, _sbTransitions);
            }        
		}

		public void VisitSegment(ISFCSegment sfcsegment)
		{		
			for (int i = 0; i < sfcsegment.ElementCount; i++)
			{
				sfcsegment.GetElement(i).Accept(this);
			}
		}

		public void VisitStep(ISFCStep sfcstep)
		{
			// Only the initial step is declared with the TRUE initializer, and every step gets
			// 'ignore-duplicate'. Its action associations are visited afterwards, so their
			// declarations land in _sbActions.
			bool bInitDefault = sfcstep.InitStep;

			AddDeclaration(sfcstep, bInitDefault, true, false, _sbSteps);
			for (int i = 0; i < sfcstep.ActionCount; i++)
			{
				sfcstep.GetActionAssociation(i).Accept(this);
			}
		}

		public void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{									
			if (!_actions.ContainsKey(sfcaa.Name.Value.Value))
			{
				_actions[sfcaa.Name.Value.Value] = sfcaa;
				AddDeclaration(sfcaa, false, true, false, _sbActions);
			}						
		}

		public void VisitJump(ISFCJump sfcjump)
		{
		}

		public void VisitMacro(ISFCMacro sfcmacro)
		{
			sfcmacro.GetSegment().Accept(this);
		}

        // Add declaration of a flag variable
        void AddFlagVariable( LStringBuilder sb, Flags flag)
        {
            ISFCPropertyFlagData data = _property.GetFlagData(flag);
            if (data.Use && data.Declare)
            {
                sb.Append("\t{attribute 'ignore-duplicate'}\r\n");
                sb.AppendFormat("\t{0} : {1};\r\n", FlagDefinition.FLAGS_VARIABLE[(int)flag], FlagDefinition.FLAGS_VARIABLE_TYPE[(int)flag].Replace("###", Common.CURRENT_STEPS_UPPER_BOUND.ToString()));
            }
        }

        // Returns true if the flag is used
        bool FlagUsed(Flags flag)
        {
            return _property.GetFlagData(flag).Use;
        }


        
        private bool CalcActiveTransOnly
        {
            get { return _property.CalcActiveTransOnly; }		 
        }
    }
}
