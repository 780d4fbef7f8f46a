// Stands in for the host framework's ILMCompiledApplicationSet: the compiled POUs of an application.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompiledApplicationSet : ILMPouSet
	{
		ICompiledPOU4[] AllPOUs { get; }

		uint CheckSumCode { get; }

		uint CheckSumData { get; }

		ITaskInfo[] TaskSet { get; }

		IDirectVariableCrossRefTable DirectVariableTable { get; }

		IMemorySettings MemorySettings { get; }

		long TimeStamp { get; }
	}
}
