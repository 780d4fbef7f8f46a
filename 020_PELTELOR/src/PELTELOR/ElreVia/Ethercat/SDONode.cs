/*
 * One row of the startup parameter table over a single SDOITEM. Its fields are shown as formatted
 * text, except that the abort flag is returned as a bool. An edited value is written straight into
 * the item, and the node has no children.
 */
using System.Globalization;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// One row of the startup parameter list: line, index, subindex, name, value, bit length,
	/// abort on error and comment of its item. Only the value can be edited in place.
	/// </summary>
	public class SDONode : ITreeTableNode
	{
		/// <summary>
		/// Must equal the position of the Value column added by RemoteDeviceSDOConfigModel.
		/// </summary>
		public const int COLUMN_VALUE = 4;

		private readonly RemoteDeviceSDOConfigModel _model;

		public SDONode(RemoteDeviceSDOConfigModel model, SDOITEM item)
		{
			_model = model;
			ItemData = item;
		}

		public SDOITEM ItemData { get; }

		public bool ReadOnly => ItemData.bReadOnly;

		public int ChildCount => 0;

		public bool HasChildren => false;

		public ITreeTableNode Parent => null;

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case 0:
					return ItemData.uiLine.ToString(CultureInfo.InvariantCulture);
				case 1:
					// Shown in hex with the same "16#" prefix the dialog uses; e.g. 0x6060 gives
					// "16#6060".
					return "16#" + ItemData.uiIndex.ToString("X4", CultureInfo.InvariantCulture);
				case 2:
					return "16#" + ItemData.usSubIndex.ToString("X2", CultureInfo.InvariantCulture);
				case 3:
					return ItemData.sName;
				case COLUMN_VALUE:
					// When the item has enum texts with a key equal to its value, that text is
					// shown instead, but the item still holds the raw value.
					if (ItemData.htEnumTexts != null && ItemData.htEnumTexts.ContainsKey(ItemData.sValue))
						return ItemData.htEnumTexts[ItemData.sValue];
					return ItemData.sValue;
				case 5:
					return ItemData.uiSize.ToString(CultureInfo.InvariantCulture);
				case 6:
					return ItemData.bAbortWhenError;
				default:
					return ItemData.sComment;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == COLUMN_VALUE && !ReadOnly;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Writes only to the value column of an item that is not read-only; a non-string value
			// is stored as empty text. No change event is raised here.
			if (IsEditable(nColumnIndex))
				ItemData.sValue = value as string ?? string.Empty;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}
}
