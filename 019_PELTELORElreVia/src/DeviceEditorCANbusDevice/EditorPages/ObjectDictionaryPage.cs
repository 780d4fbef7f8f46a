/*
 * Editor page that shows a local CANopen device's object dictionary in one ODView and keeps that
 * view in step with the editor, the online state and the page's visibility. Editor must be set
 * before IsOnline or IsHidden, because both setters read the slave parameters that Editor
 * supplies. The dictionary database is passed to the view only when the page changes from hidden
 * to visible. Positions built by CalculatePagePosition carry identifier 0x01, so the base
 * TrySelection sends them here, and the position selects the matching object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages
{
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_object_directory.htm")]
	public class ObjectDictionaryPage : EditorPageBase, IEditorPageAppearance3, IVisibleEditor
	{
		#region private Fields
		CANBusLocalDeviceEditor _editor;
		CANSlaveParameter _SlaveParameter;
		
		bool _bIsOnline;
        bool _bIsVisible;
        private System.ComponentModel.IContainer components;
        private ODView _ODView;
		#endregion

		#region constructor
		public ObjectDictionaryPage()
		{
			InitializeComponent();
		}
		#endregion

		#region public properties
		public override string PageName
		{
			get
			{
				return Strings.ObjectDictionaryPage; // localized
			}
		}

		public string PageIdentifier
		{
			get
			{
				return "CANbusLocalDeviceODPage";
			}
		}

		public int ConnectorId { get; set; }

		public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

		/// <summary>
		/// The view is read-only while online or when no device description is available. Setting
		/// null leaves the view's earlier settings in place.
		/// </summary>
		public CANBusLocalDeviceEditor Editor
		{
			get { return _editor; }
			set
			{
				_editor = value;
				if (_editor != null)
				{
					_SlaveParameter = _editor.SlaveParameter;
					_ODView.SlaveParameter = _SlaveParameter;
                    _ODView.DeviceGuid = _editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ObjectGuid;

                    _ODView.ReadOnly = _bIsOnline || !_SlaveParameter.IsDevdescAvailable;
                }
			}
		}

		public void Reload()
		{
			_ODView.Refresh();
		}

        public void SelectObject(int iIndex, int iSubIndex)
        {
            _ODView.SelectObject( iIndex, iSubIndex );
        }
		#endregion

		#region public Interface IEditorPageAppearance
		public IList<Control> OnlineModeExcludeList
		{
			get
			{
                // Returns a new list on every read, holding only the dictionary view.
                return new List<Control>(new Control[] { _ODView });
			}
		}

		public bool IsOnline
		{
			get
			{
				return _bIsOnline;
			}
			set 
			{
				_bIsOnline = value;
                _ODView.ReadOnly = value || !_SlaveParameter.IsDevdescAvailable;
            }
		}

		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

        public bool IsHidden
        {
            get
            {
                return !_bIsVisible;
            }

            // The database is assigned only on a change from hidden to visible, that is, when
            // value is false and the page was not visible. Showing an already visible page, or
            // hiding it, leaves the database alone.
            set
            {
                _ODView.IsHidden = value;

                if (_bIsVisible == value && !value)
                {
                    // Assign database after ODView got visible.
                    _ODView.Database = _editor.SlaveParameter.Database;
                }

                _bIsVisible = !value;
            }
        }
        #endregion
		#region Interface IEditorPage2

        public override byte EditorPageSelectionIdentifier
        {
            get { return 0x01; }
        }

        /// <summary>
        /// The getter always returns 0, so the current selection is never reported back. The setter
        /// splits the value: the upper 16 bits are the index and the lower 16 bits are read as a
        /// signed subindex. A value of 0 selects nothing.
        /// </summary>
        public override uint EditorPagePosition
        {
            get
            {
                return 0;
            }
            set
            {
                if( value != 0 )
                {
                    int iIndex = (int)( value >> 16 );
                    short iSubIndex = (short)value;
                    _ODView.SelectObject( iIndex, iSubIndex );
                }
                base.EditorPagePosition = value;
            }
        }

        /// <summary>
        /// For example, index 0x1A00 with subindex 1 gives 0x1A000001. A subindex of -1 becomes
        /// 0xFFFF and reads back as -1 in the setter.
        /// </summary>
        public static long CalculatePagePosition( IODObject obj )
        {
            uint uiPosition = (uint)( obj.Index << 16 );
            uiPosition += (ushort)( obj.SubIndex );
            return MessagePositionHelper.EncodePosition( 0x01, uiPosition );
        }

        #endregion

        #region Initialization
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( this.components != null ) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager _resources = new System.ComponentModel.ComponentResourceManager( typeof( ObjectDictionaryPage ) );
            this._ODView = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.ODView();
            this.SuspendLayout();
            // 
            // _ODView
            // 
            this._ODView.Database = null;
            this._ODView.DeviceGuid = new Guid( "00000000-0000-0000-0000-000000000000" );
            _resources.ApplyResources( this._ODView, "_ODView" );
            this._ODView.IsHidden = true;
            this._ODView.Name = "_ODView";
            this._ODView.ReadOnly = false;
            // 
            // ObjectDictionaryPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this._ODView );
            _resources.ApplyResources( this, "$this" );
            this.Name = "ObjectDictionaryPage";
            this.ResumeLayout( false );

        }
        #endregion

    }
}
