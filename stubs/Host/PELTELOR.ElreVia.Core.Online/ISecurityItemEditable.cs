// Stands in for the host framework's ISecurityItemEditable: the free value of a security setting.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ISecurityItemEditable
	{
		bool IsIntegerValue { get; }

		int IntegerValue { get; set; }

		string Value { get; set; }
	}
}
