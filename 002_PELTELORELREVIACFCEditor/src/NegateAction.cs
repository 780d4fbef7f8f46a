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
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Implements the <see cref="AbstractAction"/> pattern for negating/unnegating CFC pins (Boolean inputs and Boolean outputs).
	/// </summary>
	internal class NegateAction : AbstractAction
	{
		private long[] _itemIds;

		private bool _bNegate;

		private bool[] _bOriginalNegated;

		/// <summary>
		/// Constructs a new instance of <see cref="NegateAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor.</param>
		/// <param name="itemIds">Identifiers of the CFC elements in the editing CFC view that shall be negated or un-negated, respectively.</param>
		public NegateAction(IHost host, long[] itemIds)
			: base(host)
		{
			if (itemIds == null)
			{
				throw new ArgumentNullException("itemIds");
			}
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			// Items that are not pins are ignored.
			LList<long> lstIds = new LList<long>();
			LList<bool> lstNegated = new LList<bool>();
			// We iterate all CFC view element ids and test, if each of them is an CFC element. If that is the case, we go
			// on to test, if the passed CFC element is a pin.
			_bNegate = false;
			foreach (long nItemId in itemIds)
			{
				ICFCItem item = implObj.Find(nItemId);
				if (item is ICFCPin)
				{
					ICFCPin pin = (ICFCPin)item;
					lstIds.Add(nItemId);
					lstNegated.Add(pin.Negated);
					// The batch negates if any selected pin is not negated yet; it un-negates only
					// when all of them already are.
					if (!pin.Negated)
					{
						_bNegate = true;
					}
				}
			}
			// An empty result is allowed and makes Undo and Redo do nothing.
			_itemIds = lstIds.ToArray();
			_bOriginalNegated = lstNegated.ToArray();
		}

		/// <summary>
		/// Returns a textual description of the negate action represented by this instance.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// This method undoes the negate action of the selected CFC elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			int i = 0;
			foreach (long nItemId in _itemIds)
			{
				ICFCPin pin = implObj.Find(nItemId) as ICFCPin;
				Debug.Assert(pin != null);
				// Undo restores every pin to its own earlier state.
				pin.Negated = _bOriginalNegated[i++];
			}
			return _itemIds;
		}


		/// <summary>
		/// This method performs a negate action of the selected elements.
		/// </summary>
		/// <returns>The identifier identifiers of the selected CFC elements. </returns>
		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			foreach (long nItemId in _itemIds)
			{
				ICFCPin pin = implObj.Find(nItemId) as ICFCPin;
				Debug.Assert(pin != null);
				// Redo gives every pin the same batch value.
				pin.Negated = _bNegate;
			}
			return _itemIds;
		}

	}
}
