// Stands in for the host framework's ITaskInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITaskInfo
	{
		string TaskName { get; }
	}
}
