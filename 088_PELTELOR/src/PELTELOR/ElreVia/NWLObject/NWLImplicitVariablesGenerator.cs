/*
 * Builds an ImplicitVariablesList for a network, either by scanning its IL lines or by walking its
 * box tree as an IBoxTreeVisitor4. Both public constructors chain to the private one, which stores
 * the implementation object and reads the action name and transition flag through
 * AdIdentifyObject; each then clears the list and fills it. The IL constructor tracks whether a
 * loaded value has been stored, saving and restoring that state on a stack around parentheses, and
 * adds an entry where a statement ends without a store. The box tree constructor calls Visit on
 * the tree, and the visit methods share the top-level state in _bTopLevelElement and
 * _ibtaTopLevel, adding entries for boxes, assignments and parallels by EN/ENO use and compiler
 * version. Callers read the result through Vars.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// Generates a list of implicit variable declarations to a NW list
    /// </summary>
    public class NWLImplicitVariablesGenerator : IBoxTreeVisitor4
    {
        /// <summary>
        /// True only while the root element of a box tree is being visited; each visit method reads
        /// it and sets it to false before descending, so nested elements are not treated as top
        /// level.
        /// </summary>
        private bool _bTopLevelElement;
        private INWLImplementationObject _implObj;
        /// <summary>
        /// Passed as the first argument of every Add; the private constructor fills it through
        /// GetObjectType, and the IL constructor then overwrites it.
        /// </summary>
        private string _stActionName;
        /// <summary>
        /// Filled by GetObjectType and read only by the box tree constructor's version check.
        /// </summary>
        private bool _bTransition;
        /// <summary>
        /// The top-level assignment whose right side is being visited; VisitAssign sets it and
        /// VisitBox reads and clears it, so only the box directly under that assignment sees it.
        /// </summary>
        private IBoxTreeAssign _ibtaTopLevel;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NWLImplicitVariablesGenerator(INetworkWithIL inwil, INWLImplementationObject implObj) : this(implObj)
        {
            // For action owners the meta object name is used; for any other owner the name becomes
            // null.
            if (_implObj != null && _implObj.OwnerObject != null && typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
            {
                _stActionName = _implObj.OwnerObject.MetaObject.Name;
            }
            else
            {
                _stActionName = null;
            }
            // Transition owners return here with an empty list.
            _implVars.RemoveAll();
            if (_implObj != null && _implObj.OwnerObject != null && typeof(PELTELOR.ElreVia.TransitionObject.ITransitionObject).IsAssignableFrom(_implObj.OwnerObject.GetType()))
            {
                return; // network has only boxes: no implicit variables
            }
            // statement means a value has been loaded and is pending, assigned means it was
            // stored, and callOperatorCalled makes a closing ")" postfix end a call's parameter
            // list.
            bool callOperatorCalled = false;
            bool statement = false;
            bool assigned = false;
            bool lastInFixIsEmpty = false;
            // One scanner is created with empty input and re-initialized per operator text further
            // down.
            PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner("", false, false, false, false);
            for (int iLine = 0; iLine < inwil.ILLineCount; iLine++)
            {
                IILStatement ilLine = inwil.GetILLine(iLine);
                string ilOperator = string.Empty;
                string ilOperand = string.Empty;
                if (ilLine.Operator != null) 
                {
                    ilOperator = ilLine.Operator.ToUpperInvariant().Trim();
                }
                if (ilLine.Operand != null && ilLine.Operand.OperandExpr != null)
                {
                    ilOperand = ilLine.Operand.OperandExpr.Trim();
                }
                // Lines with no operator, no operand text and no prefix are skipped and leave the
                // scan state unchanged.
                if (!(ilOperator == "") || (ilLine.Operand != null && ilLine.Operand.OperandExpr != null && !(ilLine.Operand.OperandExpr.TrimEnd() == "")) || (ilLine.PreFix != null && !(ilLine.PreFix.TrimEnd() == "")))
                {
                    // A load starts a new statement that has not been stored yet.
                    if (ilOperator == "LD" || ilOperator == "LDN")
                    {
                        statement = true;
                        assigned = false;
                    }
                    else if (ilOperator == "ST" || ilOperator == "STN" || ilOperator == "S" || ilOperator == "R")
                    {
                        assigned = true;
                    }
                    else if (ilOperator == "JMP" || ilOperator == "RET")
                    {
                        // An unconditional jump or return closes the statement; if a value was
                        // loaded but never stored, an entry keyed by this line's Id is added, e.g.
                        // "LD a" followed by "JMP l" gives one entry for the JMP line.
                        if ((statement == true) && (assigned == false))
                        {
                            _implVars.Add(_stActionName, ilLine.Id, 0);
                        }
                        assigned = false;
                        statement = false;
                    }
                    else if (ilOperator == "JMPC" || ilOperator == "JMPCN" || ilOperator == "RETC" || ilOperator == "RETCN")
                    {
                        // Conditional jumps and returns reset the state without adding an entry.
                        assigned = false;
                        statement = false;
                    }
                    else if (ilOperator == "CAL")
                    {
                        if ((statement == true) && (assigned == false))
                        {
                            // Like JMP, a CAL after an unstored load adds an entry for the CAL
                            // line.
                            _implVars.Add(_stActionName, ilLine.Id, 0);
                        }
                        callOperatorCalled = true;
                        assigned = false;
                        statement = false;
                    }
                    else if (ilOperator == "CALC" || ilOperator == "CALCN")
                    {
                        callOperatorCalled = true;
                        assigned = false;
                        statement = false;
                    }
                    else if (ilLine.PreFix == ":=" || ilLine.PreFix == "=>")
                    {
                        // do nothing
                    }
                    else if (ilLine.PreFix == ")")
                    {
                        // A ")" prefix restores the state pushed by the matching "("; with an
                        // empty stack the line changes nothing.
                        if (_stack.Count > 0)
                        {
                            ILStackEntry entry = _stack.Pop();
                            // Stack entries hold flags as strings, where any non-empty string
                            // means true; the "-1" and false arguments are not read here.
                            statement = string.IsNullOrEmpty(entry.CurrentLine) ? false : true;
                            lastInFixIsEmpty = string.IsNullOrEmpty(entry.LastInFixOperator) ? false : true;
                            assigned = string.IsNullOrEmpty(entry.LastAssign) ? false : true;
                        }
                    }
                    else if (ilOperator == "")
                    {
                        // A line with no operator but a "(" prefix pushes the current state and
                        // opens a nested expression; statement becomes true either way.
                        if (ilLine.PreFix == "(")
                        {
                            if (lastInFixIsEmpty == false)
                            {
                                statement = true;
                            }
                            ILStackEntry entry = new ILStackEntry(statement ? "statement" : String.Empty, lastInFixIsEmpty ? "lastinfix" : String.Empty, "-1", assigned ? "assigned" : String.Empty, false);
                            _stack.Push(entry);
                            lastInFixIsEmpty = false;
                            statement = true;
                            assigned = false;
                        }
                        statement = true;
                    }
                    else if (ilOperator.Length != 0)
                    {
                        // An operator with "(" saves the state with the operator as the infix
                        // entry; inside the parentheses a statement is pending only if the line
                        // has an operand.
                        if (ilLine.PreFix == "(")
                        {
                            if (lastInFixIsEmpty == false)
                            {
                                statement = true;
                            }
                            ILStackEntry entry = new ILStackEntry(statement ? "statement" : String.Empty, ilOperator, "-1", assigned ? "assigned" : String.Empty, false);
                            _stack.Push(entry);
                            lastInFixIsEmpty = false;
                            statement = !string.IsNullOrEmpty(ilOperand);
                            assigned = false;
                        }
                        else
                        {
                            // Without "(" the operator is scanned, and if its first token is an
                            // assignment token the pending value counts as stored.
                            statement = true;
                            scanner.Initialize(ilOperator);
                            PELTELOR.ElreVia.Core.LanguageModel.IToken token;
                            if (scanner.GetNext(out token) == PELTELOR.ElreVia.Core.LanguageModel.TokenType.Assignment)
                            {
                                assigned = statement;
                            }
                        }
                        
                    }
                    // After a call, a ")" postfix closes its parameter list and clears the pending
                    // statement.
                    if (ilLine.PostFix == ")")
                    {
                        if (callOperatorCalled == true)
                        {
                            callOperatorCalled = false;
                            assigned = false;
                            statement = false;
                        }                  
                    }
                }
            }
            // A statement still pending and unstored after the last line adds an entry keyed by
            // the network's Id.
            if ((statement == true) && (assigned == false))
            {
                _implVars.Add(_stActionName, inwil.Id, 0);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public NWLImplicitVariablesGenerator(IBoxTree ibt, INWLImplementationObject implObj) : this(implObj)
        {
            // The tree passed in is the root, so the first element visited counts as top level.
            _bTopLevelElement = true;
            _ibtaTopLevel = null;

            _implVars.RemoveAll();
            // Transitions get no entries below compiler version 3.4.2.0.
            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0) == false)
                && (_implObj != null && _implObj.OwnerObject != null && _bTransition)) //older compiler: no implicit variables for transitions
                return;

            // Double dispatch: the tree calls back into the matching Visit method below.
            ibt.Visit(this);
        }

        /// <summary>
        /// Used only by the IL constructor; field initializers run before any constructor body, so
        /// it exists before the scan starts.
        /// </summary>
        private PELTELOR.ElreVia.Utilities.LStack<ILStackEntry> _stack = new PELTELOR.ElreVia.Utilities.LStack<ILStackEntry>();
      
        /// <summary>
        /// Contructor for no references to NWL
        /// </summary>
        /// <param name="implObj"></param>
        private NWLImplicitVariablesGenerator(INWLImplementationObject implObj)
        {
            this._implObj = implObj;
            if (implObj != null && implObj.OwnerObject != null)
            {
                bool isMethod, isProperty, isProgram;
                // Only the action name and transition flag are kept; the other outputs are
                // discarded.
                AdIdentifyObject.GetObjectType(implObj.OwnerObject, out _stActionName, out _bTransition, out isMethod, out isProperty, out isProgram);
            }
        }
		/// <summary>
		/// Gets the generated implicit variables
		/// </summary>
        private ImplicitVariablesList _implVars = new ImplicitVariablesList();
		/// <summary>
		/// Gets the generated implicit variables
		/// </summary>
		public ImplicitVariablesList Vars
		{
			get 
			{
				// Returns the same list instance the constructor filled.
				return _implVars;
			}
		}
		/// <summary>
		/// Visits an operand.
		/// </summary>
		/// <param name="ibto">The operand.</param>
		public void VisitOperand(IBoxTreeOperand ibto)
		{
		}
		/// <summary>
		/// Visits a box.
		/// </summary>
		/// <param name="ibtb">The box tree box.</param>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			// When EN is used, input 0 is the EN input; it is visited first and later loops start
			// at startValue 1 to skip it.
			IBoxTree[] PassedParam = ibtb.InputItemList;
			IOperand[] OutputIOps = ibtb.Outputs.List;
            // The caller's flags are saved, and _ibtaTopLevel is cleared so boxes nested in this
            // one never see the top-level assignment.
            bool bTopLevelElementBack = _bTopLevelElement;
            IBoxTreeAssign ibtaTopLevel = _ibtaTopLevel;
            _ibtaTopLevel = null;

            bool bOperatorLike = Common.OperatorLikeCall(ibtb);
            bool bOperatorCall = (ibtb.CallType == PELTELOR.ElreVia.Core.LanguageModel.Operator.OperatorCall) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3,4,1,0); //older compiler: additional EN input was not used
            bool useEN = Common.GetEnByPropertyOrParam(ibtb);
            bool useENO = Common.GetEnoByPropertyOrParam(ibtb); ;
            // True when EN or ENO is used.
            bool useEnOrEnoProperty = useEN || useENO;
            int startValue = 0;
            // A box directly under a top-level assignment that uses EN without ENO and is not a
            // comparison gets an entry in version range B.
            if (Common.CompilerVersionInVersionsRangeB() && ibtaTopLevel != null && useEN && useENO == false && Common.IsComparisonOperator(ibtb) == false )
            {
                _implVars.Add(_stActionName, ibtb.Id, 0);
            }
            if (useEN)
            {
                startValue = 1;
                _bTopLevelElement = false;
                // The EN input is visited as non-top-level.
                PassedParam[0].Visit(this);
            }

            int? firstOutput = Common.GetBoxMainOutputIndex(ibtb);

			// Each missing output slot after the first adds an entry keyed by the box Id, e.g.
			// outputs [x, null, null] with EN or ENO give two entries.
			if (useEnOrEnoProperty)
			{
				for (int i = 1; i < OutputIOps.Length; i++)
				{
					if (OutputIOps[i] == null)
					{
						_bTopLevelElement = false;
						_implVars.Add(_stActionName, ibtb.Id, 0);
					}
				}
			}
            if (bTopLevelElementBack && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
            {
                if (useENO)
                {
                    _implVars.Add(_stActionName, ibtb.Id, 0);
                }
                else if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0) //old AST 724723, since V3.5.5.0
                    || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 110) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))//old AST 724723, since V3.4.5.110
                    )
                    && useEN && !useENO)
                {
                    _implVars.Add(_stActionName, ibtb.Id, 0); //old AST 724723: preceed box with an implicit variable() even if box call type is operator, not functiom, since V3.5.5.0
                }
            }
            // Operator path: handled completely here and returns, so the function and FB rules
            // below never apply.
            if ((bOperatorLike && Common.GetOperator(ibtb) != null) || bOperatorCall) //call of operator
            {
                //only EN as last entry-> add implicit variable
                bool EmptyOperand = Common.IsEmptyOperand(OutputIOps, APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0)); //old AST 724965 since V3.5.10.0
                if (bTopLevelElementBack && EmptyOperand)
                {
                    _bTopLevelElement = false;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0) == false || ibtb.CallType != PELTELOR.ElreVia.Core.LanguageModel.Operator.StatementInATPreformat) //old: no implicit var for statement-in-AT box exits
                    {
                        _implVars.Add(_stActionName, ibtb.Id, 0);
                    }
                }
                if (useEnOrEnoProperty)
                {
                    if (ibtb.Outputs.List.Length > 1)
                    {
                        IOperand ioOperand = ibtb.Outputs.List[1];
                        if (ioOperand != null)
                        {
                            // Output 1 (the ENO output) that is blank or starts with "?" gets an
                            // entry keyed by that operand's Id.
                            if (ioOperand.OperandExpr.Trim().StartsWith("?") || ioOperand.OperandExpr.Trim() == "")
                            {
                                _implVars.Add(_stActionName, ioOperand.Id, 0);
                            }
                        }
                    }
                }


                
                    // Operator-like boxes visit every remaining input that is there (an empty
                    // operand too) and return, so the function and FB rules below never apply to them.
                    for (int i = startValue; i < PassedParam.Length; i++)
                    {
                        if (PassedParam[i] != null)
                        {
                            PassedParam[i].Visit(this);
                        }
                    }
               
                // Skips the function/FB handling below.
                return;
            }

            //function or FB call
	 		_bTopLevelElement = false;
			// For FB and function calls only a "?" ENO output gets an entry; unlike the operator
			// path, a blank one does not.
			if (useEnOrEnoProperty && ibtb.Outputs.List.Length > 1)
			{
				if (ibtb.CallType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FBCall 
					|| ibtb.CallType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FCall)
				{
					IOperand ioOperand = ibtb.Outputs.List[1];
					if (ioOperand != null && ioOperand.OperandExpr.Trim().StartsWith("?") )
					{				
						_implVars.Add(_stActionName, ioOperand.Id, 0);
					}
				}
			}
            if (firstOutput != null)
            {
                // The main output index is passed as the third argument, e.g. firstOutput 2 gives
                // Add(name, box Id, 2); index 0 adds nothing here.
                int outIndex = firstOutput ?? 0;
                if (outIndex > 0 && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    if (ibtb.CallType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FBCall
                        || ibtb.CallType == PELTELOR.ElreVia.Core.LanguageModel.Operator.FCall)
                    {
                        _implVars.Add(_stActionName, ibtb.Id, outIndex);
                    }
                }
            }
			for (int i = startValue; i < PassedParam.Length; i++)
			{
                // Inputs are visited if they are non-operand subtrees or operands with non-blank
                // text, so blank operands are skipped here but not on the operator path.
                IBoxTreeOperand ibtOperand = PassedParam[i] as IBoxTreeOperand;

                if ((PassedParam[i] != null && ibtOperand == null)
                    || (ibtOperand != null && ibtOperand.Operand.OperandExpr.Trim().Length != 0))
				{
                    PassedParam[i].Visit(this);
				}
			}
		}
		/// <summary>
		/// Visits an assignment.
		/// </summary>
		/// <param name="ibta">The assign.</param>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
            // The top-level state is captured before it is cleared, so only this assignment, not
            // its right side, counts as top level.
            bool topLevel = _bTopLevelElement;
			if (_bTopLevelElement)
			{
				_bTopLevelElement = false;
			}
			IOperand[] OutputIOps = ibta.Outputs.List;
			if (OutputIOps != null)
			{
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
                {
                    if (OutputIOps.Length > 1 || !topLevel)
                    {
                        _implVars.Add(_stActionName, ibta.Id, 0);
                    }
                    for (int i = 0; i < OutputIOps.Length; i++)
                    {
                        IOperand ioOperand = OutputIOps[i];

                        // Return and jump outputs are skipped; any other output that is blank or
                        // starts with "?" gets an entry keyed by its operand Id and output index,
                        // e.g. outputs ["a", "?"] give (operand Id, 1) besides (assignment Id, 0)
                        // from the length check.
                        if (ioOperand.Flags.Return == false && ioOperand.Flags.Jump == false)
                        {
                            if (ioOperand.OperandExpr.Trim().StartsWith("?") || ioOperand.OperandExpr.Trim() == "")
                            {
                                _implVars.Add(_stActionName, ioOperand.Id, i);
                            }
                        }
                    }
                }
                else
                {
                    foreach (IOperand ioOperand in OutputIOps)
                    {
                        if (ioOperand.Flags.Return == false && ioOperand.Flags.Jump == false)
                        {
                            if (ioOperand.OperandExpr.Trim().StartsWith("?") || ioOperand.OperandExpr.Trim() == "")
                            {
                                // Older compilers key such entries by the assignment Id with index
                                // 0, one per matching output.
                                _implVars.Add(_stActionName, ibta.Id, 0);
                            }
                        }
                    }
                }
			}
            // Only a top-level assignment is handed to the right side, where VisitBox reads it.
            if (topLevel)
            {
                _ibtaTopLevel = ibta;
            }
            else
            {
                _ibtaTopLevel = null;
            }
            // The right side is visited after the flags are set, so nested elements see
            // _bTopLevelElement as false.
            ibta.RValue.Visit(this);
		}
		/// <summary>
		/// Visits a deMux element.
		/// </summary>
		/// <param name="ibtdm">The deMux element.</param>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			// Anything under a demux is never top level.
			_bTopLevelElement = false;
            _ibtaTopLevel = null;
            if (ibtdm.Input != null)
			{
				ibtdm.Input.Visit(this);
			}
		}
		/// <summary>
		/// Visits a Mux element.
		/// </summary>
		/// <param name="ibtm">The Mux element.</param>
		public void VisitMux(IBoxTreeMux ibtm)
		{
		}
		/// <summary>
		/// Visits a terminator.
		/// </summary>
		/// <param name="ibtt">The.</param>
		public void Visit(IBoxTreeTerminator ibtt)
		{
		}
		/// <summary>
		/// Visits a parallel.
		/// </summary>
		/// <param name="ibtp">The parallel.</param>
		public void Visit(IBoxTreeParallel ibtp)
		{
			//explicit JMP needs implicit vars
			bool bTopLevelElementBack = _bTopLevelElement;
            // The parallel's input is visited first as non-top-level, then a top-level parallel
            // gets its own entry.
            _ibtaTopLevel = null;

			_bTopLevelElement = false;
			if (ibtp.Input != null)
			{
				ibtp.Input.Visit(this);
			}
			if (bTopLevelElementBack)
			{
				_implVars.Add(_stActionName, ibtp.Id, 0);
			}
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
            {
                foreach (IBoxTree ibt in ibtp.Trees)
                {
                    ibt.Visit(this);
                }
            }
		}
	}
}
