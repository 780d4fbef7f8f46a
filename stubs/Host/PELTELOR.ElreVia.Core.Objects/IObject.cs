// Stands in for the host framework's IObject.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObject
	{
		IMetaObject MetaObject { get; }

		IUniqueIdGenerator UniqueIdGenerator { get; }

		IEmbeddedObject[] EmbeddedObjects { get; }

		string GetPositionText(long nPosition);

		bool CanRename { get; }

		bool AcceptsParentObject(IObject parentObject);

		bool CheckName(string stName);

		string GetContentString(ref long nPosition, ref int nLength, bool bWord);
	}
}
