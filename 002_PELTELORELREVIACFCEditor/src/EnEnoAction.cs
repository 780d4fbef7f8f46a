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

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the <see cref="AbstractAction"/> pattern for adding EN and ENO to CFC elements or removing them, respectively.
	/// </summary>
	internal class EnEnoAction : AbstractAction
	{
		private long[] _itemIds;

		private bool _bEnEno;

		private SingleEnEnoAction[] _subActions;

		/// <summary>
		/// Constructs a new instance of <see cref="EnEnoAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor.</param>
		/// <param name="itemIds">Identifiers of the CFC elements in the editing CFC view that shall get EN/ENO or have to loose them, respectively.</param>
		public EnEnoAction(IHost host, long[] itemIds)
			: base(host)
		{
			if (itemIds == null)
			{
				throw new ArgumentNullException("itemIds");
			}
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			LList<long> lstIds = new LList<long>();
			// We iterate all selected CFC view element ids and test, if each of them is an CFC element. 
			// If that is the case, we go on to test, if the CFC element understands EN/ENO.
			_bEnEno = false;
			foreach (long nItemId in itemIds)
			{
				ICFCElement item = implObj.Find(nItemId) as ICFCElement;
				// Elements like labels, jumps, etc. do not understand EN/ENO
				if (item != null && item.HasEnEno)
				{
					ICFCElement element = item;
					lstIds.Add(nItemId);
					// One element without EN/ENO is enough to make the batch add it; it is removed
					// only if all selected elements already have it.
					if (!element.EnEno)
					{
						// If at least one CFC element in the array does not have got EN/ENO yet, we enable EN/ENO.
						// Otherwise EN/ENO will be disabled.
						_bEnEno = true;
					}
				}
			}
			_itemIds = lstIds.ToArray();
			// Let cache the descending actions for all given elements
			_subActions = new SingleEnEnoAction[_itemIds.Length];
			for (int n = 0; n < _itemIds.Length; n++)
			{
				long itemId = _itemIds[n];
				ICFCElement itemAsElement = implObj.Find(itemId) as ICFCElement;
				Debug.Assert(itemAsElement != null);
				// Sub-actions are built now so they capture the pins, texts and connections as
				// they are before any change.
				_subActions[n] = new SingleEnEnoAction(host, itemAsElement, _bEnEno);
			}
		}

		/// <summary>
		/// Returns a textual description of the EN/ENO action represented by this instance.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// This method undoes the EN/ENO action of the selected CFC elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Undo()
		{
			// Undo runs each sub-action's inverse, which depends on the batch direction each one
			// was built with.
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			// The order among elements does not matter, since each sub-action touches only its own
			// element.
			foreach (SingleEnEnoAction subAction in _subActions)
			{
				subAction.Undo(implObj);
			}

			return _itemIds;
		}


		/// <summary>
		/// This method performs an EN/ENO action of the selected elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			foreach (SingleEnEnoAction subAction in _subActions)
			{
				subAction.Redo(implObj);
			}

			return _itemIds;
		}

	}
}
