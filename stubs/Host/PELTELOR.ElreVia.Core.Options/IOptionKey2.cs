// Stands in for the host framework's IOptionKey2.

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionKey2 : IOptionKey
	{
		IOptionKey CreateSubKey(string stSubKey, bool bShared);
	}
}
