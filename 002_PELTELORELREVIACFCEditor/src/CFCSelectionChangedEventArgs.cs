/*
 * Carries the ids of the selected items; the list is stored as it was passed, without being
 * copied.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCEditor
{
    public class CFCSelectionChangedEventArgs : EventArgs
    {
        public CFCSelectionChangedEventArgs(IList<long> selectedItems)
        {
            SelectedItems = selectedItems;
        }

        public IList<long> SelectedItems { get; }
    }
}
