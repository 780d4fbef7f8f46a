/*
 * The resolved program list together with the name of the main program.
 */
using System.Collections.Generic;

namespace TargetWizard.Programs
{
	public interface IResolvedPrograms
	{
		string MainProgramName { get; }

		IList<ResolvedProgram> Programs { get; }
	}
}
