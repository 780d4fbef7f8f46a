/*
 * Decides whether a stub lies beneath a top stub by walking its ancestors, starting with the stub
 * itself and following PLC links, until one matches the top predicate. Results are memoized per
 * ancestor in a dictionary keyed by StubEqualityComparer: every ancestor visited on a walk is
 * mapped to the top that was found, or to null when none was found, so later walks stop at the
 * first cached ancestor. Each top stub found is also kept in TopStubs in order of discovery and
 * maps to itself in the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;
using NetExtensions.Collections.Generic;

namespace CodeObject
{
    public class DescendantStubsScanner
    {
        public DescendantStubsScanner(MatchStub matchTopStub)
        {
            matchTopStub.RequireArgNotNull("matchTopStub");

            this.matchTopStub = matchTopStub;
        }

        public DescendantStubsScanner(IMetaObjectStub topStub)
            : this(CreateMatchStub(topStub))
        {
            // Registers topStub up front so it maps to itself and appears in TopStubs before any
            // scan reaches it.
            AddTopStub(topStub);
        }


        public IMetaObjectStub[] TopStubs
        {
            get { return topStubs.ToArray(); }
        }


        public IEnumerable<IMetaObjectStub> GetDescendantsOfTop(IEnumerable<IMetaObjectStub> stubs)
        {
            if (stubs == null)
                return Enumerable.Empty<IMetaObjectStub>();

            return stubs.Where(IsDescendant);
        }
        
        public bool IsDescendant(IMetaObjectStub stub)
        {
            return GetTop(stub) != null;
        }

        public IMetaObjectStub GetTop(IMetaObjectStub stub)
        {
            var ancestors = new List<IMetaObjectStub>();
            // ScanAncestors is lazy, so the cache check runs between ancestors and ends the walk
            // at the first known one; for chain A, B, Top with B already cached, only A is stored,
            // with B's top.
            foreach (var ancestor in ScanAncestors())
            {
                IMetaObjectStub topStub;
                if (cache.TryGetValue(ancestor, out topStub))
                {
                    SetCache(topStub);
                    return topStub;
                }

                ancestors.Add(ancestor);
            }

            // Nothing matched, so every visited ancestor is cached as having no top; a later call
            // for any of them finds null in the cache and returns null without walking.
            SetCache(null);
            return null;


            void SetCache(IMetaObjectStub topStub)
            {
                foreach (var ancestor in ancestors)
                {
                    cache[ancestor] = topStub;
                }
            }

            IEnumerable<IMetaObjectStub> ScanAncestors()
            {
                foreach (var ancestor in stub.GetAncestors(ParentOptions.IncludeStart | ParentOptions.UsePlc))
                {
                    if (matchTopStub(ancestor))
                    {
                        // The match is mapped to itself before it is yielded, so the caller's
                        // cache lookup on this same ancestor succeeds and returns it as the top.
                        AddTopStub(ancestor);
                        yield return ancestor;
                        yield break;
                    }

                    yield return ancestor;
                }
            }
        }


        private static MatchStub CreateMatchStub(IMetaObjectStub stub)
        {
            // Uses the same comparer as the cache, so an equal but distinct stub instance also
            // counts as the top.
            return s => StubCmp.Equals(s, stub);
        }


        private void AddTopStub(IMetaObjectStub topStub)
        {
            // The guard keeps TopStubs free of duplicates and leaves any existing cache entry for
            // the stub unchanged.
            if (!cache.ContainsKey(topStub))
            {
                cache[topStub] = topStub;
                topStubs.Add(topStub);
            }
        }


        private static readonly StubEqualityComparer StubCmp = new StubEqualityComparer();


        private readonly MatchStub matchTopStub;
        private readonly List<IMetaObjectStub> topStubs = new List<IMetaObjectStub>();

        private readonly Dictionary<IMetaObjectStub, IMetaObjectStub> cache =
            new Dictionary<IMetaObjectStub, IMetaObjectStub>(StubCmp);
    }
}
