/*
 * Command that opens the start page view, both from menus and as the batch command "view
 * startpage". When added to the UI it waits for the engine's UI-ready event, then opens the start
 * page if the startup setting asks for it and no project or project archive was given on the
 * command line. The automatic path goes through the same ExecuteBatch checks as a batch call.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.FileCommands.Properties;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.FileCommands
{
	[ TypeGuid( "{86B061D8-A4F4-4e58-9177-16ED9001C9FF}" ) ]
	[ AssociatedOnlineHelpTopic( "elrevia.chm::/_cds_cmd_start_page.htm" ) ]
	[ AssociatedOnlineHelpTopic( "core.frame.view.chm::/start_page.htm" ) ]
	public class ViewStartPageCommand :
		IStandardCommand, IHasConditionalVisibility
	{
		public string[] CreateBatchArguments()
		{
			// An empty argument array, which is the only count ExecuteBatch accepts.
			return new string[ 0 ];
		}

		public void AddedToUI()
		{
			APEnvironment.Engine.UIReady += new EngineStateHandler( OnEngineUIReady );
		}

		public void RemovedFromUI()
		{
			// Removing a newly created delegate works because delegates with the same target and
			// method compare equal.
			APEnvironment.Engine.UIReady -= new EngineStateHandler( OnEngineUIReady );
		}

		private static readonly string[] BATCH_COMMAND = new string[] { "view", "startpage" };
		private static readonly System.Guid GUID_STARTPAGEVIEWFACTORY = new System.Guid( "{99CA28A5-B8AC-4977-ADAF-7BF39912D8E9}" );
		private static readonly System.Guid GUID_VIEWCOMMANDCATEGORY = new Guid( "{7550CC92-8A35-4635-A6A8-7B1882215928}" );

		#region IStandardCommand Members

		public System.Guid Category
		{
			get { return GUID_VIEWCOMMANDCATEGORY; }
		}

		public string Name
		{
			get { return Resources.StartPageName; }
		}

		public string Description
		{
			get { return Resources.StartPageDescription; }
		}

		public string ToolTipText
		{
			get { return Name; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon( GetType(), "PELTELOR.ElreVia.FileCommands.Resources.StartPageSmall.ico" ); }
		}

		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		#endregion

		#region IHasConditionalVisibility Members

		public bool IsVisible( bool bContextMenu )
		{
			// Shown in menus and toolbars but never in context menus.
			return !bContextMenu;
		}

		#endregion

		#region ICommand Members

		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public void ExecuteBatch( string[] arguments )
		{
			if ( arguments == null )
				throw new ArgumentNullException( "arguments" );
			// The command takes no arguments, so any argument is rejected with the count received.
			if ( arguments.Length != 0 )
				throw new BatchTooManyArgumentsException( BatchCommand, arguments.Length, 0 );

			// Without a frame there is no UI to show the view in, as in a non-interactive session.
			if ( APEnvironment.Engine.Frame == null )
				throw new BatchInteractiveException( BatchCommand );

			APEnvironment.Engine.Frame.OpenView( GUID_STARTPAGEVIEWFACTORY, null );
		}

		#endregion

		private void OnEngineUIReady()
		{
			// Each condition must hold: a frame exists, startup is set to show the start page, and
			// neither the project nor the project-archive command-line option is present.
			if ( APEnvironment.Engine.Frame != null &&
				FileCommandHelper.GetEffectiveAtStartup() ==
				AtStartup2.ShowStartPage &&
				APEnvironment.Engine.CommandLineManager.GetOption(
					FileCommandHelper.CMDLINE_OPTION_PROJECT ) == null &&
				APEnvironment.Engine.CommandLineManager.GetOption(
				FileCommandHelper.CMDLINE_OPTION_PROJECTARCHIVE ) == null )
			{
				string[] arguments = CreateBatchArguments();
				if ( arguments != null )
				{
					ExecuteBatch( arguments );
				}
			}
		}
		public bool Hidden
		{
			get
			{
				// Hidden only when the OEM value exists and is true; a missing value leaves the
				// command visible.
				return APEnvironment.Engine.OEMCustomization.HasValue( "FileCommands", "HideViewStartPageCommand" ) &&
					APEnvironment.Engine.OEMCustomization.GetBoolValue( "FileCommands", "HideViewStartPageCommand" );
			}
		}
	}
}
