// Stands in for the host framework's plain object base: what every object that the host stand-in's factories create holds.
namespace PELTELOR.ElreVia.Core.Objects
{
	public abstract class HostObject : IObject
	{
		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;

		public string GetPositionText(long nPosition) => string.Empty;

		public bool CanRename => true;

		public bool AcceptsParentObject(IObject parentObject) => true;

		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);
	}
}
