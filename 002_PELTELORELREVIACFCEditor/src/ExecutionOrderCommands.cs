/*
 * Three execution-order commands for the CFC editor: send to back, order by data flow and order by
 * topology. Each derives from AbstractCFCExecutionOrderCommand, so it is visible only when the
 * edited object uses the legacy execution order. None of them takes batch arguments. Enablement
 * and execution consult Common.FocusedCFCEditor when they run, and call the matching editor method
 * only when an editor has focus.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region SendToBackCommand

	[TypeGuid("{CE0330C5-ACA3-4d2c-92D6-19BF906FA145}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_send_to_back.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Send_To_Back.htm")]
	public class SendToBackCommand : AbstractCFCExecutionOrderCommand
	{
		#region IBatchCommand Members

		/// <summary>
		/// Two-part path directly under cfc, unlike the two commands below, which share a cfc order
		/// prefix.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "cfc", "sendtoback" };

		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion

		#region IStandardCommand Members

		public override string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}
		public override Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.SendToBackCommand_Description;
			}
		}

		public override string Name
		{
			get
			{
				return Strings.SendToBackCommand_Name;
			}
		}

		public override bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanSendToBack;
			}
		}


		/// <summary>
		/// Only a non-null, empty array is accepted; any argument throws before the editor is
		/// touched.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.SendToBack();
		}

		public override Icon SmallIcon
		{
			get
			{
				// Of the three commands here, only this one loads an icon resource; the other two
				// return null for both sizes.
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.SendToBackSmall.ico");
			}
		}
		#endregion

		#region ICommand Members

		public override string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion


	}
	#endregion

	#region OrderByDataFlowCommand
	[TypeGuid("{48ECDF88-05EC-4b1f-8C25-4259CBFDCD75}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_order_by_dataflow.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Order_By_Data_Flow.htm")]
	public class OrderByDataFlowCommand : AbstractCFCExecutionOrderCommand
	{
		#region IBatchCommand Members

		/// <summary>
		/// Three-part path cfc order dataflow, paired with cfc order topology in the next command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "cfc", "order", "dataflow" };

		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion

		#region IStandardCommand Members

		public override string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}
		/// <summary>
		/// SmallIcon is null for this command, so LargeIcon is null as well.
		/// </summary>
		public override Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.OrderByDataFlowCommand_Description;
			}
		}

		public override string Name
		{
			get
			{
				return Strings.OrderByDataFlowCommand_Name;
			}
		}

		public override bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				// With no focused editor the command is disabled even where the base class would
				// still show it.
				return editor != null && editor.CanOrderByDataFlow;
			}
		}


		/// <summary>
		/// Runs OrderByDataFlow on the focused editor; with no editor focused it returns without
		/// effect.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.OrderByDataFlow();
		}

		public override Icon SmallIcon
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region ICommand Members

		public override string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion


	}
	#endregion

	#region OrderByTopologyCommand
	[TypeGuid("{31A3F1E1-57D8-4c4c-8777-E78117F272DF}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_cfc_order_by_topology.htm")]
	[AssociatedOnlineHelpTopic("core.CFCEditor.CFC.chm::/Order_By_Topology.htm")]
	public class OrderByTopologyCommand : AbstractCFCExecutionOrderCommand
	{
		#region IBatchCommand Members

		/// <summary>
		/// Shares the cfc order prefix with the data-flow command and differs only in the last
		/// part.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = { "cfc", "order", "topology" };

		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}
		#endregion

		#region IStandardCommand Members

		public override string ToolTipText
		{
			get
			{
				return this.Name;
			}
		}
		public override Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.OrderByTopologyCommand_Description;
			}
		}

		public override string Name
		{
			get
			{
				return Strings.OrderByTopologyCommand_Name;
			}
		}

		public override bool Enabled
		{
			get
			{
				var editor = Common.FocusedCFCEditor;
				return editor != null && editor.CanOrderByTopology;
			}
		}


		/// <summary>
		/// Runs OrderByTopology on the focused editor after rejecting any argument; with no focused
		/// editor nothing happens.
		/// </summary>
		public override void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length != 0)
				throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);

			var editor = Common.FocusedCFCEditor;
			if (editor != null)
				editor.OrderByTopology();
		}

		public override Icon SmallIcon
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region ICommand Members

		public override string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		#endregion


	}
	#endregion

}
