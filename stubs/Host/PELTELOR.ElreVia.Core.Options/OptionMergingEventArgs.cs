// Stands in for the host framework's OptionMergingEventArgs.

namespace PELTELOR.ElreVia.Core.Options
{
	public class OptionMergingEventArgs : OptionEventArgs
	{
		public OptionMergingEventArgs(IOptionKey optionKey, string stValueName, object value)
			: base(optionKey, stValueName)
		{
			Value = value;
		}

		public object Value { get; }

		public bool Cancel { get; set; }
	}
}
