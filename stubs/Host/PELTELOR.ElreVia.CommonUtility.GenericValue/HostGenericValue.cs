// Stands in for the host framework's generic values: a value held as IEC text, with its default and a change event.
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	[Serializable]
	public class HostGenericValue : IGenericValue
	{
		private string _value;

		public string Value
		{
			get { return _value; }
			set
			{
				string stOld = _value;
				_value = value;
				if (stOld != value)
					ValueChanged?.Invoke(this, new GenericValueChangedEventArgs(stOld));
			}
		}

		public string Default { get; set; }

		public virtual string SymbolicValue
		{
			get { return Value; }
		}

		[field: NonSerialized]
		public event GenericValueChangedEventHandler ValueChanged;
	}
}
