// Stands in for the host framework's variable mappings of a channel: the <VariableMapping> children of its <Mapping> element.
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostVariableMappingCollection : IVariableMappingCollection
	{
		private readonly XElement _mapping;

		public HostVariableMappingCollection(XElement mapping)
		{
			_mapping = mapping;
		}

		public int Count => _mapping.Elements("VariableMapping").Count();

		public IVariableMapping this[int nIndex] => new HostVariableMapping(_mapping.Elements("VariableMapping").ElementAt(nIndex));

		public void RemoveAt(int nIndex)
		{
			_mapping.Elements("VariableMapping").ElementAt(nIndex).Remove();
		}

		public IVariableMapping AddMapping(string stVariable, bool bCreateVariable)
		{
			XElement element = new XElement("VariableMapping", new XAttribute("Id", Count), new XAttribute("Variable", stVariable ?? string.Empty),
				new XAttribute("CreateVariable", bCreateVariable));
			_mapping.Add(element);
			return new HostVariableMapping(element);
		}

		public IEnumerator GetEnumerator()
		{
			return _mapping.Elements("VariableMapping").Select(e => new HostVariableMapping(e)).ToList().GetEnumerator();
		}
	}
}
