/*
 * Represents one tree-table row that lists the step-in successors of a breakpoint signature,
 * either as link-label text or as plain text. The seven-argument constructor turns on link mode,
 * which produces the name, the function type in parentheses, and the call count followed by
 * Strings.BreakpointsTemporary; the name and the count are links. The other two constructors leave
 * link mode off and show either the no-step-in message or the given names. GetStringRepresentation
 * builds this content as one string and GetStringTokens as attributed tokens, and LinkLabelClicked
 * reacts to a click on either link token.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns;
using PELTELOR.ElreVia.Controls.Common;

namespace PELTELOR.ElreVia.CodeSpy.CodeSpy.DetailViews.Signature
{
	#region Class BreakpointTableEntryStepInSuccessors
	internal sealed class BreakpointTableEntryStepInSuccessors : 
		TreeTableViewNode,
			ILinkLabelControlContentProvider
	{
		#region private member variables

		private ISignatureDetailsViewListener _signatureDetailsViewListener;
		private string _stSignatureName;
		private string _stFunctionType;
		private int _iAmountOfCalls;
		/// <summary>
		/// Names shown in plain mode; only the names constructor sets this, so it stays null for
		/// the other two constructors.
		/// </summary>
		private ICollection<string> _signatureNames;
		/// <summary>
		/// Step-in nodes handed to the dialog that a click on the count link opens.
		/// </summary>
		private ICollection<PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode> _bpStepInsList;
		private int _iSignatureID;
		private Color _cColor = Color.White; 
		/// <summary>
		/// Chooses between the link layout and the plain layout in both string builders; only the
		/// full constructor sets it.
		/// </summary>
		private bool _bShowWithLinkLabel;
		      
		// LinkLabel 
		private ICodeSpyViewListener _codeSpyController;
		private BPStepInsDialog _bpStepInsDialog;

		#endregion

		#region Constructors

		internal BreakpointTableEntryStepInSuccessors(
			ISignatureDetailsViewListener signatureDetailsViewListener,
			string stSignatureName,
			int iSignatureID,
			string stFunctionType,
			int iAmountOfCalls,
			ICollection<PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode> bpStepInsList,
      ICodeSpyViewListener codeSpyController)
		{
			_signatureDetailsViewListener = signatureDetailsViewListener;
			_stSignatureName = stSignatureName;
			_iSignatureID = iSignatureID;
			_bpStepInsList = bpStepInsList;
			_iAmountOfCalls = iAmountOfCalls;
			_stFunctionType = stFunctionType;
			_bShowWithLinkLabel = true;
			_codeSpyController = codeSpyController;
		}

		/// <summary>
		/// A count of -1 with link mode off makes both string builders return
		/// Strings.BreakpointNoStepIn.
		/// </summary>
		internal BreakpointTableEntryStepInSuccessors()
		{
			_iAmountOfCalls = -1;
		}

		/// <summary>
		/// Leaves the count at 0 and link mode off, so both builders list these names instead of
		/// the no-step-in message.
		/// </summary>
		internal BreakpointTableEntryStepInSuccessors(ICollection<string> stSignatureNames)
		{
			_signatureNames = stSignatureNames;
		}


		#endregion
    
		#region internal Methods

		internal string GetStringRepresentation()
		{
			string stValue = string.Empty;
			
			if (_bShowWithLinkLabel)
			{
				string stNumber;
				// A negative count is shown as "?". Example: name "F", type "T" and count 3 give
				// "F (T) (3 " followed by Strings.BreakpointsTemporary and ")".
				if (_iAmountOfCalls < 0)
				{
					stNumber = "?";
				}
				else
				{
					stNumber = _iAmountOfCalls.ToString();
				}

				stValue = _stSignatureName +
					" (" + _stFunctionType + ") (" +
					stNumber + " " + Strings.BreakpointsTemporary + ")";
			}
			else
			{
				if (_iAmountOfCalls == -1)
				{
					stValue = Strings.BreakpointNoStepIn;
				}
				else
				{
					// Each name is followed by a newline, the last one included.
					foreach (var stName in _signatureNames)
					{
						stValue += stName + "\n";
					}
					
				}
			}
			return stValue;
		}

		#endregion

		#region ILinkLabelControlContentProvider Members

		public void LinkLabelClicked(AttributedString attributedString)
		{
			int iID = -1;

			// The name check runs first, so a name made only of digits opens the details and not
			// the dialog.
			if (attributedString.Text.Equals(_stSignatureName))
			{
				_signatureDetailsViewListener.ShowDetails(_iSignatureID, -1);
			}
			else if (Int32.TryParse(attributedString.Text, out iID))
			{
				// Any integer text is treated as the count link; the "?" shown for a negative
				// count does not parse, so clicking it opens nothing.
				_bpStepInsDialog = new BPStepInsDialog(_bpStepInsList, _codeSpyController);
				// The fixed GUID keys the dialog's saved state, which is restored before the modal
				// ShowDialog and stored again after it returns.
				System.Guid guid = new System.Guid("{9051700F-B098-43DC-B32E-44B297F3A3C6}");
				DialogHelper.RestoreStateWithPosition(_bpStepInsDialog, guid);
				_bpStepInsDialog.ShowDialog();
				DialogHelper.StoreState(_bpStepInsDialog, guid);
			}
		}

		public IEnumerable<AttributedString> GetStringTokens()
		{
			System.Collections.Generic.List<AttributedString> strTokens = new System.Collections.Generic.List<AttributedString>();

			if (_bShowWithLinkLabel)
			{
				string number;
				if (_iAmountOfCalls < 0)
				{
					number = "?";
				}
				else
				{
					number = _iAmountOfCalls.ToString();
				}

				strTokens.Add(AttributedString.CreateLinkLabelString(_stSignatureName));
				strTokens.Add(AttributedString.CreateNormalString(" (" + _stFunctionType + ") ("));
				strTokens.Add(AttributedString.CreateLinkLabelString(number));
				strTokens.Add(AttributedString.CreateNormalString(" " + Strings.BreakpointsTemporary + ")"));
			}
			else
			{
				if (_iAmountOfCalls == -1)
				{
					strTokens.Add(AttributedString.CreateNormalString(Strings.BreakpointNoStepIn));
				}
				else
				{
					string value = string.Empty;
					// Names are joined with no separator here, unlike GetStringRepresentation.
					foreach (var stName in _signatureNames)
					{
						value += stName;
					}
					strTokens.Add(AttributedString.CreateNormalString(value));
				}
			}
			return strTokens;
		}
		#endregion
	}
	#endregion
}
