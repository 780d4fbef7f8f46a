/*
 * Builds a modal dialog in code: a list of the slave's directory objects above six labelled text
 * fields and two checkboxes. The caller fills the list with LoadXMLFile and can prefill the fields
 * from an existing item with SetFormData; picking a single row then copies that object's index,
 * subindex, name, bit length and data type into the fields. After OK, the caller reads back either
 * one item from the fields or, with the list overload, one item per selected row. Index and
 * subindex are shown as "16#" hex text and parsed back from that form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// The dialog to add or edit a startup parameter: the objects of the slave's directory to pick
	/// from, and the value, name and options of the parameter.
	/// </summary>
	public class EthercatSDOSelect : Form
	{
		protected readonly ListView _lvObjects = new ListView();
		protected readonly TextBox _tbIndex = new TextBox();
		protected readonly TextBox _tbSubIndex = new TextBox();
		protected readonly TextBox _tbName = new TextBox();
		protected readonly TextBox _tbValue = new TextBox();
		protected readonly TextBox _tbBitSize = new TextBox();
		protected readonly TextBox _tbComment = new TextBox();
		protected readonly CheckBox _cbAbort = new CheckBox();
		protected readonly CheckBox _cbCompleteAccess = new CheckBox();
		private readonly Button _btOk = new Button();
		private readonly Button _btCancel = new Button();
		/// <summary>
		/// The data type has no text field, so the one taken from the last chosen row or from
		/// SetFormData is kept here and written back by GetFormData.
		/// </summary>
		private string _stDataType = string.Empty;

		public EthercatSDOSelect()
		{
			Text = "Select Item from Object Directory";
			ClientSize = new Size(520, 420);
			StartPosition = FormStartPosition.CenterParent;
			_lvObjects.Name = "_lvObjects";
			_lvObjects.View = View.Details;
			_lvObjects.FullRowSelect = true;
			_lvObjects.HideSelection = false;
			_lvObjects.Bounds = new Rectangle(8, 8, 504, 200);
			_lvObjects.Columns.Add("Index", 90);
			_lvObjects.Columns.Add("Name", 250);
			_lvObjects.Columns.Add("Type", 100);
			_lvObjects.SelectedIndexChanged += _lvObjects_SelectedIndexChanged;
			Controls.Add(_lvObjects);
			// Fields start below the list, which ends at 208; each AddField moves y down by 24, so
			// after six fields the checkboxes sit at 216 + 6 × 24 = 360.
			int y = 216;
			AddField("Index", _tbIndex, ref y);
			AddField("Subindex", _tbSubIndex, ref y);
			AddField("Name", _tbName, ref y);
			AddField("Value", _tbValue, ref y);
			AddField("Bit length", _tbBitSize, ref y);
			AddField("Comment", _tbComment, ref y);
			_cbAbort.Name = "_cbAbort";
			_cbAbort.Text = "Abort if error";
			_cbAbort.Bounds = new Rectangle(8, y, 160, 20);
			_cbCompleteAccess.Name = "_cbCompleteAccess";
			_cbCompleteAccess.Text = "Complete access";
			_cbCompleteAccess.Bounds = new Rectangle(176, y, 160, 20);
			Controls.Add(_cbAbort);
			Controls.Add(_cbCompleteAccess);
			_btOk.Name = "_btOk";
			_btOk.Text = "OK";
			// The DialogResult on each button closes the modal dialog with that result;
			// AcceptButton and CancelButton also map Enter and Esc to them.
			_btOk.DialogResult = DialogResult.OK;
			_btOk.Bounds = new Rectangle(352, 388, 75, 24);
			_btCancel.Name = "_btCancel";
			_btCancel.Text = "Cancel";
			_btCancel.DialogResult = DialogResult.Cancel;
			_btCancel.Bounds = new Rectangle(437, 388, 75, 24);
			Controls.Add(_btOk);
			Controls.Add(_btCancel);
			AcceptButton = _btOk;
			CancelButton = _btCancel;
		}

		private void AddField(string stLabel, TextBox textBox, ref int y)
		{
			Controls.Add(new Label { Text = stLabel, Bounds = new Rectangle(8, y + 3, 90, 20) });
			// The control name is the label without spaces, e.g. "Bit length" gives
			// "_tbBitlength".
			textBox.Name = "_tb" + stLabel.Replace(" ", string.Empty);
			textBox.Bounds = new Rectangle(104, y, 408, 20);
			Controls.Add(textBox);
			y += 24;
		}

		/// <summary>
		/// Lists the objects of the slave's directory.
		/// </summary>
		public void LoadXMLFile(EthercatXmlHelper xmlHelper, bool bOnlyWritable)
		{
			_lvObjects.Items.Clear();
			// Every item of every index is listed in one flat list, in the order the directory
			// enumerates them.
			LDictionary<uint, LList<SDOITEM>> directory = xmlHelper.CreateObjectDirectoryFromXML();
			foreach (LList<SDOITEM> objects in directory.Values)
			{
				foreach (SDOITEM obj in objects)
				{
					// E.g. index 0x1C12, subindex 1 is shown as "16#1C12:01".
					ListViewItem lvi = new ListViewItem(string.Format(CultureInfo.InvariantCulture, "16#{0:X4}:{1:X2}", obj.uiIndex, obj.usSubIndex));
					lvi.SubItems.Add(obj.sName);
					lvi.SubItems.Add(obj.sDataType);
					lvi.Tag = obj;
					_lvObjects.Items.Add(lvi);
				}
			}
		}

		public void SetFormData(SDOITEM item, bool bCompleteAccessAvailable)
		{
			// Unlike choosing a row, this also sets value, comment and both options, and decides
			// whether complete access may be chosen at all.
			_tbIndex.Text = "16#" + item.uiIndex.ToString("X4", CultureInfo.InvariantCulture);
			_tbSubIndex.Text = "16#" + item.usSubIndex.ToString("X2", CultureInfo.InvariantCulture);
			_tbName.Text = item.sName;
			_tbValue.Text = item.sValue;
			_tbBitSize.Text = item.uiSize.ToString(CultureInfo.InvariantCulture);
			_tbComment.Text = item.sComment;
			_cbAbort.Checked = item.bAbortWhenError;
			_cbCompleteAccess.Checked = item.bCompleteAccess;
			// With complete access unavailable the box is greyed, and GetFormData then reports
			// false whatever its check state.
			_cbCompleteAccess.Enabled = bCompleteAccessAvailable;
			_stDataType = item.sDataType;
		}

		private void _lvObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Nothing is copied when no row or several rows are selected; the fields keep their
			// previous text.
			if (_lvObjects.SelectedItems.Count != 1)
				return;
			SDOITEM obj = (SDOITEM)_lvObjects.SelectedItems[0].Tag;
			_tbIndex.Text = "16#" + obj.uiIndex.ToString("X4", CultureInfo.InvariantCulture);
			_tbSubIndex.Text = "16#" + obj.usSubIndex.ToString("X2", CultureInfo.InvariantCulture);
			_tbName.Text = obj.sName;
			_tbBitSize.Text = obj.uiSize.ToString(CultureInfo.InvariantCulture);
			_stDataType = obj.sDataType;
		}

		public int GetNumberSelected()
		{
			return _lvObjects.SelectedItems.Count;
		}

		/// <summary>
		/// Text with the "16#" prefix is read as hex, other text as decimal; when TryParse fails it
		/// leaves 0, so empty or invalid text gives 0. E.g. "16#1A" and "26" both give 26.
		/// </summary>
		private static uint Number(string stText)
		{
			stText = stText.Trim();
			uint value;
			if (stText.StartsWith("16#", StringComparison.Ordinal))
				uint.TryParse(stText.Substring(3), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
			else
				uint.TryParse(stText, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		/// <summary>
		/// Takes the entered data into the item.
		/// </summary>
		public virtual void GetFormData(SDOITEM item)
		{
			item.uiIndex = Number(_tbIndex.Text);
			// The cast keeps only the low 16 bits, so a typed subindex above 65535 wraps.
			item.usSubIndex = (ushort)Number(_tbSubIndex.Text);
			item.sName = _tbName.Text;
			item.sValue = _tbValue.Text;
			item.uiSize = Number(_tbBitSize.Text);
			item.sComment = _tbComment.Text;
			item.sDataType = _stDataType;
			item.bAbortWhenError = _cbAbort.Checked;
			item.bCompleteAccess = _cbCompleteAccess.Enabled && _cbCompleteAccess.Checked;
		}

		/// <summary>
		/// One item for each selected object, each with the entered value and options.
		/// </summary>
		public void GetFormData(List<SDOITEM> items)
		{
			// Each new item first takes the fields' value, comment and options through the virtual
			// single-item overload, then its index, subindex, name, bit size and data type are
			// replaced by the selected row's. The list is appended to, not cleared.
			foreach (ListViewItem lvi in _lvObjects.SelectedItems)
			{
				SDOITEM obj = (SDOITEM)lvi.Tag;
				SDOITEM item = new SDOITEM();
				GetFormData(item);
				item.uiIndex = obj.uiIndex;
				item.usSubIndex = obj.usSubIndex;
				item.sName = obj.sName;
				item.uiSize = obj.uiSize;
				item.sDataType = obj.sDataType;
				items.Add(item);
			}
		}
	}
}
