// Stands in for the host framework's OptionEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Options
{
	public class OptionEventArgs : EventArgs
	{
		public OptionEventArgs(IOptionKey optionKey, string stValueName)
		{
			OptionKey = optionKey;
			ValueName = stValueName;
		}

		public IOptionKey OptionKey { get; }

		public string ValueName { get; }
	}
}
