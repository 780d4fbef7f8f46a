// Stands in for the host framework's IHasConditionalVisibility.

namespace PELTELOR.ElreVia.Core.Commands
{
	public interface IHasConditionalVisibility
	{
		bool Hidden { get; }
	}
}
