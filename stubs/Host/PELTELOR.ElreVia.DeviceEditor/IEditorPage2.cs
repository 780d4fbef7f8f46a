// Stands in for the host framework's IEditorPage2.
namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IEditorPage2 : IEditorPage
	{
	}
}
