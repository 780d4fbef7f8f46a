// Stands in for the host framework's IConverterToIEC2.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterToIEC2 : IConverterToIEC
	{
	}
}
