/*
 * Holds programs under a required non-blank description, plus free-form information text that is
 * stored unchecked and may be null or empty.
 */
using System.Collections.Generic;
using System.Diagnostics;

using CommunityToolkit.Diagnostics;

using NetExtensions;

namespace TargetWizard.Programs
{
    [DebuggerDisplay("{Description}")]
    internal class ProgramGroup : IProgramGroup
    {
        public ProgramGroup(string description, IEnumerable<IProgram> programs, string information)
        {
            Guard.IsNotNullOrWhiteSpace(description, nameof(description));
            Guard.IsNotNull(programs, nameof(programs));

            Description = description;
            Information = information;
            // The program sequence must be non-null, but it may be empty.
            Programs = programs.ToReadOnlyCollection();
        }

        public string Description { get; }

        public string Information { get; }

        public IList<IProgram> Programs { get; }
    }
}
