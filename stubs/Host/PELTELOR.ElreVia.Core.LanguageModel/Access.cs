// Stands in for the host framework's Access.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum Access
	{
		ip_Unknown,
		ip_Read,
		ip_Write,
		ip_Set,
		ip_Reset,
		WRITE_LEAVE_OTHER_BITS,
		WRITE_INDIRECT,
		READ = ip_Read,
		Read = ip_Read,
		WRITE = ip_Write,
		Write = ip_Write,
		Assign = ip_Write,
		Set = ip_Set,
		Reset = ip_Reset
	}
}
