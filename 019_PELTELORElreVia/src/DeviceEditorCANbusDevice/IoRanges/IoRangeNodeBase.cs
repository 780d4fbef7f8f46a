using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// Base node for io range entries in the io range treetable
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.Controls.Controls.ITreeTableNode" />
	internal class IoRangeNodeBase : ITreeTableNode
	{
		#region public

		/// <summary>
		/// Creates the IO base ndoe.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="model">The model.</param>
		public IoRangeNodeBase(IoRangeBase item, IoRangeModelBase model)
		{
			ItemData = item;
			Model = model;
		}

		/// <summary>
		/// Gets the child count.
		/// </summary>
		/// <value>
		/// The child count.
		/// </value>
		public int ChildCount => 0;

		/// <summary>
		/// Gets a value indicating whether this instance has children.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance has children; otherwise, <c>false</c>.
		/// </value>
		public bool HasChildren => false;

		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <value>
		/// The parent.
		/// </value>
		public ITreeTableNode Parent => null;

		/// <summary>
		/// Gets the child.
		/// </summary>
		/// <param name="nIndex">Index of the node.</param>
		/// <returns></returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// Gets the index of the node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		public int GetIndex(ITreeTableNode node)
		{
			// The nodes form a flat list with no children, so the child methods return fixed
			// values.
			return 0;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns></returns>
		public virtual object GetValue(int nColumnIndex)
		{
			//handle columns
			if (nColumnIndex == Model.ColumnIndex_RangeName)
				return new IconLabelTreeTableViewCellData((ItemData.IOType == IoRangeType.Input) ? IconHelper.s_imgOutputChannel : IconHelper.s_imgInputChannel, ItemData.stRangeName);
			// The icon is also reversed here: input ranges show the output channel image, to match
			// SaveObjects.
			if (nColumnIndex == Model.ColumnIndex_Count)
				return ItemData.nCount;
			if (nColumnIndex == Model.ColumnIndex_Datatype)
				return ItemData.stDatatype;
			// The index is shown in hexadecimal through the shared converter.
			if (nColumnIndex == Model.ColumnIndex_Index)
				return conv.GetInteger(ItemData.uiIndex, TypeClass.UInt);
			// ColumnIndex_NewTelegram stays -1 in models that do not add that column, so the check
			// never matches there.
			if (nColumnIndex == Model.ColumnIndex_NewTelegram)
				return ItemData.bForceNewTelegram;

			//other columns
			throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
		}

		/// <summary>
		/// Determines whether this value is editable.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns>
		///   <c>true</c> if this instance is editable; otherwise, <c>false</c>.
		/// </returns>
		public bool IsEditable(int nColumnIndex)
		{
			// All cells are read only; SetValue always throws.
			return false;
		}

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.InvalidOperationException">This cell is read-only.</exception>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		/// Swaps the children.
		/// </summary>
		/// <param name="nIndex1">The index1.</param>
		/// <param name="nIndex2">The index2.</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion public


		#region protected

		protected IoRangeBase ItemData { get; }

		protected IoRangeModelBase Model { get; }

		#endregion protected


		#region private

		/// <summary>
		/// One converter is created per type and shared by all nodes.
		/// </summary>
		protected static readonly IConverterToIEC conv = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

		#endregion private
	}
}
