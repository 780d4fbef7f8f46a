using System;
using System.Drawing;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Arguments for some events raised by to CFCEditor control
	/// </summary>
	public class CFCItemTextChangedEventArgs : EventArgs
	{
		private ICFCItem _item;
		private string _text;
		private string _oldText;

		/// <summary>
		/// Holds the item together with its text after and before the change. All three are stored
		/// exactly as passed, including null.
		/// </summary>
		public CFCItemTextChangedEventArgs(ICFCItem item, string text, string oldText)
		{
			_item = item;
			_text = text;
			_oldText = oldText;
		}

		public ICFCItem Item
		{
			get
			{
				return _item;
			}
		}

		public string Text
		{
			get
			{
				return _text;
			}
		}

		public string OldText
		{
			get
			{
				return _oldText;
			}
		}
	}

	/// <summary>
	/// Provides data for <see cref="CFCCanvas.PageChanged"/> event.
	/// </summary>
	public class SelectedPageChangedEventArgs : EventArgs
	{
		int[] _selectedPageIndices;

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectedPageChangedEventArgs"/> class.
		/// </summary>
		/// <param name="selectedPageIndices">The new selected page indices.</param>
		public SelectedPageChangedEventArgs(int[] selectedPageIndices)
		{
			// The array is kept by reference. SelectedPageIndices returns the caller's own array,
			// so later changes to it show through.
			_selectedPageIndices = selectedPageIndices;
		}

		/// <summary>
		/// Zero-based indices of the new selected pages.
		/// </summary>
		public int[] SelectedPageIndices
		{
			get { return _selectedPageIndices; }
		}
	}

	/// <summary>
	/// Provides data for <see cref="CFCCanvas.ItemsMoved"/> event.
	/// </summary>
	public class CFCItemsMovedEventArgs : EventArgs
	{
		private readonly long[] _itemIds;
		private Point _offset;
		private Point _target;
		private Guid _guidSourceObj = Guid.Empty;
        private Guid _guidDestObj = Guid.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="CFCItemsMovedEventArgs"/> class.
		/// </summary>
		/// <param name="itemIds">IDs of the moved items.</param>
		/// <param name="offset">The offset at which the items have been moved.</param>
		public CFCItemsMovedEventArgs(long[] itemIds, Point offset)
		{
			// This constructor leaves both GUIDs at Guid.Empty and Target at the default Point,
			// (0, 0).
			_itemIds = itemIds;
			_offset = offset;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="CFCItemsMovedEventArgs"/> class.
        /// </summary>
        /// <param name="guidSourceObj">Guid of the source object</param>
        /// <param name="guidDestObj">Guid of the destination object</param>
        /// <param name="itemIds">IDs of the moved items.</param>
        /// <param name="offset">The offset at which the items have been moved.</param>
        public CFCItemsMovedEventArgs(Guid guidSourceObj, Guid guidDestObj, long[] itemIds, Point offset, Point target)
        {
            // Only this constructor sets Target and the source and destination GUIDs.
            _guidSourceObj = guidSourceObj;
            _guidDestObj = guidDestObj;
            _itemIds = itemIds;
            _offset = offset;
            _target = target;
        }

        /// <summary>
        /// Guid of the source object
        /// </summary>
        public Guid GuidSourceObj
        {
            get { return _guidSourceObj; }
        }

        /// <summary>
        /// Guid of the destination object
        /// </summary>
        public Guid GuidDestObj
        {
            get { return _guidDestObj; }
        }


		/// <summary>
		/// IDs of the moved items.
		/// </summary>
		public long[] ItemIds
		{
			// Returns the array given to the constructor, not a copy. Readonly fixes only the
			// reference, not the elements.
			get { return _itemIds; }
		}

		/// <summary>
		/// The offset at which the items have been moved.
		/// </summary>
		public Point Offset
		{
			get { return _offset; }
		}

        /// <summary>
        /// Stays (0, 0) when the two-argument constructor was used.
        /// </summary>
        public Point Target
        {
            get { return _target; }
        }
	}

	/// <summary>
	/// Provides data for <see cref="ICFCEditorHandler.Connected"/> event.
	/// </summary>
	public class CFCConnectedEventArgs : EventArgs
	{
		private CFCObject.ICFCPin _sourcePin;
		private CFCObject.ICFCPin _destinationPin;

        /// <summary>
		/// Initializes a new instance of the <see cref="CFCConnectedEventArgs"/> class.
		/// </summary>
		/// <param name="sourcePin">Source pin.</param>
		/// <param name="destinationPin">Destination pin.</param>
		public CFCConnectedEventArgs(CFCObject.ICFCPin sourcePin, CFCObject.ICFCPin destinationPin)
		{
			_sourcePin = sourcePin;
			_destinationPin = destinationPin;
		}

		/// <summary>
		/// Gets the source pin.
		/// </summary>
		public CFCObject.ICFCPin SourcePin
		{
			get { return _sourcePin; }
		}

		/// <summary>
		/// Gets the destination pin.
		/// </summary>
		public CFCObject.ICFCPin DestinationPin
		{
			get { return _destinationPin; }
		}
	}

	/// <summary>
	/// Provides data for <see cref="CFCCanvas.AfterEndNameEdit"/> and <see cref="CFCCanvas.AfterEndDescriptionEdit"/> events.
	/// </summary>
	public class AfterEditCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		private string _stPendingText;

		/// <summary>
		/// Initializes a new instance of the <see cref="AfterEditCancelEventArgs"/> class.
		/// </summary>
		/// <param name="stPendingText">The pending text.</param>
		public AfterEditCancelEventArgs(string stPendingText)
		{
			// Cancel starts false, as set by the CancelEventArgs base. Handlers may set it, and
			// PendingText keeps the text that was typed.
			_stPendingText = stPendingText;
		}

		/// <summary>
		/// Text typed by the user and canceled.
		/// </summary>
		public string PendingText
		{
			get { return _stPendingText; }
		}
	}

	/// <summary>
	/// Provides data for <see cref="CFCCanvas.AddInlineMonitoring"/> events.
	/// </summary>
	public class InlineMonitoringEventArgs : EventArgs
	{
		private WatchBox _watchBox;

		/// <summary>
		/// Initializes a new instance of the <see cref="InlineMonitoringEventArgs"/> class.
		/// </summary>
		/// <param name="watchBox">The watch box.</param>
		public InlineMonitoringEventArgs(WatchBox watchBox)
		{
			_watchBox = watchBox;
		}

		/// <summary>
		/// Gets the watch box.
		/// </summary>
		public WatchBox WatchBox
		{
			get { return _watchBox; }
		}
	}
}
