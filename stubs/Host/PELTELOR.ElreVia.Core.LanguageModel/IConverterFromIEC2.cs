// Stands in for the host framework's IConverterFromIEC2.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IConverterFromIEC2 : IConverterFromIEC
	{
	}
}
