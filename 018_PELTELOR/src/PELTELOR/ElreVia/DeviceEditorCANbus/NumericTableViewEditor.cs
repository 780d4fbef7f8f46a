using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// This class is intended to be used as <see cref="ITreeTableViewEditor"/> for a <see cref="TreeTableView"/>.
	/// The viewer is a <see cref="NumericUpDown"/> control.
	/// </summary>
	class NumericTableViewEditor : ITreeTableViewEditor
	{
		/// <summary>
		/// Handler type for ValueChanged; it is raised for both value and text changes of the spin
		/// control.
		/// </summary>
		public delegate void ValueChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Information and min/max span for node id
		/// </summary>
		public static readonly NumericTableViewEditor HeartbeatNodeID = new NumericTableViewEditor(0, 127, 1);
		
		/// <summary>
		/// Information and min span for DeviceNode Id
		/// </summary>
		public static readonly NumericTableViewEditor DeviceNodeID = new NumericTableViewEditor(1, 127, 1);

		/// <summary>
		/// Information and min span for guard time
		/// </summary>
		public static readonly NumericTableViewEditor GuardTime = new NumericTableViewEditor(0, 65535, 10);

		/// <summary>
		/// Forwarded from the spin control on every ValueChanged and TextChanged, so typing raises
		/// it once per keystroke.
		/// </summary>
		public event ValueChangedEventHandler ValueChanged;

		//caching
		TreeTableViewNode _node;
		/// <summary>
		/// The static instances above are shared by every column that uses them, so these cached
		/// fields hold only the one cell being edited at a time.
		/// </summary>
		NumericUpDown _num;

		//readonly data
		readonly uint _minValue;
		readonly uint _maxValue;
		readonly uint _Increment;

		/// <summary>
		/// Construct the numeric editor
		/// </summary>
		/// <param name="minValue">The minimum value the edit control can handle.</param>
		/// <param name="maxValue">The maximum value the edit control can handle.</param>
		/// <param name="Increment">The step by which the edit control changes its value.</param>
		public NumericTableViewEditor(uint minValue, uint maxValue, uint Increment)
		{
			_minValue = minValue;
			_maxValue = maxValue;
			_Increment = Increment;
		}

		/// <summary>
		/// Is called when the user has finished the editing of a cell.
		/// </summary>
		/// <param name="node"><see cref="TreeTableViewNode"/></param>
		/// <param name="control">The entry control</param>
		/// <returns>The value to display in the cell</returns>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}

			try
			{
				// Delete handlers
				var q = (NumericUpDown)control;
				// Unhook before dropping the control so a discarded editor no longer raises
				// ValueChanged or recolours.
				_num.ValueChanged -= num_ValueChanged;
				_num.TextChanged -= num_ValueChanged;
				_num = null;
				// Any exception in this block ends in the 0 return below instead of propagating.
				return (UInt16)q.Value;
			}
			#pragma warning disable 168
			catch (Exception x)
			#pragma warning restore 168
			{
			}

			// Reached only when the block above threw; the cell then receives 0.
			return (UInt16)0;
		}

		/// <summary>
		/// Is called when the user starts editing a cell.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults")]
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			var view = node.View;
			this._node = node;

			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// The cell value must be a boxed ushort. Any other type, such as the empty string
			// shown for a disabled heartbeat row, makes the cast throw and BeginEdit return null.
			try
			{
				// get value
				var val = (ushort)node.CellValues[nColumnIndex];

				// create new numeric control editor
				_num = new NumericUpDown();
				_num.BackColor = SystemColors.Window;
				_num.BorderStyle = BorderStyle.Fixed3D;

				//nodeID highlighting
				var terminalNode = this._node.View.GetModelNode(this._node) as SDOChannelNode;

				// Only SDOChannelNode rows can be flagged in red; any other model node always gets
				// the normal text colour.
				if (terminalNode != null)
				{
					// duplicated ID
					if (terminalNode.DoubleNodeID)
						_num.ForeColor = Color.Red;
					
					// normal
					else
						_num.ForeColor = SystemColors.WindowText;
				}

				// normal
                else
                {
                    _num.ForeColor = SystemColors.WindowText;
                }

				// adjust size and set boundry space of nodeid
				_num.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Entire);

				// Set parameters from col
				_num.Minimum = _minValue;
				// Minimum and Maximum must be set before Value, because NumericUpDown throws for a
				// Value outside its range. A stored value outside the range, e.g. 200 in a node ID
				// column, is shown as the minimum.
				_num.Maximum = _maxValue;
				_num.Increment = _Increment;
				_num.DecimalPlaces = 0;
				_num.Hexadecimal = false;

				// Register handlers
				_num.ValueChanged += num_ValueChanged;
				// Registered before the initial Value is set, so that assignment already raises
				// ValueChanged when it differs from the control's current value.
				_num.TextChanged += num_ValueChanged;
				
				// check value
				if (val >= _minValue && val <= _maxValue)
					_num.Value = val;
				else
					_num.Value = _minValue;
				
				return _num;
			}
			#pragma warning disable 168
			catch (Exception x)
			#pragma warning restore 168
			{
			}

			// Reached only when something above threw; no editor is shown.
			return null;
		}

		/// <summary>
		/// Runs for both ValueChanged and TextChanged and re-reads the duplicate flag from the
		/// model node each time.
		/// </summary>
		void num_ValueChanged(object sender, EventArgs e)
		{
			if (sender is NumericUpDown && ValueChanged != null)
				ValueChanged(sender, e);
			
			if ((_node != null))
			{
				//nodeID highlighting
				var terminalNode = this._node.View.GetModelNode(this._node) as SDOChannelNode;

		        if (terminalNode != null)
		        {
		            // duplicated ID
		            if (terminalNode.DoubleNodeID)
		                _num.ForeColor = Color.Red;
		                
		            // normal
		            else
		                _num.ForeColor = SystemColors.WindowText;
		        }
			}
		}

        /// <summary>
        /// If set to <c>true</c>, the editor will become visible on mouse click
        /// into the cell. Column entering is NOT necessary to start editing.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // Always false, so a cell is edited only after its column has been entered.
            return false;
        }
    } // NumericTableViewEditor
}
