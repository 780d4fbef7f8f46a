/*
 * Walks a box tree and appends hidden implicit variable declarations to a shared string builder:
 * edge-trigger instances, EN and ENO helpers, demux and parallel-branch variables. All the work
 * runs in the constructor. It first classifies the owner object (action, transition, method,
 * property accessor, function, or child of a function block) and then visits the tree at once. The
 * ref flag tells the provider whether a section header still has to be written, and passes that
 * state on to the next user of the same builder. Compiler-version checks choose the header kind,
 * the attributes and the name layout. AttributeInstanceVarDeclared reports afterwards whether any
 * declaration received 'instancevar'.
 */
using System;
using PELTELOR.ElreVia.Utilities.SystemUtilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	public class NWLLanguageImplicitDeclarationProvider : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
	{
		private PELTELOR.ElreVia.Utilities.LStringBuilder _stringbuilder;
		/// <summary>
		/// Stays true until the first declaration writes the "VAR" or "VAR_STAT" header with
		/// "{implicit on}"; after that, declarations are appended without a header.
		/// </summary>
		private bool _bFirst;
		private IObject _ownerObject;
		private string _stActionName;
		private bool _bTransition;
		private bool _bPouMethod;
		private bool _bPropertyAccessor;
		private bool _bFunction;
		private bool _bParentObjectIsFunctionBlock;
		private bool _bAction;
		private bool _bInstanceVarAttributeDeclared;
		/// <summary>
		/// True only until the first box, assign or parallel node is visited; VisitBox uses it to
		/// tell top-level boxes apart.
		/// </summary>
		private bool _bTopLevelElement;
		/// <summary>
		/// Set only by a top-level assign so that the box it assigns from counts as top-level; box,
		/// demux and parallel visits clear it.
		/// </summary>
		private IBoxTreeAssign _ibtaTopLevel;

		/// <summary>
		/// With a null owner, every kind flag stays false and no action name is set, so only plain
		/// VAR sections and the 'hide' attribute are produced. The caller's bFirst is read before
		/// the visit and written back after it.
		/// </summary>
		public NWLLanguageImplicitDeclarationProvider(PELTELOR.ElreVia.Utilities.LStringBuilder stringbuilder, IBoxTree ibt, IObject owner, ref bool bFirst)
		{
			_stringbuilder = stringbuilder;
			_ownerObject = owner;
			_bInstanceVarAttributeDeclared = false;
			_bTopLevelElement = true;
			_ibtaTopLevel = null;
			_stActionName = null;

			IAdapterFormatCheck formatCheck = new AdapterFormatCheck();
			if (owner != null)
			{
				Guid objectGuid = owner.MetaObject.ObjectGuid;
				int nProjectHandle = owner.MetaObject.ProjectHandle;
				formatCheck.Initialize(nProjectHandle, objectGuid);
				AdIdentifyObject.GetObjectType(owner, out _stActionName, out _bTransition, out _bPouMethod, out _bPropertyAccessor, out _bAction);
				_bFunction = AdIdentifyObject.IsPOUFunction(owner);
				if (_bTransition || _bPouMethod || _bPropertyAccessor)
				{
					_bParentObjectIsFunctionBlock = AdIdentifyObject.IsMyParentAFunctionBlock(owner);
				}
			}

			_bFirst = bFirst;
			ibt.Visit(this);
			bFirst = _bFirst;
		}

		private void DeclareTrigger(IBoxTree ibt)
		{
			if (!(ibt.Flags.Rtrig || ibt.Flags.Ftrig))
				return;

			bool bStaticInCallable = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20) && !_bParentObjectIsFunctionBlock
				&& (_bPouMethod || _bTransition || _bPropertyAccessor);

			if (bStaticInCallable || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && !_bParentObjectIsFunctionBlock && _bPouMethod))
			{
				if (_bFirst)
				{
					_stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
				}
			}
			else if (_bFirst)
			{
				_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
			}

			string stAttributes = "{attribute 'hide'} ";
			if (_ownerObject != null)
			{
				if (_bPouMethod)
				{
					if ((!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock)
						&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
					{
						stAttributes += "{attribute 'instancevar'} ";
						_bInstanceVarAttributeDeclared = true;
					}
				}
				else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && !_bFunction)
				{
					if (_bPouMethod || _bPropertyAccessor || _bTransition)
					{
						if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock || (!_bPropertyAccessor && !_bTransition))
						{
							stAttributes += "{attribute 'instancevar'} ";
							_bInstanceVarAttributeDeclared = true;
						}
					}
				}
			}

			string stPrefix;
			string stType;
			if (ibt.Flags.Rtrig)
			{
				stPrefix = "_RT";
				stType = "R_TRIG";
			}
			else
			{
				stPrefix = "_FT";
				stType = "F_TRIG";
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				if (String.IsNullOrEmpty(_stActionName))
					_stringbuilder.Append("\t" + stAttributes + "_" + stPrefix + ibt.Id.ToString() + " : " + stType + ";\r\n");
				else
					_stringbuilder.Append("\t" + stAttributes + "__" + _stActionName + "_" + stPrefix + ibt.Id.ToString() + " : " + stType + ";\r\n");
			}
			else
			{
				string stActionSuffix = String.IsNullOrEmpty(_stActionName) ? string.Empty : "_" + _stActionName;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
				{
					stPrefix = "_" + stPrefix;
				}
				_stringbuilder.Append("\t" + stAttributes + stPrefix + ibt.Id.ToString() + stActionSuffix + " : " + stType + ";\r\n");
			}

			_bFirst = false;
		}

		/// <summary>
		/// Declares a trigger for a single input pin; a pin index at or past the end of InputFlags
		/// does nothing.
		/// </summary>
		private void DeclareTrigger(IBoxTreeBox6 ibtb, int nInputPinIndex)
		{
			if (ibtb == null)
				throw new ArgumentNullException("ibtb");

			if (nInputPinIndex >= ibtb.InputFlags.Length)
				return;

			IFlags2 flags = ibtb.InputFlags[nInputPinIndex];
			if (!(flags.Rtrig || flags.Ftrig))
				return;

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20) && !_bParentObjectIsFunctionBlock
				&& (_bPouMethod || _bTransition || _bPropertyAccessor))
			{
				if (_bFirst)
				{
					_stringbuilder.Append("VAR_STAT\r\n\t{implicit on}\r\n");
				}
			}
			else if (_bFirst)
			{
				_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
			}

			string stAttributes = "{attribute 'hide'} ";
			if (_ownerObject != null)
			{
				// As in the element overload, a method gets 'instancevar' only under the
				// compiler-version and parent checks.
				if (_bPouMethod)
				{
					if ((!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) || _bParentObjectIsFunctionBlock)
						&& APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
					{
						stAttributes += "{attribute 'instancevar'} ";
						_bInstanceVarAttributeDeclared = true;
					}
				}
				else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30) && !_bFunction)
				{
					if (_bPouMethod || _bPropertyAccessor || _bTransition)
					{
						stAttributes += "{attribute 'instancevar'} ";
						_bInstanceVarAttributeDeclared = true;
					}
				}
			}

			string stPrefix;
			string stType;
			if (flags.Rtrig)
			{
				stPrefix = "_RT";
				stType = "R_TRIG";
			}
			else
			{
				stPrefix = "_FT";
				stType = "F_TRIG";
			}

			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				if (String.IsNullOrEmpty(_stActionName))
					_stringbuilder.Append("\t" + stAttributes + "_" + stPrefix + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + " : " + stType + ";\r\n");
				else
					_stringbuilder.Append("\t" + stAttributes + "__" + _stActionName + "_" + stPrefix + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + " : " + stType + ";\r\n");
			}
			else
			{
				string stActionSuffix = String.IsNullOrEmpty(_stActionName) ? string.Empty : "_" + _stActionName;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
				{
					stPrefix = "_" + stPrefix;
				}
				_stringbuilder.Append("\t" + stAttributes + stPrefix + ibtb.Id.ToString() + "_" + nInputPinIndex.ToString() + stActionSuffix + " : " + stType + ";\r\n");
			}

			_bFirst = false;
		}

		#region VisitMethods
		public void VisitOperand(IBoxTreeOperand ibto)
		{
			DeclareTrigger(ibto);
		}

		/// <summary>
		/// The incoming top-level state is saved before it is cleared, because the EN decision
		/// below needs to know whether this box sits at top level or directly under a top-level
		/// assign.
		/// </summary>
		public void VisitBox(IBoxTreeBox ibtb)
		{
			IBoxTree[] inputs = ibtb.InputItemList;
			bool bWasTopLevelElement = _bTopLevelElement;
			IBoxTreeAssign ibtaOldTopLevel = _ibtaTopLevel;
			_ibtaTopLevel = null;
						
			DeclareTrigger(ibtb);

			bool bEn = Common.GetEnByPropertyOrParam(ibtb);
			bool bEno = Common.GetEnoByPropertyOrParam(ibtb);

			// An EN helper of type __LAZY, named "__EN12" or "__A__EN12" for box 12, is declared
			// only within Common's version range, when EN is set without ENO, and when the box is
			// not a comparison operator.
			if (Common.CompilerVersionInVersionsRangeB() && bEn == true && bEno == false && !Common.IsComparisonOperator(ibtb) && (ibtaOldTopLevel != null || bWasTopLevelElement))
			{
				if (_bFirst)
				{
					this._stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
				}
				_stringbuilder.Append("\t{attribute 'hide'} ");
				if (_stActionName != null)
				{
					_stringbuilder.Append("__" + _stActionName);
				}
				
				_stringbuilder.Append("__EN");
				_stringbuilder.Append(ibtb.Id.ToString());
				_stringbuilder.Append(" : __LAZY;\r\n");

				_bFirst = false;
			}
			if (bEno)
			{
				if (_bFirst)
				{
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
				}

                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                {
                    if (_stActionName != null)
                    {
                        _stringbuilder.Append("\t{attribute 'hide'} ");
						_stringbuilder.Append("__" + _stActionName + Common.EnEno + ibtb.Id.ToString() + " : BOOL;\r\n");
                    }
                    else
                    {
                        _stringbuilder.Append("\t{attribute 'hide'} ");
                        _stringbuilder.Append(Common.EnEno + ibtb.Id.ToString() + " : BOOL;\r\n");
                    }
                }
                else
                {
					if (_stActionName != null)
					{
						_stringbuilder.Append("\t{attribute 'hide'} ");
						_stringbuilder.Append(Common.EnEno + ibtb.Id.ToString() + "_" + _stActionName + " : BOOL;\r\n");
					}
					else
					{
						_stringbuilder.Append("\t{attribute 'hide'} ");
						_stringbuilder.Append(Common.EnEno + ibtb.Id.ToString() + " : BOOL;\r\n");
					}
				}
				
				_bFirst = false;
			}
			// Anything visited after this box, including its inputs, is no longer top-level.
			_bTopLevelElement = false;

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) || (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 40) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)))
			{
				IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;

				for (int i = 0; i < ibtb6.InputFlags.Length; i++)
				{
					IFlags2 flags = ibtb6.InputFlags[i];
					if(flags.Rtrig || flags.Ftrig)
						DeclareTrigger(ibtb6, i);
				}
			}		

			// Inputs are visited after the box's own declarations, so nested declarations follow
			// it in the text; null inputs are skipped.
			for (int k = 0; k < inputs.Length; k++)
			{
				if (inputs[k] != null)
					inputs[k].Visit(this);
			}
		}

		/// <summary>
		/// Only the first node visited can be a top-level assign. It records itself so that its
		/// right-hand box is treated as top-level.
		/// </summary>
		public void VisitAssign(IBoxTreeAssign ibta)
		{
			bool bWasTopLevelElement = _bTopLevelElement;
			if (_bTopLevelElement)
			{
				_bTopLevelElement = false;
			}

			DeclareTrigger(ibta);

			if (bWasTopLevelElement)
			{
				_ibtaTopLevel = ibta;
			}
			else
			{
				_ibtaTopLevel = null;
			}

			ibta.RValue.Visit(this);
		}

		/// <summary>
		/// A demux with no input declares nothing and is not walked further.
		/// </summary>
		public void VisitDemux(IBoxTreeDemux ibtdm)
		{
			this._ibtaTopLevel = null;
			
			if (ibtdm.Input != null)
			{
				if (_bFirst)
				{
					_stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
				}

				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
				{
					if (String.IsNullOrEmpty(_stActionName))
						_stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
					else
						_stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
				}
				else
				{
					if (String.IsNullOrEmpty(_stActionName))
						_stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + " : __LAZY;\r\n");
					else
						_stringbuilder.Append("\t{attribute 'hide'} __B" + ibtdm.VarId.ToString() + "_" + _stActionName + " : __LAZY;\r\n");
				}
				
				_bFirst = false;
				ibtdm.Input.Visit(this);				
			}			
		}

		/// <summary>
		/// Mux and terminator nodes declare nothing, and their subtrees are not walked by this
		/// visitor.
		/// </summary>
		public void VisitMux(IBoxTreeMux ibtm)
		{
			//nothing to do
		}

		public void Visit(IBoxTreeTerminator ibtt)
		{
			//nothing to do
		}

        /// <summary>
        /// The input is visited first with top-level status cleared, so its declarations come
        /// before this parallel's pair.
        /// </summary>
        public void Visit(IBoxTreeParallel ibtp)
        {
            this._ibtaTopLevel = null;

            _bTopLevelElement = false;
            if (ibtp.Input != null)
            {
                ibtp.Input.Visit(this);
            }

            bool needImpVars = false;
            // The __P_IN and __P_OUT pair is declared once if any branch contains a callable box.
            // Checking stops at the first such branch, and a fresh analyzer is used for each
            // branch so results do not carry over.
            foreach (IBoxTree parItem in ibtp.Trees)
            {
                NWLItemBoxedAnalyzer nwlItemBoxedAnalyzer = new NWLItemBoxedAnalyzer();
                NWLItemVisitor nwlItemVisitor = new NWLItemVisitor(nwlItemBoxedAnalyzer);
                parItem.Visit(nwlItemVisitor);
                if (nwlItemBoxedAnalyzer.HasCallableBox)
                {
                    needImpVars = true;
                    break;
                }
            }

            if (needImpVars)
            {
                if (_bFirst)
                {
                    _stringbuilder.Append("VAR\r\n\t{implicit on}\r\n");
                }

                if (String.IsNullOrEmpty(_stActionName))
                {
                    _stringbuilder.Append("\t{attribute 'hide'} __P_IN" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                    _stringbuilder.Append("\t{attribute 'hide'} __P_OUT" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                }
                else
                {
                    _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_IN" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                    _stringbuilder.Append("\t{attribute 'hide'} __" + _stActionName + "__P_OUT" + ibtp.Id.ToString() + " : __LAZY;\r\n");
                }
                _bFirst = false;
            }

            // Every branch is then walked for its own declarations, whether or not the pair was
            // declared.
            foreach (IBoxTree parItem in ibtp.Trees)
            {
                parItem.Visit(this);
            }
        }
		#endregion

		/// <summary>
		/// Returns whether or not a "VAR {attribute 'instancevar'}" is declared
		/// </summary>
		public bool AttributeInstanceVarDeclared { get { return _bInstanceVarAttributeDeclared; } }
    }
}
