using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges
{
	/// <summary>
	/// Node for io range entries in the io range treetable
	/// </summary>
	/// <seealso cref="PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRangeNodeBase" />
	internal class IoRangeNode : IoRangeNodeBase
	{
		#region public

		/// <summary>
		/// Creates the node.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="model">The model.</param>
		public IoRangeNode(IoRange item, IoRangeModel model) : base(item, model)
		{
		}

		/// <summary>
		/// Gets the item data.
		/// </summary>
		/// <value>
		/// The item data.
		/// </value>
		public new IoRange ItemData => base.ItemData as IoRange;

		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>
		/// The model.
		/// </value>
		public new IoRangeModel Model => base.Model as IoRangeModel;

		#endregion public
	}
}
