// Stands in for the host framework's IAddressInfo.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAddressInfo
	{
		int Size { get; }
	}
}
