/*
 * Edits a J1939 ECU connector through a general page plus transmit and receive signal pages, all
 * tied to the connector editor frame. Reload wires the pages to this editor once, then reloads all
 * three. Save commits the general page first, then both signal pages with one shared name
 * generator. Pages hides the receive page unless the ECU is flagged as the local device.
 */
using System;
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	// Device either localDevice or J1939Device
	internal class J1939DeviceConnectorEditor : J1939EditorBase
	{
		private readonly ECUEditorPage _GeneralPage = new ECUEditorPage();

		private readonly SignalEditorPage _TxSignalPage = new SignalEditorPage( true );
		private readonly SignalEditorPage _RxSignalPage = new SignalEditorPage( false );

		private bool _bInit;


		public override void Reload()
		{
			try
			{
				// The wiring runs once, guarded by _bInit, so repeated reloads neither register
				// the general page twice nor stack extra Disposed handlers.
				if( !_bInit )
				{
					_GeneralPage.register( this );
					_GeneralPage.Disposed += delegate( object sender, EventArgs e ) { _GeneralPage.unregister(); };

					_RxSignalPage.SetEditor( this );
					_TxSignalPage.SetEditor( this );

					_bInit = true;
				}
				_GeneralPage.Reload();
				_TxSignalPage.Reload();
				_RxSignalPage.Reload();

			}
			catch( Exception e )
			{
				APEnvironment.MessageService.Information( e.ToString(), MessageKeys.ExceptionMessage );
			}
		}

		public override void Save(bool bCommit)
		{
			if( bCommit )
			{
				_GeneralPage?.Save( true );

				// The same creator is passed to both signal pages, so an identifier handed out
				// while the transmit page saves is already reserved when the receive page saves.
				UniqueVariableCreator RXPDOs = new UniqueVariableCreator( J1939Helper.GetPLCDevice( ConnectorEditorFrame.GetAssociatedDeviceObject(false) ) );
				_TxSignalPage?.Save( true, RXPDOs );
                _RxSignalPage?.Save( true, RXPDOs );
			}
		}

		public override IEditorPage[] Pages
		{
			get
			{
                if( !J1939Helper.IsLocalDevice(ConnectorEditorFrame.GetAssociatedDeviceObject(false)) )
                {
                    // J1939 Device, which is not the local Device
                    return new IEditorPage[] { _GeneralPage, _TxSignalPage };
                }
                // J1939 Device, which is the local Device
                return new IEditorPage[] { _GeneralPage, _TxSignalPage, _RxSignalPage };
			}
		}

        public override IConnectorEditorFrame ConnectorEditorFrame
        {
            get
            {
                return base.ConnectorEditorFrame;
            }
            set
            {
                // The signal pages are detached from this editor before the frame itself is
                // cleared.
                if( value == null )
                {
                    this._TxSignalPage?.SetEditor( null );
                    this._RxSignalPage?.SetEditor( null );
				}
                base.ConnectorEditorFrame = value;
            }
        }
    }
}
