// Stands in for the host framework's ILMCompiledApplicationQuery.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompiledApplicationQuery
	{
		int PointerSize { get; }

		string[] InstancePaths(ISignature signature, out IVariable[] variables, out ISignature[] signatures, bool bIncludeGlobals, bool bIncludeHidden, bool bIncludeLibraries);

		IMemoryManager GetMemoryManager(int nArea);

		ITaskInfo[] GetTasksReferencingSignature(ISignature signature);

		ICodegenerator Codegenerator { get; }

		IDataManager DataManager { get; }
	}
}
