/*
 * Builds library exclusion rules: an exclude pairs a display-name matcher with name prefixes that
 * are exempt, a filter groups excludes, and a relationship wraps a filter. The defaults are
 * created lazily through the factory registered in AP.Deps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace DeviceService
{
    [TypeGuid("{b057c467-82c2-4d82-8a2c-8082bbec776a}")]
    internal class LibraryConstraintsFactory : ILibraryConstraintsFactory
    {
        /// <summary>
        /// Its matcher rejects every name, so its null Excepts list is never enumerated by the
        /// availability check, which reads Excepts only on excludes that matched.
        /// </summary>
        private static readonly Lazy<ILibraryExclude> LazyDefaultExclusiveNoLibrary =
            new Lazy<ILibraryExclude>(
                () => AP.Deps.LibraryConstraintsFactory.CreateExclude(_ => false, null));

        /// <summary>
        /// Holds only the never-matching exclude, so a relationship using this filter allows every
        /// library.
        /// </summary>
        private static readonly Lazy<ILibraryFilter> LazyDefaultFilterAnyLibrary =
            new Lazy<ILibraryFilter>(
                () => AP.Deps.LibraryConstraintsFactory.CreateFilter(new[] {
                    AP.Deps.LibraryConstraintsFactory.DefaultExcludeNoLibrary}));

        public ILibraryExclude DefaultExcludeNoLibrary { get { return LazyDefaultExclusiveNoLibrary.Value; } }

        public ILibraryFilter DefaultFilterAnyLibrary { get { return LazyDefaultFilterAnyLibrary.Value; } }

        public ILibraryExclude CreateExclude(MatchLibraryCriteria matchLibrary, IEnumerable<string> excepts)
        {
            return new LibraryExclude(matchLibrary, excepts);
        }

        public ILibraryFilter CreateFilter(IEnumerable<ILibraryExclude> excludes)
        {
            return new LibraryFilter(excludes);
        }

        public ILibraryRelationship CreateRelationship(ILibraryFilter filter)
        {
            return new LibraryRelationship(filter);
        }
    }

    internal class LibraryExclude : ILibraryExclude
    {
        /// <summary>
        /// A matcher is required, but excepts may be null.
        /// </summary>
        public LibraryExclude(MatchLibraryCriteria matchLibrary, IEnumerable<string>  excepts)
        {
            MatchLibrary = matchLibrary ?? throw new ArgumentNullException("matchLibrary");
            Excepts = excepts;
        }

        public MatchLibraryCriteria MatchLibrary { get; private set; }

        public IEnumerable<string> Excepts { get; private set; }
    }

    internal class LibraryFilter : ILibraryFilter
    {
        public LibraryFilter(IEnumerable<ILibraryExclude> excludes)
        {
            // The list is copied to an array once and a null list becomes empty, so Excludes is
            // never null.
            var localExcludes = excludes != null ? excludes.ToArray() : null;
            Excludes = localExcludes ?? Enumerable.Empty<ILibraryExclude>();
        }

        public IEnumerable<ILibraryExclude> Excludes { get; private set; }
    }
}
