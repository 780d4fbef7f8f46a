/*
 * Hosts the receive and transmit SRDO editors of a remote CANopen device on a safety page. Callers
 * supply the configured and EDS SRDO lists through Reload, both editors share them, and Save
 * writes back the count of configured SRDOs. A request to open an object while the page is hidden
 * is stored and replayed when the page becomes visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.DeviceObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	[AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_srdos.htm")]
	public partial class RemoteDeviceSRDOPage : CANSafetyEditorPageBase, IEditorPageAppearance3, IUpdateControls, IVisibleEditor
	{
		public RemoteDeviceSRDOPage()
		{
			InitializeComponent();
		}

		public IConnectorEditorFrame ConnectorEditorFrame
		{ get; set; }

		#region Editing

		/// <summary>
		/// Pending open request, recorded by TryOpenObject while the page is hidden.
		/// </summary>
		private bool _openObjectOnVisible;
		private uint _openObjectIndex;
		private Byte _openSubIndex;

		/// <summary>
		/// While hidden, only records the request; otherwise tries the receive editor first and
		/// falls back to the transmit editor.
		/// </summary>
		public void TryOpenObject(uint objectIndex, Byte subIndex)
		{
			if ( IsHidden )
			{
				_openObjectIndex = objectIndex;
				_openSubIndex = subIndex;
				_openObjectOnVisible = true;
				return;
			}
			if (!_RSRDOEditor.TryOpenObject(objectIndex, subIndex))
			{
				_TSRDOEditor.TryOpenObject(objectIndex, subIndex);
			}
		}
		#endregion
		/// <summary>
		/// The module Id of the device
		/// </summary>
		public int ConnectorId
		{ get; set; }

		public override Control Control
		{
			get
			{
				return this;
			}
		}

		public override Icon Icon
		{
			get
			{
				return IconHelper.sSafetyIconSmall;
			}
		}

		public override string PageName
		{
			get
			{
				return Strings.RemoteDeviceSRDOPageName;
			}
		}

		/// <summary>
		/// CANopenSRDOEditor
		/// </summary>
		private CANopenSafetyEditor _editor;

		public CANopenSafetyEditor Editor
		{
			get
			{
				return _editor;
			}
			set
			{
				_editor = value;
				_TSRDOEditor.Editor = value;
				_RSRDOEditor.Editor = value;
			}
		}

		#region Data Load/Save

		/// <summary>
		/// Both editors get the same two lists and report toolbar updates back to this page through
		/// UpdateControls.
		/// </summary>
		public void Reload(SortedList<uint, SRDO> lConfigSRDOs, SortedList<uint, SRDO> lEDSSRDOs )
		{
			_RSRDOEditor.UpdateControlsEvent = this;
			_RSRDOEditor.ConfigSRDOs = lConfigSRDOs;
			_RSRDOEditor.EDSSRDOs = lEDSSRDOs;

			_TSRDOEditor.UpdateControlsEvent = this;
			_TSRDOEditor.ConfigSRDOs = lConfigSRDOs;
			_TSRDOEditor.EDSSRDOs = lEDSSRDOs;

			_TSRDOEditor.Reload();
			_RSRDOEditor.Reload();
		}

		/// <summary>
		/// On commit, counts the entries of the shared config list whose Type isn't NO_TYPE and
		/// stores that count on the connector; three entries with one NO_TYPE give 2. Nothing is
		/// written without a connector or when bCommit is false.
		/// </summary>
		public void Save(bool bCommit)
		{
			if (bCommit)
			{
				// Calculate the number of SRDOs only which not deleted 
				uint downSRDOCnt = 0;
				IConnector connector = Editor.ConnectorEditorFrame.GetConnector(this.ConnectorId, true) as IConnector;
				if (connector != null)
				{
					foreach (var item in _RSRDOEditor.ConfigSRDOs.Values)
					{
						if (item.Type != SrdoType.NO_TYPE)
						{
							downSRDOCnt += 1;
						}
					}
					SRDOHelper.SetConfigSRDOCount(connector, (byte)downSRDOCnt);
				}
			}
		}

		#endregion
		#region Member Variables

		private bool _isOnline;

		#endregion
		#region IRemoteDeviceSRDOPage Members

		public string PageIdentifier
		{
			get
			{
				return "CANRemoteSRDOPage";
			}
		}


		public bool IsOnline
		{
			get
			{
				return _isOnline;
			}
			set
			{
				_TSRDOEditor.ReadOnly = value;
				_RSRDOEditor.ReadOnly = value;
				_isOnline = value;
			}
		}


		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				return new List<Control> { _RSRDOEditor, _TSRDOEditor };
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

		private bool _bIsHidden = true;
		public bool IsHidden
		{
			get
			{
				return _bIsHidden;
			}
			set
			{
				// _bIsHidden is set to false before replaying a pending open; otherwise
				// TryOpenObject would only store the request again.
				if (_bIsHidden && !value)
				{
					_bIsHidden = value;
					if (_openObjectOnVisible)
					{
						_openObjectOnVisible = false;
						TryOpenObject(_openObjectIndex, _openSubIndex);
					}
				}
				else
				{
					_bIsHidden = value;
				}
			}
		}

        #endregion


        #region IUpdateControls Members

        /// <summary>
        /// Refreshes the toolbar buttons of each editor that isn't the sender, so any other sender
        /// refreshes both.
        /// </summary>
        public void UpdateControls(Control sender)
        {
            if ( sender != _TSRDOEditor )
            {
                _TSRDOEditor.OnUpdateToolbarButtons();
            }
            if ( sender != _RSRDOEditor )
            {
                _RSRDOEditor.OnUpdateToolbarButtons();
            }
        }

        #endregion
    }
}
