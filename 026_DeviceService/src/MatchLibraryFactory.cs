/*
 * Creates library predicates over display names: one that accepts every name, a vendor matcher,
 * and an any-of combinator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace DeviceService
{
    [TypeGuid("{5ce02842-0132-4cba-977a-80d40757944e}")]
    public class MatchLibraryFactory : IMatchLibraryFactory
    {
        private static readonly MatchLibraryCriteria MatchAnyLibrary = displayLibraryName => true;

        public MatchLibraryCriteria DefaultMatchAnyLibrary { get { return MatchAnyLibrary; } }

        public MatchLibraryCriteria Create(string company)
        {
            if (company == null)
                throw new ArgumentNullException("company");
            if (String.IsNullOrWhiteSpace(company))
                throw new ArgumentException("Argument cannot be empty.", "company");

            // A name that DisplayNameParser cannot split into title, version and vendor never
            // matches. Otherwise the vendor must equal company, ignoring case.
            return displayName =>
            {
                string title, version, vendor;
                if (!AP.Deps.DisplayNameParser.ParseDisplayName(displayName, out title, out version, out vendor))
                    return false;

                return StringComparer.OrdinalIgnoreCase.Equals(company, vendor);
            };
        }

        public MatchLibraryCriteria CreateAny(IEnumerable<MatchLibraryCriteria> matches)
        {
            if (matches == null)
                throw new ArgumentNullException("matches");

            // The matchers are copied once, so later changes to the source sequence do not affect
            // the predicate, and an empty set matches no name.
            var matchesArray = matches.ToArray();

            return displayName => matchesArray.Any(p => p(displayName));
        }
    }
}
