/*
 * List-view rows for the SRDO safety editor. SRDOViewItem turns one SRDO into a header row showing
 * its index and name, both COB-IDs, its bit length and a tooltip. It then builds one
 * SRDOMappingViewItem per entry of its MappingList. Each mapping row shows the plain object's
 * name, the plain and inverse objects' display strings, and the inverse object's length. Both
 * kinds of row draw grey text when their read-only state is set. SRDONode and SRDOMappingNode
 * build throwaway instances of these rows only to read their column texts.
 */
using System.Drawing;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety.Controls
{
    public class SRDOMappingViewItem : ExtendedListViewChildItem
    {
        public SRDOMappingViewItem(SRDOViewItem parent, SRDOMapping mapping)
        {
            this.Parent = parent;
            this.Mapping = mapping;
            
            // The order of the SubItems adds matters, because SRDOMappingNode.GetValue reads these
            // texts back by SubItems index.
            base.Text = mapping.PlainObject.stName;
            SubItems.Add(mapping.PlainObject.DisplayString);
            SubItems.Add(mapping.InverseObject.DisplayString);
            SubItems.Add(mapping.InverseObject.uiLength.ToString());
        }

        public SRDOMapping Mapping { get; private set; }
        
        public SRDOViewItem Parent { get; private set; }

        /// <summary>
        /// This is read live from the mapping's parent flag on every access, so the row greys out
        /// as soon as that flag changes.
        /// </summary>
        public override bool ReadOnly => Mapping.Parent.IsMappingReadOnly;

        public override Brush GetCustomTextBrush(int iColumn)
        {
            if (ReadOnly) return SystemBrushes.GrayText;

            return base.GetCustomTextBrush(iColumn);
        }

    }

    public class SRDOViewItem : ExtendedListViewItem
    {
        public SRDOViewItem(SRDO srdo)
        {
            SRDO = srdo;            
            
            // The index is written in hex without padding. For example, CommObjectIndex 0x1301
            // with name "Sx" gives "16#1301: Sx".
            base.Text = "16#" + SRDO.CommObjectIndex.ToString("X") + ": " + SRDO.Name;
            string cobid1 = "16#" + SRDO.COBID1.ToString("X");
            // The normalized formula is shown in parentheses only when the parser reports that
            // COBID1 needs calculation; COBID2 never gets a formula suffix.
            if (COBIDFormulaParser.NeedsCalculation(SRDO.COBID1Formula, out _))
            {
                string stFormat = COBIDFormulaParser.NormalizeFormula(SRDO.COBID1Formula, true);
                cobid1 += " ("+ stFormat+")";
            }
            
            SubItems.Add(cobid1);
            SubItems.Add("16#" + SRDO.COBID2.ToString("X"));
            SubItems.Add(SRDO.BitDataLength.ToString());
            ToolTipText = string.Format(
                Strings.SRDOToolTip, 
                "16#"+SRDO.COBID1.ToString("X"), 
                "16#"+SRDO.COBID2.ToString("X"), 
                SRDO.RefreshTime,
                SRDO.SCT,
                SRDO.SRVT);  // weitere Informationen
            
            // This only ever sets Checked; a disabled SRDO leaves the default state.
            if (SRDO.Enabled)
                Checked = true;

            // The list is always created, so MappingItems is empty rather than null when the SRDO
            // has no mappings.
            MappingItems = new System.Collections.Generic.List<SRDOMappingViewItem>();
            if (SRDO.MappingList.Count > 0)
            {
                foreach (SRDOMapping mapping in SRDO.MappingList)
                {
                    MappingItems.Add(new SRDOMappingViewItem(this, mapping));
                }
            }
            
        }

        public System.Collections.Generic.List<SRDOMappingViewItem> MappingItems { get; }

        /// <summary>
        /// Reading ReadOnly always reports the SRDO's direction lock; a value assigned goes to the
        /// base property and is not what the getter returns.
        /// </summary>
        public override bool ReadOnly
        {
            get => SRDO.IsDirectionReadonly;
            set => base.ReadOnly = value;
        }

        public SRDO SRDO { get; private set; }

        public override Brush GetCustomTextBrush(int iColumn)
        {
            if (ReadOnly) return SystemBrushes.GrayText;

            return base.GetCustomTextBrush(iColumn);
        }

    }
}
