/*
 * Immutable description of one program: a required non-blank name, an optional flag, its IEC
 * languages and child programs. Both sequences are stored through ToReadOnlyCollection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using CdsObjectsHelper.Pous;

using CommunityToolkit.Diagnostics;

using NetExtensions;

namespace TargetWizard.Programs
{
    [DebuggerDisplay("{Name}: [{string.Join(\", \", IecLanguages)}]")]
    internal class Program : IProgram
    {
        public Program(string name, bool isOptional, IEnumerable<IecLanguage> iecLanguages, IEnumerable<IProgram> childrenPrograms)
        {
            Guard.IsNotNullOrWhiteSpace(name, nameof(name));
            Guard.IsNotNull(iecLanguages, nameof(iecLanguages));

            Name = name;
            IsOptional = isOptional;
            IecLanguages = iecLanguages.ToReadOnlyCollection();
            // A null children sequence is accepted and treated as empty, whereas a null language
            // sequence is rejected by the guard above.
            ChildrenPrograms = (childrenPrograms ?? Array.Empty<IProgram>()).ToReadOnlyCollection();
        }

        public string Name { get; }

        public bool IsOptional { get; }

        public IList<IecLanguage> IecLanguages { get; }

        public IList<IProgram> ChildrenPrograms { get; }
    }
}
