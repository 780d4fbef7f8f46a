/*
 * Resets the six modification flags (added, deleted, changed, accepted, deleted before, deleted
 * after) of one CFC item. The work happens in the constructor, which applies the static
 * ClearModification to the item passed in. The static method can also be called on its own.
 */
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Visitor zum Löschen der Modifications-Flags aller CFCItems
    /// </summary>
    internal class ModificationsClearerVisitor : AbstractCFCItemVisitor
    {
        //---------------------------------------------------------------------
        // Initialisierung der Member
        //---------------------------------------------------------------------
        private ICFCItem _item = null;


        //---------------------------------------------------------------------
        // Konstruktor für Commandausführung über Control
        //---------------------------------------------------------------------
        public ModificationsClearerVisitor(ICFCItem item)
        {
            _item = item;

            // Actual item handling
            ClearModification(_item as ICFCModification);
        }


        /// <summary>
        /// Ignores null, so an item that is null or does not implement ICFCModification is left
        /// unchanged, because the as-cast in the constructor yields null.
        /// </summary>
        public static void ClearModification(ICFCModification modification)
        {
            if (modification != null)
            {
                modification.Added = false;
                modification.Deleted = false;
                modification.Changed = false;
                modification.Accepted = false;
                modification.DeletedAfter = false;
                modification.DeletedBefore = false;
            }
        }
    }
}
