// Stands in for the host framework's plain object base: what every object that the host stand-in's factories create holds; the
// project keeps its [DefaultSerialization] values when it is saved.
namespace PELTELOR.ElreVia.Core.Objects
{
	public abstract class HostObject : GenericObject2, IObject
	{
		public IMetaObject MetaObject { get; set; }

		public virtual IUniqueIdGenerator UniqueIdGenerator => null;

		public virtual IEmbeddedObject[] EmbeddedObjects => null;

		public string GetPositionText(long nPosition) => string.Empty;

		/// <summary>
		/// A plain host object holds no text content.
		/// </summary>
		public virtual string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;

		public bool CanRename => true;

		public bool AcceptsParentObject(IObject parentObject) => true;

		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

		/// <summary>
		/// A copy holds copies of the serializable values, as the project file would give them back.
		/// </summary>
		public override object Clone()
		{
			return HostArchiveValues.Read(HostArchiveValues.Write("Clone", this));
		}
	}
}
