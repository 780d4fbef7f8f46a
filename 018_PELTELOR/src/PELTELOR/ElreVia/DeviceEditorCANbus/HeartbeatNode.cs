/*
 * Adapts one HeartbeatProperties record to a tree-table row with three columns: enable flag, node
 * ID and heartbeat time. GetValue reads the record and shows the last two columns blank while the
 * row is disabled. SetValue writes edits into the same record and then notifies the owning
 * HeartbeatSelectModel. A node built with a parent adds itself to that parent's child list, which
 * the child queries read.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	class HeartbeatNode : ITreeTableNode
	{
		private readonly HeartbeatSelectModel _model;
		private readonly HeartbeatNode _parent;
		private readonly ArrayList _children = new ArrayList();

		public HeartbeatProperties ItemData { get; }
		public int DefaultNodeID { get; set; }
		/// <summary>
		/// Heartbeat time loaded into the record when the row is enabled while its time is still 0.
		/// </summary>
		public int HeartBeatDefault { get; set; } = CANConstants.CAN_HEARTBEATTIME_DEFAULT;
		
		// Branch columns
		public const int COLUMN_ENABLE = 0;
		public const int COLUMN_NODEID = 1;
		public const int COLUMN_GUARDTIME = 2;

		public HeartbeatNode(HeartbeatProperties item, HeartbeatSelectModel model, HeartbeatNode parent)
		{
			// A node joins its parent's list as soon as it is constructed; root nodes pass null
			// and join no list.
			if (parent != null)
			{
				parent._children.Add(this);
			}
			ItemData = item;
			_model = model;
			_parent = parent;
		}



		#region Implementierung von ITreeTableNode

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case HeartbeatNode.COLUMN_ENABLE :
					return ItemData.bEnabled;
				case HeartbeatNode.COLUMN_NODEID :
					if (ItemData.bEnabled)
					{
						if(ItemData.usNodeID < 0 || ItemData.usNodeID > 127)
						{
							// Reading repairs the record: an enabled node ID above 127 is reset to
							// 0 before it is returned.
							ItemData.usNodeID = 0;
						}
						return ItemData.usNodeID;
					}
					return string.Empty;
				case HeartbeatNode.COLUMN_GUARDTIME :
					if (ItemData.bEnabled)
						return ItemData.usHeartbeatTime;
					return string.Empty;
				default :
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}
			
		public void SetValue(int nColumnIndex, Object value)
		{
			bool fSetChanged = false;
			switch (nColumnIndex)
			{
				case HeartbeatNode.COLUMN_ENABLE :
					ItemData.bEnabled = (bool)value;
					// Enabling a row whose time is 0 loads both defaults, HeartBeatDefault into
					// the time and DefaultNodeID into the ID, while a row with a nonzero time
					// keeps its values. Disabling zeroes the time, so enabling the row again loads
					// the defaults again.
					if (ItemData.bEnabled && ItemData.usHeartbeatTime == 0)
					{
						ItemData.usHeartbeatTime = (ushort)HeartBeatDefault;
						ItemData.usNodeID = (ushort)DefaultNodeID;
					}
					if (!ItemData.bEnabled)
					{
						ItemData.usHeartbeatTime = 0;
					}
					fSetChanged = true;
					break;
				case HeartbeatNode.COLUMN_NODEID :
					// The value must be a boxed ushort, because unboxing any other type throws.
					// IDs above 127 are clamped, e.g. 200 becomes 127.
					ItemData.usNodeID = (ushort)value;
					if(ItemData.usNodeID < 0)
					{
						ItemData.usNodeID = 0;
					}
					if(ItemData.usNodeID > 127)
					{
						ItemData.usNodeID = 127;
					}
					fSetChanged = true;
					break;
				case HeartbeatNode.COLUMN_GUARDTIME :
					ItemData.usHeartbeatTime = (ushort)value;
					fSetChanged = true;
					break;
			}
			// An unknown column index changes nothing and raises no event.
			if (fSetChanged)
			{
				// Notify view (as far as a view is registered)
				_model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
			}
		}
			
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return (nIndex < _children.Count) ? (ITreeTableNode)_children[nIndex] : null;
		}

		public bool IsEditable(int nColumnIndex)
		{
			if(ItemData.bReadOnly)
			{
				return false;
			}

			if(nColumnIndex == COLUMN_ENABLE)
			{
				return true;
			}
			else
			{
				return ItemData.bEnabled;
			}
			
		}

			
		public ITreeTableNode Parent
		{
			get { return _parent; }
		}
		#endregion
	} // HeartbeatNode
}
