// Stands in for the host framework's display name parser: the system instance of IDisplayNameParser, reading "Title, Version (Vendor)".
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IDisplayNameParser")]
	public class HostDisplayNameParser : IDisplayNameParser
	{
		public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stVendor)
		{
			stTitle = stVersion = stVendor = null;
			if (string.IsNullOrEmpty(stDisplayName))
				return false;
			int comma = stDisplayName.IndexOf(',');
			int open = stDisplayName.LastIndexOf('(');
			int close = stDisplayName.LastIndexOf(')');
			if (comma <= 0 || open <= comma || close <= open)
				return false;
			stTitle = stDisplayName.Substring(0, comma).Trim();
			stVersion = stDisplayName.Substring(comma + 1, open - comma - 1).Trim();
			stVendor = stDisplayName.Substring(open + 1, close - open - 1).Trim();
			return true;
		}
	}
}
