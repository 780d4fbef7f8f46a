// Stands in for the host framework's enumeration template: identifiers with their numbers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	[Serializable]
	public class HostEnumValueTemplate : IEnumValueTemplate
	{
		private readonly List<KeyValuePair<string, long>> _items = new List<KeyValuePair<string, long>>();

		public Guid TemplateGuid { get; set; }

		public string BaseType { get; set; }

		public bool CaseSensitive { get; set; }

		public int Count
		{
			get { return _items.Count; }
		}

		public StringDictionary LocalizationTable { get; set; }

		public void Add(string stIdentifier, long lValue, string stComment)
		{
			_items.Add(new KeyValuePair<string, long>(stIdentifier, lValue));
		}

		public string GetDisplayIdentifierAt(int nIndex)
		{
			return _items[nIndex].Key;
		}

		public string GetIdentifier(string stValue)
		{
			long lValue;
			if (long.TryParse(stValue, out lValue))
				foreach (KeyValuePair<string, long> item in _items)
					if (item.Value == lValue)
						return item.Key;
			return null;
		}
	}
}
