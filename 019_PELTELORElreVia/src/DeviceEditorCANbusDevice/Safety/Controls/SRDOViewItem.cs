using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls
{
    #region SRDOMappingViewItem

    public class SRDOMappingViewItem : ExtendedListViewChildItem
    {
        public SRDOMappingViewItem(SRDOViewItem parent, SRDOMapping mapping)
        {
#if DEBUG
            System.Diagnostics.Debug.Assert(null != mapping);
            System.Diagnostics.Debug.Assert(null != parent);
#endif

            Parent = parent;
            Mapping = mapping;
            Text = mapping.MappingPlainObject.MappedObj.ParameterName;
            SubItems.Add("16#" + mapping.MappingPlainObject.uiMappedIndex.ToString("X") + ":16#" + mapping.MappingPlainObject.byMappedSubIdx.ToString("X2"));
            SubItems.Add("16#" + mapping.MappingInverseObject.uiMappedIndex.ToString("X") + ":16#" + mapping.MappingInverseObject.byMappedSubIdx.ToString("X2"));
            SubItems.Add(mapping.MappingInverseObject.byBitSize.ToString());
            ReadOnly = parent.ReadOnly;
        }

        #region Properties

        public SRDOMapping Mapping { get; }

        public SRDOViewItem Parent { get; }

        #endregion Properties

        public override Brush GetCustomTextBrush(int iColumn)
        {
            if (ReadOnly) return SystemBrushes.GrayText;
          
            return base.GetCustomTextBrush(iColumn);
        }
    }

    #endregion SRDOMappingViewItem

    #region SRDOViewItem

    public class SRDOViewItem : ExtendedListViewItem
    {
        public SRDOViewItem(SRDOObject srdo)
        {
#if DEBUG
            System.Diagnostics.Debug.Assert(null != srdo);
#endif

            SRDO = srdo;

            Text = "16#" + SRDO.uiIndex.ToString("X") + ": " + SRDO.ComObj.ParameterName;

            string valid = "16#" + SRDO.COBID1.uiCOBID.ToString("X");
            SubItems.Add(valid);

            valid = "16#" + SRDO.COBID2.uiCOBID.ToString("X");
            SubItems.Add(valid);

            SubItems.Add((SRDO.uiByteSize*8).ToString());

            if (SRDO.AllowedInformationDirection == InformationDirection.TX)
                ToolTipText = string.Format(Strings.TxSRDOToolTip, "16#" + SRDO.COBID1.uiCOBID.ToString("X"), "16#" + SRDO.COBID2.uiCOBID.ToString("X"), SRDO.RefreshTimeSCT);
            else
                ToolTipText = string.Format(Strings.RxSRDOToolTip, "16#" + SRDO.COBID1.uiCOBID.ToString("X"), "16#" + SRDO.COBID2.uiCOBID.ToString("X"), SRDO.RefreshTimeSCT, SRDO.SRVT);
            Checked = SRDO.InformationDirection != InformationDirection.NONE;

            MappingItems = new List<SRDOMappingViewItem>();
            if (SRDO.lMappings.Count > 0)
            {
                foreach (SRDOMapping map in SRDO.lMappings)
                {
                    SRDOMappingViewItem newItem = new SRDOMappingViewItem(this, map);
                    newItem.ReadOnly = SRDO.eOwner == ObjectOwner.SafeIORange;
                    MappingItems.Add(newItem);
                }
            }
        }

        #region Properties

        public List<SRDOMappingViewItem> MappingItems { get; }

        public SRDOObject SRDO { get; }

        #endregion Properties

        public override Brush GetCustomTextBrush(int iColumn)
        {
            if (ReadOnly) return SystemBrushes.GrayText;
           
            return base.GetCustomTextBrush(iColumn);
        }
    }

    #endregion SRDOViewItem
}
