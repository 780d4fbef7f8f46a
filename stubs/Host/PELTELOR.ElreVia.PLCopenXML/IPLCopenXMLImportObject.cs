// Stands in for the host framework's IPLCopenXMLImportObject.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLImportObject
	{
		string Name { get; }

		IPLCopenXMLImportObject[] Children { get; }

		bool AcceptsParentObject(IObject parentObject);
	}
}
