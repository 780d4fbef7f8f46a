using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.POUObject;

using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.ProjectLocalization;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the <see cref="AbstractAction"/> pattern for forcing the value of an CFC element.
	/// </summary>
	internal class ForceValueAction : AbstractAction
	{
		private long _nElementId;

		private long _nPinId;

		private string _stStatement;

        private bool _bRemovePreparation;
		
		private GfxEdAdapter _adapter;
        
		/// <summary>
		/// A breakpoint already on this element, found at construction; the force statement is
		/// merged into it rather than creating a second one.
		/// </summary>
		private IBP4 _existingBP;

		private IBP4 _createdBP;
		
		private Guid _appGuid;

		/// <summary>
		/// Constructs a new instance of <see cref="ForceValueAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor.</param>
		/// <param name="adapter">Adapter of the graphical editor.</param>
		/// <param name="nElementId">Identifier of the selected CFC element.</param>
        /// <param name="nPinId">Identifier of the selected pin of the CFC element.</param>
        /// <param name="stStatement">The text for the given ST pin.</param>
        /// <param name="bRemove">Boolean for switch between prepare and remove prepare.</param>
        public ForceValueAction(IHost host, GfxEdAdapter adapter, long nElementId, long nPinId, string stStatement, bool bRemove)
			: base(host)
		{
			if (String.IsNullOrEmpty(stStatement))
			{
				throw new ArgumentNullException("stStatement");
			}
			if (adapter == null)
			{
				throw new ArgumentNullException("adapter");
			}
			_nElementId = nElementId;
			_nPinId = nPinId;
            _stStatement = stStatement;
            _bRemovePreparation = bRemove;

			_adapter =  adapter;
            _appGuid = Common.GetApplicationGuid(_host.ProjectHandle, _host.ObjectGuid);
            // With no breakpoint manager, no existing breakpoint is found and Redo later returns
            // -1.
            var bps = APEnvironment.BPMgrOrNull?.GetBreakpoints(_appGuid, _host.ProjectHandle, _host.ObjectGuid);
			if (bps != null)
			{
				foreach (IBP breakpoint in bps)
				{
					long id;
					short stepIndex;
					PositionHelper.SplitPosition(breakpoint.Position, out id, out stepIndex);
					// The step index is ignored; the first breakpoint whose position belongs to
					// this element is taken.
					if (id == _nElementId)
					{
						_existingBP = breakpoint as IBP4;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Returns a textual description of the force value action represented by this instance.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// This method undoes the force value action of the  CFC elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Undo()
		{
			// Forcing is not reverted by undo; -1 is returned as the result.
			return -1;
		}


		/// <summary>
		/// This method performs a force value action of the selected element.
		/// </summary>
        public override object Redo()
		{
            if (APEnvironment.BPMgrOrNull != null)
            {
                if (!_bRemovePreparation)
                {
                    if (_existingBP == null)
                    {
                        // The statement is passed as the code to run when the new breakpoint is
                        // reached.
                        _createdBP = APEnvironment.BPMgrOrNull.CreateBreakpoint(_appGuid, _host.ProjectHandle,
                            _host.ObjectGuid, _nElementId, new string[0], null,
                            HitCountCondition.Equal, 0,
                            true, string.Empty, _stStatement, string.Empty);

                        _createdBP = TryToAssureStepintoBP(_createdBP);
                        SetBreakpoint(_createdBP);                        
                    }
                    //breakpoint already exist
                    else
                    {
                        // The left-hand side is the text before ":=" minus one more character,
                        // e.g. "x := 5;" gives "x". This needs ":=" at index 1 or later, otherwise
                        // Substring throws.
                        string subtrahend = _stStatement.Substring(0, _stStatement.IndexOf(":=") - 1);
                        // An earlier assignment to the same target is removed first so only the
                        // latest forced value stays in the code.
                        string pattern = @"(?m)^\s*" + Regex.Escape(subtrahend.Trim()) + @"\s*:=[^;]*;";
                        if (!String.IsNullOrEmpty(_existingBP.CodeToExecute) && Regex.IsMatch(_existingBP.CodeToExecute, pattern))
                            _existingBP.CodeToExecute = new Regex(pattern).Replace(_existingBP.CodeToExecute, String.Empty, 1).TrimEnd();
                        if (!String.IsNullOrEmpty(_existingBP.CodeToExecute))
                        {
                            // Statements are joined with a newline, and each is expected to end
                            // with ';' so RemoveStatementFromCode can cut it out again.
                            string code = _existingBP.CodeToExecute + Environment.NewLine + _stStatement;
                            _existingBP.CodeToExecute = code;
                        }
                        else
                            _existingBP.CodeToExecute = _stStatement;

                        _existingBP = TryToAssureStepintoBP(_existingBP);
                        //Clear Breakpoint
                        APEnvironment.BPMgrOrNull.ClearBreakpoint(_existingBP);
                        SetBreakpoint(_existingBP);
                    }
                    _adapter.AdaptOnlineMode();
                }
                //remove
                else
                {
                    if (_existingBP != null)
                    {
                        // Removal needs the exact full statement text; a different spacing or
                        // value leaves the breakpoint untouched.
                        if (_existingBP.CodeToExecute.Contains(_stStatement))
                        {
                            _existingBP.CodeToExecute = RemoveStatementFromCode(_stStatement, _existingBP.CodeToExecute);

                            // A breakpoint with no code left is cleared completely instead of
                            // being kept as a plain stop.
                            if (String.IsNullOrEmpty(_existingBP.CodeToExecute))
                                APEnvironment.BPMgrOrNull.ClearBreakpoint(_existingBP);
                            else
                            {
                                SetBreakpoint(_existingBP);
                                _adapter.AdaptOnlineMode();
                            }
                        }
                    }
                }
                // The pin id is returned when the breakpoint manager exists, even if nothing
                // changed.
                return _nPinId;               
            }
            return -1;
		}
        
        /// <summary>
        /// If StepIntoBreakpoint (<see cref="IBP7"/>) supported, enable StepIntoBreakpoint if needed.
        /// </summary>
        /// <param name="breakpoint">prepared breakpoint<see cref="IBP4"/></param>
        /// <returns>reference to the prepared breakpoint</returns>
        private IBP4 TryToAssureStepintoBP(IBP4 breakpoint)
        {
            if(breakpoint is IBP7 breakpoint7)
            {
                breakpoint7.StepIntoBreakpoint = true;
                return breakpoint7;
            }
            return breakpoint;
        }
        

		/// <summary>
		/// Set the given breakpoint
		/// </summary>
		/// <param name="breakpoint">given breakpoint</param>
		private void SetBreakpoint(IBP breakpoint)
		{
			// A breakpoint is disabled, held for a delay, then enabled again only when
			// SetBreakpoint succeeds.
			if(APEnvironment.BPMgrOrNull.SetBreakpoint(breakpoint))
            {
                _adapter.MaybeRegisterExecutionPointForRefreshOnStart(breakpoint);
                APEnvironment.BPMgrOrNull.DisableBreakpoint(breakpoint);
                // wait so that BPs do not bleed into same execution point
                Thread.Sleep(Common.DetermineBPReactivationDelay(breakpoint));
                APEnvironment.BPMgrOrNull.EnableBreakpoint(breakpoint);
            }
		}

		/// <summary>
		/// Remove statement from the breakpointcode
		/// </summary>
		/// <param name="stStatement">statement to remove from breakpointcode</param>
		/// <param name="stCode">breakpoint code</param>
		/// <returns>The breakpoint code without the statement.</returns>
		private string RemoveStatementFromCode(string stStatement,string stCode)
		{
			// The statement must occur in the code and be followed by ';', otherwise IndexOf
			// returns -1 and Remove throws. The cut runs from the first match up to and including
			// that ';'.
			int index = stCode.IndexOf(stStatement);
			int indexof = stCode.IndexOf(';', index);
			string stNew = stCode.Remove(index, (indexof - index) + 1);
			// Only the end is trimmed, so a newline left before a removed middle statement stays
			// in place.
			return stNew.TrimEnd();
		}

	}
}
