// Stands in for the host framework's IObjectManager12.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager12 : IObjectManager9
	{
		void ForceUpgradeStorageProfile(int nProjectHandle);

		void SetObject(IMetaObject metaObject);
	}
}
