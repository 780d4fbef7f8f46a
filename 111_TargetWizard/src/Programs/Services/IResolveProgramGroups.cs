/*
 * Contract whose single Execute call yields a sequence of program groups.
 */
using System.Collections.Generic;

namespace TargetWizard.Programs.Services
{
    public interface IResolveProgramGroups
    {
        IEnumerable<IProgramGroup> Execute();
    }
}
