// Stands in for the host framework's PSChangeAction (what a change of the project structure did).
namespace PELTELOR.ElreVia.Core.Objects
{
	public enum PSChangeAction
	{
		Added,
		Delete,
		Moved,
		Renamed,
		Modified,
		Add = Added,
		Remove = Delete,
		Move = Moved,
		Rename = Renamed,
		Modify = Modified,
		AddMetaObjAndObj = Added,
		PlugMetaObjectAndObject = Modified + 1,
		DeplugMetaObjectAndObject = Modified + 2,
	}
}
