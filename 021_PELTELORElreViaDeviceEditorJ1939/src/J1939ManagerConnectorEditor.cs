/*
 * Edits the J1939 manager connector through a single database page. The first Reload registers the
 * page and unregisters it on dispose, every Reload refreshes the page, and only committed saves
 * reach it.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.NavItems;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.ProjectInformation.Objects;
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	internal class J1939ManagerConnectorEditor : J1939EditorBase
	{
		private readonly DatabaseEditorPage _databasepage = new DatabaseEditorPage();
		private bool _bInit;

		public override IEditorPage[] Pages
		{
			get
			{
				return new IEditorPage[] { _databasepage };
			}
		}

		public override void Reload()
		{
			try
			{
				if( !_bInit )
				{
					_databasepage.Register( this );
					_databasepage.Disposed += delegate( object sender, EventArgs e ) { _databasepage.Unregister(); };

					_bInit = true;
				}
				_databasepage.Reload();

			}
			catch( Exception e )
			{
				// Reload failures are shown to the user as an information message instead of being
				// thrown to the frame.
				APEnvironment.MessageService.Information( e.ToString(), MessageKeys.ExceptionMessage );
			}
		}

		public override void Save(bool bCommit)
		{
			if( bCommit )
			{
				_databasepage?.Save( bCommit );
			}
		}
	}
}
