// Stands in for the host framework's NWLDisplayMode: the language a network body is shown in.
namespace PELTELOR.ElreVia.NWLObject
{
	public enum NWLDisplayMode
	{
		Fbd,
		Ld,
		Il
	}
}
