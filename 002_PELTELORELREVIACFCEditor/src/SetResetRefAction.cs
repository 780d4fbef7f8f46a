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
	/// Implements the <see cref="AbstractAction"/> pattern for setting/resetting an SS-pin from reference to constant.
	/// </summary>
	internal class SetResetRefAction : AbstractAction
	{
		/// <summary>
		/// One pin only; its previous and new values are stored so Undo and Redo can restore either
		/// one exactly.
		/// </summary>
		private long _nItemId;
		
		private SetResetRef _oldSetResetRef;
		
		private SetResetRef _newSetResetRef;

		#region Constructors

		public SetResetRefAction(IHost host, long nItemId, SetResetRef newSetResetRef)
			: base(host)
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			ICFCPin pin = implObj != null ? (implObj.Find(nItemId) as ICFCPin) : null;
			if (pin == null)
				throw new ArgumentNullException("pin");
			_nItemId = nItemId;
			_oldSetResetRef = (pin is ICFCPin2) ? ((ICFCPin2)pin).SetResetRef : (SetResetRef)pin.SetReset;
			_newSetResetRef = newSetResetRef;
		}

		#endregion

		/// <summary>
		/// Returns a textual description of the SetResetRef action represented by this instance.
		/// Currently it returns an empty string because it is not visible to the user.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

		/// <summary>
		/// This method undoes the SetResetRef action.
		/// </summary>
		/// <returns>New item id of the modified pin.</returns>
		public override object Undo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCPin pin = implObj.Find(_nItemId) as ICFCPin;
            Debug.Assert(pin != null);
			Debug.Assert(pin.HasSetReset);
			// The stored value is written rather than toggled, so running Undo twice gives the
			// same result.
			SetSetResetRef(pin, _oldSetResetRef);
			return new long[] { _nItemId };
		}

		/// <summary>
		/// These method re-does the SetResetRef action again.
		/// </summary>
		/// <returns>New item id of the modified pin.</returns>
		public override object Redo()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject();
			Debug.Assert(implObj != null);
			ICFCPin pin = implObj.Find(_nItemId) as ICFCPin;
            Debug.Assert(pin != null);
			Debug.Assert(pin.HasSetReset);
			SetSetResetRef(pin, _newSetResetRef);
			return new long[] { _nItemId };
		}

		/// <summary>
		/// Only ICFCPin2 can hold the reference value; older pins take SetReset only.
		/// </summary>
		private static void SetSetResetRef(ICFCPin pin, SetResetRef ssr)
		{
			if (pin is ICFCPin2)
			{
				((ICFCPin2)pin).SetResetRef = ssr;
			}
			else
			{
				// On an older pin, applying reference changes nothing and the previous value
				// stays.
				if (ssr != SetResetRef.Ref)
				{
					pin.SetReset = (SetReset)ssr;
				}
			}
		}
	}
}
