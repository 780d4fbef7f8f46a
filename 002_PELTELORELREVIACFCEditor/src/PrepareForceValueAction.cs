using System;
using System.ComponentModel;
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
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the <see cref="AbstractAction"/> pattern for preparing a force action of an CFC element.
	/// </summary>
	internal class PrepareForceValueAction : AbstractAction
	{

		/// <summary>
		/// Identifiers of the elements that accept a forced value; the order matches _signs and
		/// _subActions index by index.
		/// </summary>
		private LList<long> _itemIds;

		private LList<ISignature2> _signs;

        private bool _bPrepare;

        private SinglePrepareForceValueAction[] _subActions;

		/// <summary>
		/// Constructs a new instance of <see cref="PrepareForceValueAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor.</param>
		/// <param name="itemIds">Identifiers of the CFC elements in the editing CFC view for which the force value shall be prepared.</param>
		/// <param name="callback">Asked for confirmation when a prepared element refers to a signature with the reflection attribute.</param>
		public PrepareForceValueAction(IHost host, long[] itemIds, Func<string, bool> callback)
			: base(host)
		{
			if (itemIds == null)
			{
				throw new ArgumentNullException("itemIds");
			}
            // The selection is filtered first, so the prepare/unprepare decision covers the whole
            // set before any signature lookup or prompt happens.
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            _itemIds = new LList<long>();

            _signs = new LList<ISignature2>();
            _bPrepare = false;

            for (int n = 0; n < itemIds.Length; n++)
            {
                long itemId = itemIds[n];
                ICFCItem item = implObj.Find(itemId);
                ICFCElement6 element = item as ICFCElement6;
                {
                    // Items that are not ICFCElement6 or cannot be forced are dropped without
                    // error, so an empty selection yields an action with no sub-actions.
                    if ((element != null) && element.CanForceValue)
                    {
                        _itemIds.Add(itemId);
                        // One element that is not yet forced switches the whole batch to
                        // preparing; only an all-forced selection is unprepared.
                        if (!element.Forced)
                            _bPrepare = true;
                    }
                }
            }
            foreach (long itemId in _itemIds)
            {
                ICFCElement6 element = implObj.Find(itemId) as ICFCElement6;
                if (element != null)
                {
                    // The text after all input and output texts is taken as the element's name for
                    // the signature lookup, e.g. 2 inputs and 1 output give index 3.
                    ICFCText text = element.Texts[element.Inputs.Count + element.Outputs.Count] as ICFCText;
                    Debug.Assert(text != null);
                    ISignature2 sign = null;
                    sign = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignaturesByName(base._host.ProjectHandle, base._host.ObjectGuid, text.Text).FirstOrDefault() as ISignature2;
                    // A declined confirmation aborts construction before any element is changed,
                    // so nothing needs undoing.
                    if (_bPrepare && sign!=null && sign.HasAttribute("reflection") && callback != null && !callback(text.Text))
                        throw new OperationCanceledException("Canceled by user.");
                    // A null is still added when unpreparing so _signs keeps one entry per item
                    // id.
                    if (_bPrepare)
                    { 
                        _signs.Add(sign);
                    }
                    else
                    {
                        _signs.Add(null);
                    }
                }
            }
			// Let cache the descending actions for all given elements
            _subActions = new SinglePrepareForceValueAction[_itemIds.Count];
            Debug.Assert(_signs.Count == _itemIds.Count, "Arrays length not equal");
			for (int n = 0; n < _itemIds.Count; n++)
			{
				long itemId = _itemIds[n];
				ICFCElement6 itemAsElement = implObj.Find(itemId) as ICFCElement6;
				Debug.Assert(itemAsElement != null);
				// Each sub-action gets the same batch-wide direction, so every element in the
				// selection ends in the same forced state.
				_subActions[n] = new SinglePrepareForceValueAction(host, itemAsElement, _signs[n], _bPrepare);
			}
		}

		/// <summary>
		/// Returns a textual description of the prepare force value action represented by this instance.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

		/// <summary>
		///  This method undoes the prepare force value action of the CFC elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Undo()
		{
			// Each sub-action gives its element back the forced state it had before the step.
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);

			foreach (SinglePrepareForceValueAction subAction in _subActions)
			{
				subAction.Undo(implObj);
			}

			return _itemIds;
		}


		/// <summary>
		/// This method performs a prepare force value action of the CFC elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);

            foreach (SinglePrepareForceValueAction subAction in _subActions)
			{
				subAction.Redo(implObj);
			}

			return _itemIds;
		}

	}
}
