// Stands in for the host framework's IGenericInterfaceExtensionProvider.
using System;

namespace PELTELOR.ElreVia.Core
{
	public interface IGenericInterfaceExtensionProvider
	{
		bool IsFunctionAvailable(string stFunction);

		System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument arguments);
	}
}
