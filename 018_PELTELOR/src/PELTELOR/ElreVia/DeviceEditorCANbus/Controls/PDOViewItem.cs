/*
 * Builds list-view rows for a PDO and its mapping entries. A PDOViewItem shows the index and name,
 * the COB-ID (followed by its normalized formula when the generic COB-ID needs calculation), the
 * bit length, and a tooltip with transmission type, event timer and inhibit time. It also creates
 * one PDOMappingViewItem child per mapping entry. Each child keeps a back-reference to its parent
 * row and reads the shared PDO's read-only flags and CANopen-manager flag through it. Read-only
 * rows are drawn in gray text, and rows not processed by the CANopen manager are drawn in italics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
	public class PDOViewItem : ExtendedListViewItem
	{
		private bool _bReadonly;

		public PDO pdo { get; }

		public List<PDOMappingViewItem> MappingItems { get; }

		public PDOViewItem(PDO pdo)
		{
			this.pdo = pdo;

			Text = "16#" + this.pdo.uiPDOIndex.ToString("X") + ": " + this.pdo.stName;

			var cobid = @"16#" + this.pdo.COBID.ToString("X");
			// The formula in parentheses is appended only when NeedsCalculation reports one, so a
			// fixed COB-ID shows just the 16# hex value.
			if (COBIDFormulaParser.NeedsCalculation(this.pdo.stGenericCobID, out _))
			{
				var formula = COBIDFormulaParser.NormalizeFormula(this.pdo.stGenericCobID, true);
				cobid += @" (" + formula + @")";
			}

			SubItems.Add(cobid);
			SubItems.Add(this.pdo.PDOBitLength.ToString());

			string transmissionTypeString;
			// Types 0, 254 and 255 get fixed texts. 252 and 253 depend on direction: for an RPDO
			// each has its own text; otherwise 252 gets the cyclic-synchronous text and 253 reuses
			// the 254 text. Any other value, e.g. 5, is shown as cyclic synchronous with that
			// number inserted.
			switch (pdo.pdodata.usTransmissionType)
			{
				case 0:
					transmissionTypeString = Strings.TransmissionType0;
					break;
				case 252:
					transmissionTypeString = pdo.Type == PDOType.RPDO
						? Strings.TransmissionType252
						: string.Format(Strings.TransmissionType_CyclicSynchronous, this.pdo.pdodata.usTransmissionType);
					break;
				case 253:
					transmissionTypeString = pdo.Type == PDOType.RPDO ? Strings.TransmissionType253 : Strings.TransmissionType254;
					break;
				case 254:
					transmissionTypeString = Strings.TransmissionType254;
					break;
				case 255:
					transmissionTypeString = Strings.TransmissionType255;
					break;
				default:
					transmissionTypeString = string.Format(Strings.TransmissionType_CyclicSynchronous,
					                                        this.pdo.pdodata.usTransmissionType);
					break;
			}

			// The inhibit time is multiplied by 100 before formatting, so a stored 10 is passed as
			// 1000.
			ToolTipText = string.Format(Strings.PDOToolTip,
										@"16#" + this.pdo.COBID.ToString("X"),
										transmissionTypeString,
										this.pdo.pdodata.uiEventTimer,
										pdo.pdodata.uiInhibitTime * 100);
			var s = ToolTipText;
			// A blank line and the manager-processing note are appended after the formatted
			// tooltip in both cases.
			ToolTipText = pdo.bProcessByCANopenManager ?
							s + "\r\n\r\n" + Strings.ProcessedByCANopenManager :
							s + "\r\n\r\n" + Strings.NotProcessedByCANopenManager;

			Checked = this.pdo.Enabled;

			// add mappingitems
			MappingItems = new List<PDOMappingViewItem>();
			// A PDO with no mapping entries leaves MappingItems empty rather than null.
			if (this.pdo.pdomapping.Count > 0)
				foreach (PDOMapping map in this.pdo.pdomapping)
					MappingItems.Add(new PDOMappingViewItem(this, map));
		}

		/// <summary>
		/// A row is read-only if this was set explicitly or if the PDO's COB-ID is read-only;
		/// setting false cannot override the latter.
		/// </summary>
		public override bool ReadOnly
		{
			get => _bReadonly || pdo.IsCOBIDReadonly;
			set => _bReadonly = value;
		}

		public override Brush GetCustomTextBrush(int iColumn)
			=> ReadOnly ? SystemBrushes.GrayText : base.GetCustomTextBrush(iColumn);

		public override bool GetCustomFontStyle(int iColumn, out FontStyle fontstyle)
		{
			fontstyle = FontStyle.Bold;
			if (!pdo.bProcessByCANopenManager)
				fontstyle |= FontStyle.Italic;
			return true;
		}
	}

	/// <summary>
	/// Child row for one mapping entry, showing its name, display string and length, tied to the
	/// PDOViewItem that created it.
	/// </summary>
	public class PDOMappingViewItem : ExtendedListViewChildItem
	{
		private bool _bReadonly;

		public PDOMapping Mapping { get; }

		public PDOViewItem Parent { get; }

		public PDOMappingViewItem(PDOViewItem parent, PDOMapping mapping)
		{
			Parent = parent;
			Mapping = mapping;
			Text = mapping.stName;
			SubItems.Add(mapping.DisplayString);
			SubItems.Add(mapping.uiLength.ToString());
		}

		public override bool ReadOnly
		{
			// A child is read-only when set explicitly or when the parent PDO's mapping is
			// read-only, which is a separate flag from the parent row's COB-ID rule.
			get => _bReadonly || Parent.pdo.IsPDOMappingReadonly;
			set => _bReadonly = value;
		}

		public override Brush GetCustomTextBrush(int iColumn)
			=> ReadOnly ? SystemBrushes.GrayText : base.GetCustomTextBrush(iColumn);

		public override bool GetCustomFontStyle(int iColumn, out FontStyle fontstyle)
		{
			// Children use regular weight where the parent row is bold; italics are added under
			// the same manager condition as the parent.
			fontstyle = FontStyle.Regular;
			if (!Parent.pdo.bProcessByCANopenManager)
				fontstyle |= FontStyle.Italic;
			return true;
		}
	}
}
