/*
 * Walks a CFC object tree as a visitor with overridable hooks. Each Visit overload throws
 * ArgumentNullException on a null item, then calls the matching protected DoAction hook. For
 * implementation objects, elements and pages, the hook returns a bool that decides whether
 * children are visited: each child is handed this visitor through Accept. DoActionFinal runs
 * afterwards either way, giving before-and-after callbacks. Texts, pins, connections and
 * parameters are leaves with void hooks. The defaults descend everywhere and do nothing, so
 * subclasses override only what they need.
 */
using System;

using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    abstract class AbstractCFCItemVisitor : ICFCItemVisitor2
    {
        #region ICFCItemVisitor2 Members
        /// <summary>
        /// An implementation object's only children are its Items list, and DoActionFinal runs even
        /// when DoAction pruned them.
        /// </summary>
        public void Visit(ICFCImplementationObject impl)
        {
            if (impl == null)
            {
                throw new ArgumentNullException("impl");
            }
            if (this.DoAction(impl))
            {
                this.AcceptChildren(impl.Items);
            }
            this.DoActionFinal(impl);
        }

        public void Visit(ICFCElement item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Children are walked in a fixed order: inputs, outputs, texts, parameters, nested
            // items, then prepared parameters when the element also implements ICFCElement4.
            if (this.DoAction(item))
            {
                this.AcceptChildren(item.Inputs);
                this.AcceptChildren(item.Outputs);
                this.AcceptChildren(item.Texts);
                this.AcceptChildren(item.Parameters);
                this.AcceptChildren(item.Items);
                if (item is ICFCElement4)
                {
                    this.AcceptChildren(((ICFCElement4)item).PreparedParameters);
                }
            }
            this.DoActionFinal(item);
        }

        public void Visit(ICFCText item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.DoAction(item);
        }

        public void Visit(ICFCPin item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.DoAction(item);
        }

        public void Visit(ICFCConnection item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.DoAction(item);
        }

        public void Visit(ICFCParameter item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.DoAction(item);
        }

        public void Visit(ICFCPage item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // A page's children are its Name and Description, each handed this visitor through
            // Accept directly rather than via AcceptChildren.
            if (this.DoAction(item))
            {
                item.Name.Accept(this);
                item.Description.Accept(this);
            }
            this.DoActionFinal(item);
        }
        #endregion

        #region virtual methods for derived classes
        #region ICFCImplementationObject
        /// <summary>
        /// By default this returns true and descends into children. An override that returns false
        /// skips that subtree but still receives DoActionFinal.
        /// </summary>
        protected virtual bool DoAction(ICFCImplementationObject item)
        {
            return true;
        }
        protected virtual void DoActionFinal(ICFCImplementationObject item)
        {
        }
        #endregion
        #region Element
        protected virtual bool DoAction(ICFCElement item)
        {
            return true;
        }
        protected virtual void DoActionFinal(ICFCElement item)
        {
        }
        #endregion
        #region ICFCText
        /// <summary>
        /// Leaf hooks return void because these items have no children to prune.
        /// </summary>
        protected virtual void DoAction(ICFCText item)
        {
        }
        #endregion
        #region ICFCPin
        protected virtual void DoAction(ICFCPin item)
        {
        }
        #endregion
        #region ICFCConnection
        protected virtual void DoAction(ICFCConnection item)
        {
        }
        #endregion
        #region ICFCParameter
        protected virtual void DoAction(ICFCParameter item)
        {
        }

        #endregion
        #region Page
        protected virtual bool DoAction(ICFCPage item)
        {
            return true;
        }
        protected virtual void DoActionFinal(ICFCPage item)
        {
        }
        #endregion
        #endregion

        /// <summary>
        /// A null list is treated as empty. Items are visited in the list's enumeration order, each
        /// with its whole subtree before the next.
        /// </summary>
        private void AcceptChildren(ICFCItemList list)
        {
            if (list != null)
            {
                foreach (ICFCItem item in list)
                {
                    item.Accept(this);
                }
            }
        }
    }
}
