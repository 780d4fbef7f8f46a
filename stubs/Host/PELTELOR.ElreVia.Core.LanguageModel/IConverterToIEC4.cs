// Stands in for the host framework's IConverterToIEC4.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterToIEC4 : IConverterToIEC3
	{
	}
}
