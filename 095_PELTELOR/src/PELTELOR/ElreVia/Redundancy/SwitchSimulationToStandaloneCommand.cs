/*
 * Switches a redundant device from simulation to standalone mode, following the same sequence as
 * the switch to active. Execute looks up the selected object in the primary project and finds its
 * IOnlineDevice8. The static worker connects with a private client token, sends the standalone
 * request through RedundancyServiceHandler and waits while pumping UI messages. Each failure ends
 * with an error message, and the finally block always releases the connection, progress display
 * and cursor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Core.MessageService;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{70680993-7873-4A54-A149-53EC0D3B1F06}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_using_redundancy.htm")]
	public class SwitchSimulationToStandaloneCommand : AbstractRedundancyCommand, IStandardCommand2
	{
		/// <summary>
		/// Command words returned by BatchCommand.
		/// </summary>
		private static readonly string[] BATCH_CMD = new string[] { "redundancy", "switchsimulationtostandalone" };
		
		#region Properties
		public override string Name 
		{
			get
			{
				return Resources.SwitchSimulationToStandaloneCommandName;
			}
		}

		public override string Description
		{
			get
			{
				return Resources.SwitchSimulationToStandaloneCommandDescription;
			}
		}
		
		public override string[] BatchCommand 
		{
			get
			{
				return BATCH_CMD;
			}
		}
		#endregion
		
		/// <summary>
		/// A GUID that is not a device, or a device without an online counterpart, ends the command
		/// without any message.
		/// </summary>
		public override void Execute(Guid guidObject)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// get the device
			IDeviceObject iDevice = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object as IDeviceObject;
			if (iDevice == null)
				return;
			// get online device
			IOnlineDevice8 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(iDevice.MetaObject.ObjectGuid) as IOnlineDevice8;
			if (onlineDevice == null)
				return;
			
			SwitchSimulationToStandalone(onlineDevice);
		}
		
		/// <summary>
		/// Callable directly with a resolved online device; failures raised inside the outer try
		/// become message-service errors, not exceptions.
		/// </summary>
		internal static void SwitchSimulationToStandalone(IOnlineDevice8 onlineDevice)
		{
			IProgressCallback progress = null;
			object client = null;
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					// A fresh object serves as this call's connection token, and the same
					// reference is released in finally.
					client = new object();
					onlineDevice.SharedConnect(client);
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(string.Format("{0} {1}", Resources.ErrorSwitchSimulationToStandalone, e.Message), "ErrorSwitchSimulationToStandalone");
					return;
				}

				// The connection state is checked explicitly, because a connect call that did not
				// throw may still leave the device offline.
				if (!onlineDevice.IsConnected)
				{
					APEnvironment.MessageService.Error(string.Format("{0} {1}", Resources.ErrorSwitchSimulationToStandalone, Resources.ErrorNotConnected), "ErrorSwitchSimulationToStandalone");
					return;
				}
				RedundancyServiceHandler handler = new RedundancyServiceHandler(onlineDevice);
				IAsyncResult task = handler.BeginSwitchSimulationToStandalone(null, null);
				
				// Created only after the request is sent; a connect failure returns first and
				// leaves progress null for the finally check.
				progress = APEnvironment.Engine.StartLengthyOperation();
				progress.Abortable = false;
				progress.NextTask(Resources.StateSwitchSimulationToStandalone, 2, string.Empty);

				// Waits on the asynchronous request in 100 ms steps, and DoEvents lets the UI
				// repaint and handle input meanwhile.
				while (!task.IsCompleted)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}
				
				// The handler reports the outcome as a bool, and a false result produces the
				// generic error without extra detail.
				if (!handler.EndSwitchSimulationToStandalone(task))
				{
					APEnvironment.MessageService.Error(Resources.ErrorSwitchSimulationToStandalone, "ErrorSwitchSimulationToStandalone");
					return;
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Resources.ErrorSwitchSimulationToStandalone, "ErrorSwitchSimulationToStandalone");
				return;
			}
			finally
			{
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					try
					{
						// Any exception here is ignored so that Finish and the cursor reset below
						// still run.
						onlineDevice.SharedDisconnect(client);
					}
					catch
					{
						;
					}
				}
				
				if (progress != null)
					progress.Finish();
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
