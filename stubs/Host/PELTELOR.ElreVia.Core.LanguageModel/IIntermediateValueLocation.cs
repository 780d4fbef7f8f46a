// Stands in for the host framework's IIntermediateValueLocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIntermediateValueLocation
	{
		object ValueLocation { get; set; }
	}
}
