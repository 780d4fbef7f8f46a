/*
 * Gathers, in visit order, every item of a walked CFC tree that satisfies a predicate. Each typed
 * hook upcasts to ICFCItem and funnels into one private test-and-add method, and the element and
 * page hooks return true so no subtree is skipped. Implementation objects are not tested
 * themselves, only their descendants. Read Result after the walk.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Collects all ICFCItems which fulfill the predicate condition
    /// </summary>
    class CollectItemsVisitor : AbstractCFCItemVisitor
    {
        private Predicate<ICFCItem> _predicate;
        private LList<ICFCItem> _result = new LList<ICFCItem>();

        internal CollectItemsVisitor(Predicate<ICFCItem> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            this._predicate = predicate;
        }
        
        internal IEnumerable<ICFCItem> Result
        {
            get { return this._result; }
        }

        #region AbstractCFCItemVisitor

        protected override void DoAction(ICFCConnection item)
        {
            // The cast is needed because, without it, overload resolution would pick this same
            // override and recurse endlessly.
            this.DoAction((ICFCItem)item);
        }

        protected override bool DoAction(ICFCElement item)
        {
            this.DoAction((ICFCItem)item);
            return true;
        }

        protected override void DoAction(ICFCParameter item)
        {
            this.DoAction((ICFCItem)item);
        }

        protected override void DoAction(ICFCPin item)
        {
            this.DoAction((ICFCItem)item);
        }

        protected override void DoAction(ICFCText item)
        {
            this.DoAction((ICFCItem)item);
        }

        protected override bool DoAction(ICFCPage item)
        {
            this.DoAction((ICFCItem)item);
            return true;
        }

        private void DoAction(ICFCItem item)
        {
            if (this._predicate(item))
            {
                this._result.Add(item);
            }
        }

        #endregion
    }
}
