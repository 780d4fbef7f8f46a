using System;
using System.ComponentModel;
using System.Diagnostics;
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
	/// Implements the <see cref="AbstractAction"/> pattern for toggling the "extensible inputs" attribute of a function block or
	/// a program.
	/// </summary>
	internal class SetExtensibleInputsAction : AbstractAction
	{
		private long _nItemId;
		
		private bool _bOldValue;
		
		private bool _bNewValue;

		/// <summary>
		/// Constructs a new instance of <see cref="SetExtensibleInputsAction"/>.
		/// </summary>
		/// <param name="host">Reference to the CFC editor.</param>
		/// <param name="boxId">Identifier of the box whose extensible inputs option shall be changed.</param>
		/// <param name="bContainsExtensibleInputs">If true, the option "use extensible inputs" is enabled; otherwise disabled.</param>
		public SetExtensibleInputsAction(IHost host, long boxId, bool bContainsExtensibleInputs)
			: base(host)
		{
			// A missing implementation object and an id that is not an ICFCElement5 both lead to
			// the same exception.
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			ICFCElement5 box = (implObj != null) ? implObj.Find(boxId) as ICFCElement5 : null;
			if (box == null)
			{
				throw new ArgumentNullException("box");
			}
			_nItemId = box.Id;
			// The current value is captured here, so Undo returns to the state before this action
			// even if the new value equals it.
			_bOldValue = box.ContainsExtensibleInputs;
			_bNewValue = bContainsExtensibleInputs;
		}

		/// <summary>
		/// Returns a textual description of the extensible inputs action represented by this instance.
		/// Currently it returns an empty string because it is not visible to the user.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// This method undoes the extensible inputs action.
		/// </summary>
		/// <returns>New item id of the modified box.</returns>
		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCElement5 box = implObj.Find(_nItemId) as ICFCElement5;
			Debug.Assert(box != null);
			box.ContainsExtensibleInputs = _bOldValue;
			// The id is wrapped in an array, matching the id arrays the other actions return.
			return new long[] { box.Id };
		}

		/// <summary>
		/// These method re-does the extensible inputs action again.
		/// </summary>
		/// <returns>New item id of the modified box.</returns>
		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCElement5 box = implObj.Find(_nItemId) as ICFCElement5;
			Debug.Assert(box != null);
			box.ContainsExtensibleInputs = _bNewValue;
			return new long[] { box.Id };
		}

	}
}
