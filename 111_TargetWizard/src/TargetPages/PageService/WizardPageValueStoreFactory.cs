/*
 * Each Create call hands out a new in-memory store of its own. A store maps a page id to that
 * page's list of values, and it raises Changed with the page id whenever a page's values are
 * stored or really removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;

namespace TargetWizard.TargetPages.PageService
{
    /// <summary>
    /// Creates stores that keep the values of each page apart; storing replaces a page's values.
    /// </summary>
    [TypeGuid("{BC5D6E49-8C5C-46FD-B927-A4BF9D876FFE}")]
    internal class WizardPageValueStoreFactory : IWizardPageValueStoreFactory
    {
        public IWizardPageValueStore<TValue> Create<TValue>() => new WizardPageValueStore<TValue>();

        private class WizardPageValueStore<TValue> : IWizardPageValueStore<TValue>
        {
            private readonly Dictionary<string, List<TValue>> values = new Dictionary<string, List<TValue>>();

            public event EventHandler<WizardPageValueEventArgs> Changed;

            public void Clean(string pageId)
            {
                // Changed fires only when the page had values, so cleaning an unknown id is
                // silent.
                if (values.Remove(pageId))
                {
                    Changed?.Invoke(this, new WizardPageValueEventArgs(pageId));
                }
            }

            /// <summary>
            /// Callers get a copy, so changing it leaves the store as it is; an unknown page gives
            /// a new empty list.
            /// </summary>
            public IList<TValue> Retrieve(string pageId) => values.TryGetValue(pageId, out List<TValue> pageValues) ? pageValues.ToList() : new List<TValue>();

            public void Store(string pageId, IEnumerable<TValue> pageValues)
            {
                // The incoming sequence is copied, so later changes to it don't reach the store.
                values[pageId] = pageValues.ToList();
                Changed?.Invoke(this, new WizardPageValueEventArgs(pageId));
            }
        }
    }
}
