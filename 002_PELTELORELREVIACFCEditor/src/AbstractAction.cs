using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// This class is the abstract base class of all undoable actions
	/// in the CFC Editor. It defines the common methods and members of all
	/// actions in the CFC Editor.
	/// </summary>
	internal abstract class AbstractAction : IUndoableAction, IPageAffectedAction
	{
		#region Members
		protected IHost _host;
		private long[] _affectedPageIds;
		protected bool _bUseElementPageId = false;
		#endregion

		#region Abstract Members

		public abstract string Description { get; }
		public abstract object Undo();
        public abstract object Redo();

		#endregion

		#region Constructors

        /// <summary>
        /// Initializes a new instance of the AbstractAction class.
        /// </summary>
        /// <param name="host">the host</param>
        public AbstractAction(IHost host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("host");
            }
            _host = host;
            // Pages are captured at construction, so AffectedPageIds reports the selection when
            // the action was created, not when it is undone or redone.
            _affectedPageIds = _host.SelectedPageIds;
        }

		#endregion

		#region Protected Methods

		/// <summary>
		/// Gets the host's ImplementationObject if it is available for modification.
		/// </summary>
		/// <returns>the ImplementationObject</returns>
		protected ICFCImplementationObject GetModifiableImplementationObject()
		{
			if (!_host.AttemptToModify())
			{
				throw new InvalidOperationException("Cannot modify this object.");
			}
			return _host.ImplementationObject;
		}

		/// <summary>
		/// Gets the host's ImplementationObject if it is available for modification.
		/// </summary>
		/// <param name="host">the host</param>
		/// <returns>the ImplementationObject</returns>
		protected ICFCImplementationObject GetModifiableImplementationObject(IHost host)
		{
			if (!host.AttemptToModify())
			{
				throw new InvalidOperationException("Cannot modify this object.");
			}
			return host.ImplementationObject;
		}

		/// <summary>
		/// Assigns the owning page to the specified item.
		/// </summary>
		/// <param name="item">ICFCItem instance.</param>
		protected void AssignPageId(ICFCItem item)
        {
            // With no page selection, elements are detached from any page instead of failing.
            if (_host.SelectedPageIds == null)
            {
                if (item is ICFCElement2)
                {
                    ((ICFCElement2)item).OwningPage = null;
                }
                return;
            }

            if (item is ICFCElement2)
            {
                ICFCElement2 element = (ICFCElement2)item;
				// Unless the element's own page id is used, exactly one page must be selected to
				// know where the item goes.
				if (!_bUseElementPageId && _host.SelectedPageIds.Length != 1) 
				{
					throw new InvalidOperationException("None or multiple pages selected.");
				}

				long pageId;
				// The element's page id is used only if it parses as a long; otherwise the first
				// selected page is the fallback.
				if (!_bUseElementPageId || !long.TryParse(element.OwningPageId.ToString(), out pageId)) 
				{
					pageId = _host.SelectedPageIds[0];
				} 
                // The result of Find is cast with "as", so a non-page id yields a null owning
                // page.
                ICFCPage page = _host.ImplementationObject.Find(pageId) as ICFCPage;
                ((ICFCElement2)item).OwningPage = page;
            }
            else if (item is ICFCElement)
            {
                // Plain ICFCElement items cannot hold a page, so they are rejected; non-element
                // items pass through unchanged.
                throw new InvalidOperationException("Element being dropped on a page does not implement ICFCElement2.");
            }
        }

		internal static T CreateCloneOfPrototypeItem<T>(T prototypeItem, ICFCImplementationObject implObj, bool bAlwaysAssignNewIds) where T : ICFCItem
	    {
			// A null prototype or implementation object yields default(T) rather than an
			// exception.
			if (prototypeItem == null || implObj == null) return default(T);
		    // Ids are assigned on the prototype itself before cloning, so the prototype is
		    // modified and the clone inherits those ids.
		    AssurePrototypeHasIds(prototypeItem, implObj, bAlwaysAssignNewIds);
		    return (T)prototypeItem.Clone();
	    }

	    private static void AssurePrototypeHasIds(ICFCItem prototypeItem, ICFCImplementationObject implObj, bool alwaysAssignNewIds)
		{	
			prototypeItem.Accept(new AssignIdsVisitor(implObj, alwaysAssignNewIds));
		}

		#endregion

		#region IUndoableAction Members

		public bool Merge(IUndoableAction action)
		{
			// Actions of this kind are never merged; each stays a separate undo step.
			return false;
		}

		#endregion


		#region IPageAffectedAction Members

		public long[] AffectedPageIds
		{
			get { return _affectedPageIds; }
		}

		#endregion
	}
}
