// Stands in for the host framework's IGeneratedObjectProtector.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IGeneratedObjectProtector
	{
		void CheckPermissionToModify(object sender, MetaObjectCancelEventArgs e);
	}
}
