/*
 * Stores value lists keyed by page id; Store, Retrieve and Clean act per page, and Changed reports
 * the page id.
 */
using System;
using System.Collections.Generic;

namespace TargetWizard.TargetPages.PageService
{
    public interface IWizardPageValueStore<TValue>
    {
        event EventHandler<WizardPageValueEventArgs> Changed;

        void Clean(string pageId);

        IList<TValue> Retrieve(string pageId);

        void Store(string pageId, IEnumerable<TValue> values);
    }
}
