/*
 * Connector editor for a CANopen safety remote device, with one page for SRDO configuration and
 * one for SRDO CRCs. Reload builds both pages from the SRDOs stored in the connector
 * configuration, with the SRDOs read from the device's EDS passed alongside. Select maps an
 * encoded error position to a page. Save writes the SRDO page and, on commit, rebuilds both pages
 * from what was stored. The editor frame is pushed down to each page whenever it changes, so the
 * pages can fetch the connector themselves.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.DragAndDrop;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.CANopenCommon;

using PELTELOR.ElreVia.DeviceEditorCANbus.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public sealed class CANopenSafetyEditor : CANbusConnectorEditorBase
	{
		public CANopenSafetyEditor(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
            : base(deviceObject, connector, paramFilter)
		{
		}

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return base.ConnectorEditorFrame;
            }

            set
            {
                base.ConnectorEditorFrame = value;

                // The pages exist only after the first Reload. Before that, a new frame is kept
                // only in the base class.
                if (_SRDO_Page != null)
                {
                    _SRDO_Page.ConnectorEditorFrame = value;
                }

                if (_CRC_Page != null)
                {
                    _CRC_Page.ConnectorEditorFrame = value;
                }
            }
        }

        public ObjectDictionary OD
        {
            get
            {
                // The EDS helper is created once from the frame's device object, but each read of
                // OD builds a fresh object dictionary from it.
                if (_eds == null)
                {
                    IDeviceObject devObj = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                    _eds = new EDSFileHelper(devObj.MetaObject);
                }
                return _eds.CreateObjectDirectory();
            }
        }

		#region override IConnectorEditor Members

		public override IEditorPage[] Pages
		{
			get
			{
				return new IEditorPage[2] { _SRDO_Page, _CRC_Page };
			}
		}

		public override void Reload()
		{
			IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
			SortedList<UInt32, SRDO> lConfigSRDOs = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromConfig(connector));

            SortedList<UInt32, SRDO> lEDSSRDOs = SRDOHelper.GetSortedSRDOList(SRDOHelper.LoadFromOD(connector.GetDeviceObject().MetaObject.ObjectGuid, OD));

			// Both sorted lists are keyed by communication object index. The configured list is
			// passed with the EDS list to ApplyEDSSettings before either page receives it.
			SRDOHelper.ApplyEDSSettings(lConfigSRDOs, lEDSSRDOs);

			// SRDO-Page
			if (_SRDO_Page == null)
			{
				_SRDO_Page = new RemoteDeviceSRDOPage();
			}
			_SRDO_Page.ConnectorEditorFrame = ConnectorEditorFrame;
			_SRDO_Page.ConnectorId = ConnectorId;
			_SRDO_Page.Editor = this;
			_SRDO_Page.Reload(lConfigSRDOs, lEDSSRDOs);

			// CRC-Page
			if (_CRC_Page == null)
			{
				_CRC_Page = new CRCEditorPage();
			}
			_CRC_Page.ConnectorEditorFrame = ConnectorEditorFrame;
			_CRC_Page.ConnectorId = ConnectorId;
			_CRC_Page.Editor = this;
			// CRCEditorPage.Reload adds EDS-only SRDOs into the list it receives, so it gets a new
			// list here. That keeps lConfigSRDOs, already handed to the SRDO page, limited to
			// configured entries.
			_CRC_Page.Reload(new SortedList<uint, SRDO>(lConfigSRDOs), lEDSSRDOs);
		}

		public override IEditorPage Select(long lPosition, int nOffset, int nLength)
		{
			// Bits above 24 pick the page, bits 8 to 23 hold an object index and bits 0 to 7 a
			// subindex. For PosidSafetySrdopage | 0x140101, nCode is 0x1401 and bSubIndex is 1. A
			// zero nCode selects the page without opening an object.
			if ((lPosition & ~0xffffffL) == CanErrors.PosidSafetySrdopage)
			{
				uint nCode = (uint)((lPosition & 0xffff00) >> 8);
				byte bSubIndex = (byte)(lPosition & 0xff);

				// Try to open object column on tab
				if (nCode > 0)
				{
					_SRDO_Page.TryOpenObject(nCode, bSubIndex);
				}
				return _SRDO_Page;
			}
			// Only this exact value opens the CRC page; any other position that fails the SRDO
			// test returns null.
			if (lPosition == 0x300000000L)
			{
				return _CRC_Page;
			}

			return null;
		}

		public override void Save(bool bCommit)
		{
			// Only the SRDO page is written here, because the CRC page saves its edits as they
			// happen. After a commit, Reload refills both pages from the stored configuration.
			_SRDO_Page.Save(bCommit);

			if (bCommit)
			{
				Reload();
			}
		}
		#endregion

		#region private members

		private RemoteDeviceSRDOPage _SRDO_Page;
		private CRCEditorPage _CRC_Page;
		private EDSFileHelper _eds;

		#endregion
	}
}
