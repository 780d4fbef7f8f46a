/*
 * Editor page listing each SRDO of a safety remote device. Each row shows the stored CRC, an
 * ignore-mismatch flag and a validation result against the CRC computed from the SRDO's current
 * values. The page keeps the list handed over by CANopenSafetyEditor.Reload and shows it through a
 * flat SRDOCRCNodeModel of SRDOCRCNode rows. Edits are written back through SetProjectChange,
 * which refuses while a reload runs. The error panel and the fix-all button follow CRCError after
 * each reload and change. The two renderer classes draw every cell in bold and supply the model's
 * columns.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_srdo_crc.htm")]
	public partial class CRCEditorPage : CANSafetyEditorPageBase, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
	{
		public CRCEditorPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Set for the duration of Reload, so that view events raised while the model is rebuilt do
		/// not write to the project.
		/// </summary>
		private bool _bReloadActive;

		/// <summary>
		/// Sets a project change, reloads if necessary.
		/// </summary>
		/// <returns>The IConnector in which the new configuration is contained. NULL if a reload is active.</returns>
		private IConnector SetProjectChange()
		{
			if (_bReloadActive)
			{
				return null;
			}

			// Asks the frame for the connector with the flag set to true. When null comes back,
			// the whole editor is reloaded, and the null tells callers to skip writing.
			IConnector conn = Editor?.ConnectorEditorFrame?.GetConnector(Editor.ConnectorId, true);
			if (conn == null)
			{
				Editor?.ConnectorEditorFrame?.Editor.Reload();
			}
			return conn;
		}

		#region IVisibleEditor Members

		public bool IsHidden { get; set; } = true;

		#endregion

		public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

		public int ConnectorId { get; set; }

		public override Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// True as soon as one SRDO's stored CRC differs from CalcCRC without its mismatch being
		/// ignored; an empty list gives false. Reload must have set _lSRDOs first.
		/// </summary>
		public bool CRCError
		{
			get
			{
				foreach (SRDO srdo in _lSRDOs.Values)
				{
					if ((srdo.CRC != srdo.CalcCRC()) && !srdo.IgnoreCRCMismatch)
					{
						return true;
					}
				}
				return false;
			}
		}

		public CANopenSafetyEditor Editor { get; set; }

		#region IEditorPageAppearance2 Members

		
		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

		#endregion

		public override System.Drawing.Icon Icon
		{
			get
			{
				return IconHelper.sSafetyIconSmall;
			}
		}

		/// <remarks>Not used.</remarks>
		public bool IsOnline { get; set; }

		#region IEditorPageAppearance3 Members
		
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new System.Collections.Generic.List<Control>();
			}
		}

		#endregion

		public string PageIdentifier
		{
			get
			{
				return "CANRemoteSRDOCRCPage";
			}
		}

		public override string PageName
		{
			get
			{
				return Strings.RemoteDeviceCRCPageName;
			}
		}

		/// <summary>
		/// Configured SRDOs merged with EDS-only ones, keyed by CommObjectIndex. It is the same
		/// list instance the caller passed to Reload.
		/// </summary>
		private SortedList<uint, SRDO> _lSRDOs;
		/// <summary>
		/// Reloads the property pages. Call this function to initialize the property pages.
		/// The old contents of the property pages get lost and have to be read anew.
		/// The page is not diplayed.
		/// </summary>
		public void Reload(SortedList<uint, SRDO> lConfigSRDOs, SortedList<uint, SRDO> lEDSSRDOs)
		{
			_bReloadActive = true;

			// The passed list is used and extended in place, which is why CANopenSafetyEditor
			// hands over a new list. A configured entry wins over an EDS entry with the same
			// index.
			_lSRDOs = lConfigSRDOs;
			foreach (SRDO srdo in lEDSSRDOs.Values)
			{
				if (!_lSRDOs.ContainsKey(srdo.CommObjectIndex))
				{
					_lSRDOs.Add(srdo.CommObjectIndex, srdo);
				}
			}

			// A new model is built on every reload, so rows never carry over from an earlier list.
			_model = new SRDOCRCNodeModel(_CRCView, Editor);
			foreach (SRDO srdo in _lSRDOs.Values)
			{
					_model.AddSRDO(srdo);
			}

			_CRCView.Model = _model;

			UpdateControls();

			_bReloadActive = false;
		}

		private SRDOCRCNodeModel _model;

		private void _btFixAllCRCs_Click(object sender, EventArgs e)
		{
			// Every SRDO whose mismatch is not ignored gets a recomputed CRC and is saved. This
			// includes EDS-only rows merged in by Reload.
			IConnector conn = SetProjectChange();
			if (conn != null)
			{
				foreach (SRDO srdo in _lSRDOs.Values)
				{
					if (!srdo.IgnoreCRCMismatch)
					{
						srdo.CRC = srdo.CalcCRC();
						srdo.SaveToConfig(conn);
					}
				}

				// Rechecks the CAN bus settings after the CRC writes, then redraws all rows and
				// the error panel.
				CheckCANbusSettings Checker = new CheckCANbusSettings();
				Checker.CheckData();
				_model.RaiseStructureChanged(new TreeTableModelEventArgs(null, 0, null));
				UpdateControls();
			}
		}

		private void _CRCView_AfterEditAccepted(Object sender, TreeTableViewEditEventArgs e)
		{
			IConnector conn = SetProjectChange();
			if (conn != null)
			{
				// SetValue has already changed the SRDO in memory; this handler persists its
				// communication settings. The refresh at the end runs even when no connector was
				// obtained.
				SRDOCRCNode node = _CRCView.GetModelNode(e.Node) as SRDOCRCNode;
				if (node != null)
				{
					node.srdo.SaveCommSettingsToConfig(conn);
				}
				UpdateControls();

				// Recalculate CAN Bus Master COBIDs
				CheckCANbusSettings Checker = new CheckCANbusSettings();
				Checker.CheckData();
			}
			_model.RaiseStructureChanged(new TreeTableModelEventArgs(null, 0, null));
		}


		/// <summary>
		/// Runs after each reload and each change made on the page. The fix button is enabled only
		/// while an unignored mismatch exists.
		/// </summary>
		private void UpdateControls()
		{
			if (CRCError)
			{
				_btFixAllCRCs.Enabled = true;
				_pictureBox.Image = IconHelper.sErrorBmpSmall;
				_lblError.Text = Strings.ConfigCRCMismatch;
			}
			else
			{
				_btFixAllCRCs.Enabled = false;
				_pictureBox.Image = IconHelper.sOKBmpSmall;
				_lblError.Text = Strings.ConfigCRCOK;
			}
		}
	}

	/// <summary>
	/// Draws icon and label like its base but always in bold. BOLD is the shared instance used by
	/// the validation column.
	/// </summary>
	public class BoldIconLabelTreetableViewRenderer : IconLabelTreeTableViewRenderer
	{

		public static readonly BoldIconLabelTreetableViewRenderer BOLD = new BoldIconLabelTreetableViewRenderer(false);

		public BoldIconLabelTreetableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{ 
		}

		protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return FontStyle.Bold;
		}
	}


	/// <summary>
	/// Text-only bold renderer; its BOLD instance serves the index, name and CRC columns.
	/// </summary>
	public class BoldLabelTreetableViewRenderer : LabelTreeTableViewRenderer
	{

		public static readonly BoldLabelTreetableViewRenderer BOLD = new BoldLabelTreetableViewRenderer(false);

		public BoldLabelTreetableViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{ 
		}

		protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			return FontStyle.Bold;
		}
	}

    /// <summary>
    /// The column constants must match the order of the AddColumn calls in the constructor.
    /// SRDOCRCNode.GetValue and SetValue switch on these indices.
    /// </summary>
    internal class SRDOCRCNodeModel : AbstractTreeTableModel
    {
        public const int COLUMN_CRC = 2;
        public const int COLUMN_IGNOREMISMATCH = 3;
        public const int COLUMN_INDEX = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_VALIDATION = 4;
        

        public SRDOCRCNodeModel(TreeTableView view, CANopenSafetyEditor editor)
        {
            Editor = editor;
            View = view;

            UnderlyingModel.AddColumn(Strings.TreetableColumnObject, HorizontalAlignment.Left,
                BoldLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left,
                BoldLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnCRC, HorizontalAlignment.Left,
                BoldLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnIgnoreMismatch, HorizontalAlignment.Left,
                CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(Strings.TreetableColumnValidationResult, HorizontalAlignment.Left,
                BoldIconLabelTreetableViewRenderer.BOLD, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public CANopenSafetyEditor Editor { get; }

        public TreeTableView View { get; }

        /// <summary>
        /// Each SRDO becomes a root node, so the tree is a flat list.
        /// </summary>
        public SRDOCRCNode AddSRDO(SRDO item)
        {
            SRDOCRCNode node = new SRDOCRCNode(this, item);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

    }

    /// <summary>
    /// Row for one SRDO. It has no children, so the navigation members return fixed empty values
    /// and SwapChildren throws.
    /// </summary>
    class SRDOCRCNode : ITreeTableNode
    {
        public SRDOCRCNode(SRDOCRCNodeModel model, SRDO item)
        {
            Model = model;
            srdo = item;
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public SRDOCRCNodeModel Model { get; }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }
        public SRDO srdo { get; }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Hex values use IEC 16# notation: CRC 0x1A2B shows as 16#1A2B, padded to four digits, and
        /// index 0x1401 as 16#1401. The validation cell recomputes the CRC on every call. It shows
        /// OK on a match, a warning when the mismatch is ignored, and an error otherwise, the last
        /// two including the computed value.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case SRDOCRCNodeModel.COLUMN_CRC:
                    return "16#" + srdo.CRC.ToString("X4");
                case SRDOCRCNodeModel.COLUMN_IGNOREMISMATCH:
                    return srdo.IgnoreCRCMismatch;
                case SRDOCRCNodeModel.COLUMN_INDEX:
                    return "16#" + srdo.CommObjectIndex.ToString("X");
                case SRDOCRCNodeModel.COLUMN_NAME:
                    return srdo.Name;
                case SRDOCRCNodeModel.COLUMN_VALIDATION:
                    UInt16 calcCRC = srdo.CalcCRC();
                    if (calcCRC == srdo.CRC)
                    {
                        return new IconLabelTreeTableViewCellData(IconHelper.sOKBmpSmall, Strings.CRCOK);
                    }
                    else if (srdo.IgnoreCRCMismatch)
                    {
                        return new IconLabelTreeTableViewCellData(IconHelper.sWarningBmpSmall, String.Format(Strings.CRCWarning, "16#" + calcCRC.ToString("X4")));
                    }
                    else
                    {
                        return new IconLabelTreeTableViewCellData(IconHelper.sErrorBmpSmall, String.Format(Strings.CRCMismatch, "16#" + calcCRC.ToString("X4")));
                    }
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Every column reports editable, but SetValue stores values only for the CRC and ignore
        /// columns; input for other columns has no effect.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public void SetValue(int nColumnIndex, Object value)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                switch (nColumnIndex)
                {
                    case SRDOCRCNodeModel.COLUMN_CRC:
                        // The text is parsed as an IEC integer. A value above 65535, such as
                        // 16#1FFFF, makes Convert.ToUInt16 throw and, like any other failure here,
                        // surfaces as ArgumentOutOfRangeException.
                        converter.GetInteger(value as string, out object outdata, out TypeClass outclass);
                        srdo.CRC = Convert.ToUInt16(outdata);
                        break;
                    case SRDOCRCNodeModel.COLUMN_IGNOREMISMATCH:
                        srdo.IgnoreCRCMismatch = (bool)value;
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                throw new ArgumentOutOfRangeException("value", Strings.ErrorInvalidValue);
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
    }
}
