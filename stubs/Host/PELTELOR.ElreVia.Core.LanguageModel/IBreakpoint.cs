// Stands in for the host framework's IBreakpoint.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBreakpoint
	{
		void AddAssemblySuccessor(int nOffset);
		int Offset { get; set; }

		ISourcePosition Position { get; }

		int[] AssemblySuccessors { get; }

		int[] Successors { get; }

		IStepInPosition[] StepInSuccessors { get; }
	}
}
