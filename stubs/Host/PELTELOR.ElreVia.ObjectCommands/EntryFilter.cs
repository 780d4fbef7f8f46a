// Stands in for the host framework's EntryFilter.
namespace PELTELOR.ElreVia.ObjectCommands
{
	public delegate ISVObjectStreamEntry[] EntryFilter(ISVObjectStreamEntry[] entries);
}
