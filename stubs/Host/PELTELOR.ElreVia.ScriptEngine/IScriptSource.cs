// Stands in for the host framework's IScriptSource.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptSource
	{
		IScriptExecutor2 Executor { get; }

		string Path { get; }

		string[] GetCodeLines(int start, int count);

		string GetCodeLine(int line);

		string GetCode();
	}
}
