// Stands in for the host framework's ICommandLineSwitchDescription.

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandLineSwitchDescription
	{
		bool Unique { get; }

		string CmdName { get; }

		string CmdDescription { get; }

		bool Mandatory { get; }

		string AliasFor { get; }
	}
}
