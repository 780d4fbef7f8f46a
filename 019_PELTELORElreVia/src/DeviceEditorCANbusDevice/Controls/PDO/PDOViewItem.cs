/*
 * Builds a bold parent row of a PDO list from a PDO object and a node id. It shows the PDO index
 * and name, the effective COB-ID, the size in bits, and a tooltip that includes a readable
 * transmission type. It also creates one PDOMappingViewItem per mapping entry, kept in
 * MappingItems for the list to show as children.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
	public class PDOViewItem : ExtendedListViewItem
	{
		#region Construction
		
		public PDOViewItem(PDOObject pdo, uint uiNodeId)
		{
			this.pdo = pdo;
			this.Text = "16#" + this.pdo.uiIndex.ToString("X")+": " + this.pdo.ComObj.ParameterName;
            
	
			// A formula COB-ID is relative to the node: base 0x180 with node 5 gives 0x185,
			// displayed as "16#185" followed by the formula in parentheses.
			uint COBId = this.pdo.COBID.uiCOBID;
			if(this.pdo.COBID.bIsFormula)
				COBId += uiNodeId;
			// Masks to the low 27 bits, clearing bits 27 and above, after the node id is added.
			COBId &= 0x7ffffff;
			
			string strCOBID = "16#"+COBId.ToString("X");
			if( this.pdo.COBID.bIsFormula )
				strCOBID += " ("+this.pdo.COBID.SimpleFormula+")";
			this.SubItems.Add(strCOBID);
						
			// The column shows bits: a PDO of 4 bytes shows 32.
			this.SubItems.Add((this.pdo.uiByteSize*8).ToString());
			

			string strTransmissionType;
			// Value 0 and 254 to 255 have fixed texts. Any other value, such as 1 to 251, is shown
			// as cyclic synchronous with its number. 252 and 253 depend on direction: a TPDO gets
			// their own texts, while an RPDO shows 252 as cyclic synchronous and 253 with the 254
			// text.
			switch(this.pdo.byTransmissionType)
			{
                case 0:
                    strTransmissionType = Strings.TransmissionType0;
                    break;
                case 252:
                    {
                        if (pdo.Type == EditorPages.PdoType.TPDO)
                            strTransmissionType = Strings.TransmissionType252;
                        else
                            strTransmissionType = string.Format(Strings.TransmissionType_CyclicSynchronous, this.pdo.byTransmissionType);
                    }
                    break;
                case 253:
                    {
                        if (pdo.Type == EditorPages.PdoType.TPDO)
                            strTransmissionType = Strings.TransmissionType253;
                        else
                            strTransmissionType = Strings.TransmissionType254;
                    }
                    break;
                case 254:
                    strTransmissionType = Strings.TransmissionType254;
                    break;
                case 255:
                    strTransmissionType = Strings.TransmissionType255;
                    break;
                default:
                    strTransmissionType = string.Format(Strings.TransmissionType_CyclicSynchronous, this.pdo.byTransmissionType);
                    break;
			}

            // The inhibit time is multiplied by 100 before formatting; the event time is passed
            // unchanged.
            ToolTipText = string.Format(Strings.PDOToolTip, "16#" + COBId.ToString("X"), strTransmissionType, this.pdo.uiEventTime, pdo.uiInhibitTime*100);
			
			// The row's check box mirrors whether the PDO's COB-ID is enabled.
			Checked = this.pdo.COBID.bEnabled;
			
            this.MappingItems = new List<PDOMappingViewItem>();
			// With no mappings, MappingItems stays an empty list rather than null.
			if( this.pdo.lMappings.Count > 0 )
			{
				foreach(PDOMappingEntry mapping in this.pdo.lMappings)
				{
					PDOMappingViewItem item = new PDOMappingViewItem(this, mapping);
                    // Sets the child's own flag as well; its ReadOnly getter also checks the same
                    // owner condition.
                    item.ReadOnly = this.pdo.eOwner == ObjectOwner.IORange;
                    MappingItems.Add(item);
				}
			}
		}
		#endregion

        #region Public Properties
        public List<PDOMappingViewItem> MappingItems { get; private set; }
		
		public PDOObject pdo { get;  private set; }

        public override bool ReadOnly
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Returns false, so the Bold style set here is not applied as a custom style.
        /// </summary>
        public override bool GetCustomFontStyle(int iColumn, out FontStyle fontstyle)
        {
            fontstyle = FontStyle.Bold;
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
