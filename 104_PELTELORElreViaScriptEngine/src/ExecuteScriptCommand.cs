/*
 * Provides a command that runs a script file chosen by the user or named in a batch call. In the
 * UI, CreateBatchArguments shows an open-file dialog and returns the chosen path as the single
 * argument. ExecuteBatch then insists on exactly one argument and hands it to
 * CommandHelper.ExecuteScript. The dialog's state is saved and restored under a fixed GUID, so it
 * reopens where the last successful choice left it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[TypeGuidAttribute("{974E36D0-D2ED-4dcc-9505-2E4F2FB9C70D}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_cmd_execute_script_file.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.ScriptEngine.ScriptEngineCommands.chm::/script_execute_scriptfile.htm")]
	public class ExecuteScriptCommand : IStandardCommand
	{
		#region ICommand Members

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		public Guid Category
		{
			get { return ScriptCommandCategory.TypeGuid; }
		}

		public string Name
		{
			get { return Resources.ExecuteScriptFileName; }
		}

		public string Description
		{
			get { return Resources.ExecuteScriptFileDescription; }
		}

		public string ToolTipText
		{
			get { return Resources.ExecuteScriptFileDescription; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ScriptEngine.Resources.ScriptSmall.ico"); }
		}

		public Icon LargeIcon
		{
            get { return Resources.ScriptLarge; }
		}

		public bool Enabled
		{
			get { return true; }
		}

		public bool IsVisible(bool bContextMenu)
		{
			return (bContextMenu == false);
		}

		#endregion

		#region IBatchCommand Members

		public string[] BatchCommand
		{
			get { return new string[] { "script", "execute" }; }
		}

		/// <summary>
		/// Requires exactly one argument, the script path: null throws ArgumentNullException; an
		/// empty array throws BatchTooFewArgumentsException (0 given, 1 expected); two paths throw
		/// BatchTooManyArgumentsException (2 given, 1 expected).
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			CommandHelper.ExecuteScript(arguments[0]);
		}

        /// <summary>
        /// Key under which FileDialogHelper keeps this dialog's state, shared by every use of this
        /// command.
        /// </summary>
        private static readonly Guid DIALOG_STATE_GUID = new Guid("{F6688F61-C330-41c8-B766-A63F86F6BFCD}");
		public string[] CreateBatchArguments()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = Resources.ExecuteScriptFileDialogTitle;
				dialog.Filter = Resources.ExecuteScriptFileDialogFilter;
				dialog.DefaultExt = ".py";
				// Restored before the dialog is shown so the user starts from the previously
				// stored state.
				FileDialogHelper.RestoreState(dialog, DIALOG_STATE_GUID);
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// State is stored only when the user confirms, so a cancelled dialog leaves
					// the saved state unchanged.
					FileDialogHelper.StoreState(dialog, DIALOG_STATE_GUID);
					return new string[] { dialog.FileName };
				}
			}
			// Null, not an empty array, signals that the user cancelled and nothing should be
			// executed.
			return null;
		}

		#endregion

	}
}
