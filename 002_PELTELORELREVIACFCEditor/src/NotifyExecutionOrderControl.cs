/*
 * A yellow notice bar about the CFC execution order, with a button and a help link. The
 * constructor flag chooses whether the bar asks the user to configure something or only offers the
 * properties. The button runs the properties command for the stored project handle and object
 * GUID. The help link opens the execution-order help topic, and other code can call that same
 * static method.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CFCEditor
{
	public partial class NotifyExecutionOrderControl : UserControl
	{
		int ProjectHandle { get; set; }
		Guid ObjectGuid { get; set; }
		/// <summary>
		/// Passed as the third argument to the properties command, after the project handle and the
		/// object GUID.
		/// </summary>
		readonly string ST_PROPERTY_CONTROL_NAME = "CFCExecutioOrderPropertyControl";

		/// <summary>
		/// bUserActionRequired switches both the button caption and the info text together, so the
		/// two always match.
		/// </summary>
		public NotifyExecutionOrderControl(int nProjectHandle, Guid objectGuid, bool bUserActionRequired)
		{
			InitializeComponent();
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			_btnActivate.Text = bUserActionRequired ? Strings.NotifyExecutionOrderControl_ButtonText_Configure : Strings.NotifyExecutionOrderControl_ButtonText_Properties;
			_lbInfoText.Text = bUserActionRequired ? Strings.ExecutionOrderChangedUserActionRequired : Strings.ExecutionOrderNoUserActionRequired;
		}

		private void OnBtnActivateClick(object sender, EventArgs e)
		{
			// Only a command manager that implements ICommandManager3 can run the command. Any
			// other manager shows an error message instead.
			ICommandManager3 commandMan = APEnvironment.Engine.CommandManager as ICommandManager3;
			if(commandMan != null)
			{
				commandMan.ExecuteCommand(Common.GUID_PROPERTIES_COMMAND, new string[]{ProjectHandle.ToString(), ObjectGuid.ToString(), ST_PROPERTY_CONTROL_NAME});
				return;
			}
			APEnvironment.MessageService.Error(Strings.NoSuitableCommandManagerFound, "NoSuitableCommandManagerFound");
		}

		private void OnLnkHelpLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			OpenExecutionOrderHelp();
		}

		/// <summary>
		/// Shows the help topic on the execution order of CFC elements, where online help is installed.
		/// </summary>
		internal static void OpenExecutionOrderHelp()
		{
			// When no online help provider is available, the call returns without doing anything.
			IOnlineHelpServiceProvider provider = APEnvironment.OnlineHelpServiceProviderOrNull;
			if (provider != null)
			{
				provider.Create().ShowIndexResult(ST_EXECUTION_ORDER_HELP_KEYWORD);
			}
		}

		private const string ST_EXECUTION_ORDER_HELP_KEYWORD = "CFC execution order";

	}
}
