/*
 * Holds a list of CFC items for copy and paste as a GenericObject2 that is saved under the key
 * Items. The constructor appends the given items in their order, and Items returns them as an
 * array.
 */
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// A list of CFC-Items for Copy/Paste
    /// </summary>
    [TypeGuid("{CADE3536-8C81-44b8-95A4-3E4F4059DFE2}")]
    [StorageVersion("3.3.0.0")]
    public class CFCClipboardItemList : GenericObject2
    {
        /// <summary>
        /// The attributes store the list under the key Items and give its storage versions, and
        /// duplication is marked ByReference.
        /// </summary>
        [DefaultSerialization("Items")]
        [StorageVersion("3.3.0.0")]
        [StorageSaveAsNonGenericCollection("3.3.0.0-3.5.0.255")]
        [DefaultDuplication(DuplicationMethod.ByReference)]
        private LList<ICFCItem> _items = new LList<ICFCItem>();
        public CFCClipboardItemList()
        {
        }
        /// <summary>
        /// Appends items after the field initializer has already created an empty list, so the list
        /// starts empty.
        /// </summary>
        public CFCClipboardItemList(ICFCItem[] items)
        {
            _items.AddRange(items);
        }
        public ICFCItem[] Items
        {
            get
            {
                return _items.ToArray();
            }
        }
    }
}
