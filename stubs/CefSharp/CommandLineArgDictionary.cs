// Stands in for CefSharp's CommandLineArgDictionary: the engine's command-line switches with their values.
using System.Collections.Generic;

namespace CefSharp
{
	public class CommandLineArgDictionary : Dictionary<string, string>
	{
		/// <summary>
		/// A switch without a value.
		/// </summary>
		public void Add(string name)
		{
			Add(name, string.Empty);
		}
	}
}
