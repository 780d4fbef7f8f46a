// Stands in for the host framework's IViewFactory.
namespace PELTELOR.ElreVia.Core.Views
{
	public interface IViewFactory
	{
		IView Create();
	}
}
