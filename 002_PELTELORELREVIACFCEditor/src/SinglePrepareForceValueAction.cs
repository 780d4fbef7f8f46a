using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.POUObject;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Holds together all neccessary information needed to implement a single step in the prepare force value action in the CFC
	/// editor. This include the element and additional all settings from which the prepare force value should be set respectively
	/// reset to.
	/// </summary>
	internal class SinglePrepareForceValueAction
	{
		/// <summary>
		/// Only the element id is kept, and the element is looked up again on every run so the
		/// current instance is used after other edits.
		/// </summary>
		private IHost _host;

		private ISignature2 _sign;

		private long _nItemId;

		private bool _bPrepare;

		/// <summary>
		/// The element's forced state before this step, which Undo sets back.
		/// </summary>
		private bool _bForcedBefore;

        /// <summary>
		/// Contructs a new instance of <see cref="SinglePrepareForceValueAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor that owns the given element.</param>
		/// <param name="element">Element for which the force value action shall be prepared.</param>
        /// <param name="sign">The signature of the program for desired element.</param>
		/// <param name="bPrepare">In this parameter the decision taken weather to "prepare" respectively to "undo" the prepare force value action.</param>
		public SinglePrepareForceValueAction(IHost host, ICFCElement6 element, ISignature2 sign, bool bPrepare)
		{
			if (host == null)
			{
				throw new ArgumentNullException("host");
			}
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			_host = host;
			_nItemId = element.Id;
			_bPrepare = bPrepare;
			_bForcedBefore = element.Forced;
            _sign = sign;
		}

		/// <summary>
		/// Prepare the force value action of the CFC element.
		/// </summary>
		/// <param name="implObj">Implementation object that contains all CFC elements.</param>
		public void Redo(ICFCImplementationObject implObj)
		{
			SetCanBeForcedValue(implObj);
		}

		/// <summary>
		/// Undo the prepare force value action of the specified CFC element.
		/// </summary>
		/// <param name="implObj">Implementation object that contains all CFC elements.</param>
		public void Undo(ICFCImplementationObject implObj)
		{
			Debug.Assert(implObj != null);
			ICFCElement6 element = implObj.Find(_nItemId) as ICFCElement6;
			Debug.Assert(element != null);
			// The element gets back the forced state it had before the step; pins converted by Redo
			// stay in-out pins, as they do when the element is unprepared.
			element.Forced = _bForcedBefore;
		}

		// Set and reset the CanBeForcedValue action for the given CFC element.
		private void SetCanBeForcedValue(ICFCImplementationObject implObj)
		{
			Debug.Assert(implObj != null);
			ICFCElement6 element = implObj.Find(_nItemId) as ICFCElement6;
			Debug.Assert(element != null);
            // Forced is assigned the batch-wide flag; Undo sets back the element's own earlier value.
            element.Forced = _bPrepare;
            // Pins are converted only when preparing and only when a signature was resolved;
            // unpreparing leaves the pin types unchanged.
            if (_bPrepare && _sign != null)
            {
                var variables = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetAllVariables(_sign);

                // Only retain variables whose name matches a text on the element are affected; the
                // match ignores case.
                foreach (var variable in variables.Where(p => { return p.HasFlag(VarFlag.varRetain); }))
                {
                    var matchingItem = element.Texts.OfType<ICFCText>().FirstOrDefault(p => { return p.Text.Equals(variable.OrgName, StringComparison.InvariantCultureIgnoreCase); });
                    if (matchingItem != null)
                    {
                        // The text index is used as the input index, which assumes texts and
                        // inputs line up for the leading input entries.
                        int inOutIndex = element.Texts.IndexOf(matchingItem);
                        if (TypeGuidAttribute.FromObject(element.Inputs[inOutIndex]).Guid != Common.GUID_VAR_IN_OUT_PIN)
                        {
                            // The first connection is read before the old pin is removed, so it
                            // can be moved onto the new pin afterwards.
                            var assocConn = Common.GetAssociatedConnections(implObj, element.Inputs[inOutIndex] as ICFCPin, false).FirstOrDefault();
                            element.Inputs.RemoveAt(inOutIndex);
                            // The new pin gets an id of the body, as the wire moved onto it finds
                            // its pin by that id.
                            var inOutPin = AbstractAction.CreateCloneOfPrototypeItem(APEnvironment.CreateCFCInOutPin(), implObj, false);
                            // The replacement pin goes back at the same index so the pin order
                            // keeps matching the texts.
                            element.Inputs.Insert(inOutIndex, inOutPin);

                            if (assocConn != null)
                                assocConn.DestinationPin = inOutPin;
                        }
                    }
                }
            }
		}

	}
}
