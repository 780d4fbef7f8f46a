/*
 * Base for the pins of a CFC element, holding negation, a set/reset mode, a defined input value,
 * process value access and an extensible flag, all serialized. Negation, set/reset and the defined
 * value raise a change notification only when the value actually changes; access and the
 * extensible flag raise none.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The base of the pins of a CFC element; the direction is fixed by the kind of pin. An input may
	/// carry a defined value instead of a connection.
	/// </summary>
	public abstract class CFCPin : CFCItem, ICFCPin2, ICFCDefinedInputValuePin, ICFCExtensiblePin
	{
		[DefaultSerialization("Negated")]
		private bool _bNegated;

		[DefaultSerialization("SetResetRef")]
		private SetResetRef _setResetRef;

		[DefaultSerialization("DefinedInputValue")]
		private string _stDefinedInputValue;

		[DefaultSerialization("Access")]
		private ProcessValueAccess _access;

		[DefaultSerialization("IsExtensiblePin")]
		private bool _bIsExtensiblePin;

		public abstract PinDirection Direction { get; }

		public bool Negated
		{
			get { return _bNegated; }
			set
			{
				bool bOld = _bNegated;
				_bNegated = value;
				if (bOld != value)
					OnChanged("Negated", bOld, value);
			}
		}

		/// <summary>
		/// Only outputs are set or reset.
		/// </summary>
		public bool HasSetReset
		{
			get { return Direction == PinDirection.Output; }
		}

		public SetReset SetReset
		{
			// SetReset is a view of the stored SetResetRef: Set and Reset map across and any other
			// stored value reads as None. Setting goes through SetResetRef, so the change event
			// fires there under the name "SetReset".
			get { return _setResetRef == SetResetRef.Set ? SetReset.Set : _setResetRef == SetResetRef.Reset ? SetReset.Reset : SetReset.None; }
			set { SetResetRef = value == SetReset.Set ? SetResetRef.Set : value == SetReset.Reset ? SetResetRef.Reset : SetResetRef.None; }
		}

		public SetResetRef SetResetRef
		{
			get { return _setResetRef; }
			set
			{
				SetResetRef old = _setResetRef;
				_setResetRef = value;
				if (old != value)
					OnChanged("SetReset", old, value);
			}
		}

		public bool HasDefinedInputValue
		{
			// A null or empty defined value counts as none.
			get { return !string.IsNullOrEmpty(_stDefinedInputValue); }
		}

		public string DefinedInputValue
		{
			get { return _stDefinedInputValue; }
			set
			{
				string stOld = _stDefinedInputValue;
				_stDefinedInputValue = value;
				if (stOld != value)
					OnChanged("DefinedInputValue", stOld, value);
			}
		}

		public ProcessValueAccess Access
		{
			get { return _access; }
			set { _access = value; }
		}

		public bool IsExtensiblePin
		{
			get { return _bIsExtensiblePin; }
			set { _bIsExtensiblePin = value; }
		}

		public override void Accept(ICFCItemVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
