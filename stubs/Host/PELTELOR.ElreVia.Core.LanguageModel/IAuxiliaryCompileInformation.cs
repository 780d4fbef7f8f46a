// Stands in for the host framework's IAuxiliaryCompileInformation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAuxiliaryCompileInformation
	{
		int Id { get; }

		string Type { get; }

		System.Xml.XmlElement Content { get; }
	}
}
