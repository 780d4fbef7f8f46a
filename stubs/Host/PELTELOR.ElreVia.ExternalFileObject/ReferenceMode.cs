// Stands in for the host framework's ReferenceMode.

namespace PELTELOR.ElreVia.ExternalFileObject
{
	public enum ReferenceMode
	{
		Embedded, EmbFixed, EmbManual, Ref
	}
}
