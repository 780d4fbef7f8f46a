/*
 * Gives CFC items identifiers while a visitor walks them. Connections, elements, parameters, pins,
 * texts and pages all go through one private handler. That handler draws the next id from the
 * generator of the implementation object's owner. An item keeps its current id unless the id is
 * negative or the visitor was built with alwaysAssignNewIds set.
 */
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class AssignIdsVisitor : AbstractCFCItemVisitor
    {
        private ICFCImplementationObject _implObj;
        private bool _alwaysAssignNewIds;

        internal AssignIdsVisitor(ICFCImplementationObject implObj, bool alwaysAssignNewIds)
        {
            if (implObj == null) throw new ArgumentNullException("implObj");
            _implObj = implObj;
            _alwaysAssignNewIds = alwaysAssignNewIds;
        }

        protected override void DoAction(ICFCConnection item)
        {
            DoAction((ICFCItem)item);
        }

        protected override bool DoAction(ICFCElement item)
        {
            DoAction((ICFCItem)item);
            return true;
        }

        protected override void DoAction(ICFCParameter item)
        {
            DoAction((ICFCItem)item);
        }

        protected override void DoAction(ICFCPin item)
        {
            DoAction((ICFCItem)item);
        }

        protected override void DoAction(ICFCText item)
        {
            DoAction((ICFCItem)item);
        }

        protected override bool DoAction(ICFCPage item)
        {
            DoAction((ICFCItem)item);
            return true;
        }

        private void DoAction(ICFCItem item)
        {
            if ((item.Id < 0) || _alwaysAssignNewIds)
            {
                // Ids come from the owner's generator, not from the implementation object itself.
                // The cast throws at run time if the object does not implement IEmbeddedObject.
                item.Id = ((IEmbeddedObject)_implObj).OwnerObject.UniqueIdGenerator.GetNext(true);
            }
        }
    }
}
