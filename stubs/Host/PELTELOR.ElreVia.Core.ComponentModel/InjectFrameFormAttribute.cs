// Stands in for the host framework's InjectFrameFormAttribute.
namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class InjectFrameFormAttribute : InjectionAttribute
	{
	}
}
