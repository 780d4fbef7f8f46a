// Stands in for the host framework's ConflictResolve.

namespace PELTELOR.ElreVia.PLCopenXML
{
	public enum ConflictResolve
	{
		None, Replace, ResolveAllNew
	}
}
