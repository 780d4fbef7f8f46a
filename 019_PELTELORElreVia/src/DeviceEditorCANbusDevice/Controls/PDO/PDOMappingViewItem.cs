/*
 * Builds one child row of a PDO list, showing a single mapping entry: its name, its mapped address
 * and its bit size. Read-only status comes from two places, an own flag and whether the parent PDO
 * is owned by an IO range.
 */
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
    public class PDOMappingViewItem : ExtendedListViewChildItem
    {
        #region Construction

        public PDOMappingViewItem(PDOViewItem parent, PDOMappingEntry mapping)
            : base()
        {			
            Parent = parent;
            Mapping = mapping;

            // Falls back to a fixed label when the mapping points at no known object.
            if (mapping.MappedObj != null)
                Text = mapping.MappedObj.ParameterName;
            else
                Text = "Unknown object";			
            
            // Index 0x6000 and subindex 1 give "16#6000:16#01"; the subindex is padded to two hex
            // digits, the index is not.
            SubItems.Add("16#" + mapping.uiMappedIndex.ToString("X")+":16#" + mapping.byMappedSubIdx.ToString("X2"));
            SubItems.Add(mapping.byBitSize.ToString());
        }

        private bool _bReadonly;
        public override bool ReadOnly
        {
            get
            {
                // Read-only if set explicitly or if the parent PDO is owned by IORange, so setting
                // false cannot unlock an IO range mapping.
                return _bReadonly || Parent.pdo.eOwner == ObjectOwner.IORange;
            }
            set
            {
                _bReadonly = value;
            }
        }
        
        #endregion

        #region Public Properties

        public PDOMappingEntry Mapping { get; private set; }
        public PDOViewItem Parent { get; private set; }
        #endregion

        public override bool GetCustomFontStyle(int iColumn, out FontStyle fontstyle)
        {
            fontstyle = FontStyle.Regular;
            // Returns false, so the Regular style assigned above is not applied as a custom style.
            return false;
            
        }

        public override Brush GetCustomTextBrush(int iColumn)
        {
            if (ReadOnly)
                return SystemBrushes.GrayText;

            return base.GetCustomTextBrush(iColumn);
        }
    }
}
