/*
 * Toggle command for the CFC editor's connection mark, shown as a plain check item because
 * RadioCheck is false. Checked, Enabled and execution each read Common.FocusedCFCEditor when
 * asked. The check state therefore mirrors the focused editor's IsConnectionMark, and the command
 * stores nothing itself. Executing it takes no batch arguments and calls the editor's
 * ConnectionMark.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
	[TypeGuid("{46AE2AB9-C159-427a-A903-99C241109A94}")]
	public class ConnectionMarkCommand : IToggleCommand
	{
		#region IBatchCommand Members
		private static readonly string[] BATCH_COMMAND = { "cfc", "connectionmark" };

		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion

		#region IToggleCommand Members

		public bool RadioCheck
		{
			get { return false; }
		}

		public bool Checked
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				// Reads as unchecked when no CFC editor has focus.
				return editor != null && editor.IsConnectionMark;
			}
		}

		#endregion

		#region IStandardCommand Members

		public string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}
		/// <summary>
		/// Unlike most CFC commands, visibility here also requires Enabled. The entry is therefore
		/// hidden, not just disabled, when the editor cannot set a connection mark.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			//see IsVisible() in ICommand
			if (bContextMenu)
				return Common.FocusedCFCEditor != null && this.Enabled;
			else
				return Common.IsEditingCFCObject && this.Enabled;
		}
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
				return Strings.ConnectionMarkCommand_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.ConnectionMarkCommand_Name;
			}
		}

		public bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanConnectionMark;
			}
		}

		/// <summary>
		/// Only a non-null, empty argument array is accepted; with no focused editor the call has
		/// no effect.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.ConnectionMark();
		}
		public void AddedToUI()
		{
		}
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.ConnectionMarkSmall.ico");
			}
		}
		public void RemovedFromUI()
		{
		}
		public Guid Category
		{
			get
			{
				return CFCCommandCategory.TypeGuid;
			}
		}
		#endregion

		#region ICommand Members

		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion
	}
}
