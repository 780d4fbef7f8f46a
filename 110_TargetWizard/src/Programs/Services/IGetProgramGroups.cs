/*
 * Returns the program groups that belong to a given target model.
 */
using TargetWizard.TargetModels;
using System.Collections.Generic;

namespace TargetWizard.Programs.Services
{
    public interface IGetProgramGroups
    {
        IList<IProgramGroup> Execute(ITargetModel targetModel);
    }
}
