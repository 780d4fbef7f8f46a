/*
 * Immutable value pairing a program name with its IEC language, equal when both match and
 * implicitly convertible from a (name, language) tuple.
 */
using System;

using CdsObjectsHelper.Pous;

namespace TargetWizard.Programs
{
    public readonly struct ResolvedProgram : IEquatable<ResolvedProgram>
    {
        public ResolvedProgram(string name, IecLanguage iecLanguage)
        {
            Name = name;
            IecLanguage = iecLanguage;
        }

        public string Name { get; }
        public IecLanguage IecLanguage { get; }
        /// <summary>
        /// Lets a tuple be passed wherever a ResolvedProgram is expected.
        /// </summary>
        public static implicit operator ResolvedProgram((string name, IecLanguage iecLanguage) value) => ToResolvedProgram(value);

        public static bool operator ==(ResolvedProgram left, ResolvedProgram right) => left.Equals(right);

        public static bool operator !=(ResolvedProgram left, ResolvedProgram right) => !(left == right);

        public static ResolvedProgram ToResolvedProgram((string name, IecLanguage iecLanguage) value) => new ResolvedProgram(value.name, value.iecLanguage);

        public override bool Equals(object obj) => obj is ResolvedProgram program && Equals(program);

        /// <summary>
        /// String == is ordinal and case-sensitive, so "Main" and "main" are different programs.
        /// </summary>
        public bool Equals(ResolvedProgram other) => Name == other.Name &&
                   IecLanguage == other.IecLanguage;

        /// <summary>
        /// Hashes the same two fields Equals compares, so equal values hash alike in dictionaries
        /// and sets.
        /// </summary>
        public override int GetHashCode() => (Name, IecLanguage).GetHashCode();
    }
}
