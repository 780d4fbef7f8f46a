/*
 * Switches a redundant device from simulation to active mode. Execute resolves the selected object
 * in the primary project to its online device and hands it to the static worker. The worker opens
 * a shared connection, starts the asynchronous switch through RedundancyServiceHandler and keeps
 * the UI responsive until the switch completes. It reports failures through the message service,
 * and its finally block disconnects, finishes the progress display and restores the cursor.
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
	[TypeGuid("{3AB9B46E-1191-43EF-8CB5-00C897C83BD2}")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_cds_using_redundancy.htm")]
	public class SwitchSimulationToActiveCommand : AbstractRedundancyCommand, IStandardCommand2
	{
		/// <summary>
		/// Command words returned by BatchCommand.
		/// </summary>
		private static readonly string[] BATCH_CMD = new string[] { "redundancy", "switchsimulationtoactive" };
		
		#region Properties
		public override string Name 
		{
			get
			{
				return Resources.SwitchSimulationToActiveCommandName;
			}
		}

		public override string Description
		{
			get
			{
				return Resources.SwitchSimulationToActiveCommandDescription;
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
		/// Returns silently, with no message, when the GUID does not resolve to a device or the
		/// device has no IOnlineDevice8 online counterpart.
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
			
			SwitchSimulationToActive(onlineDevice);
		}
		
		/// <summary>
		/// Failures raised inside the outer try are reported through the message service rather
		/// than passed to the caller.
		/// </summary>
		internal static void SwitchSimulationToActive(IOnlineDevice8 onlineDevice)
		{
			IProgressCallback progress = null;
			object client = null;
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				try
				{
					// The same instance is later handed to SharedDisconnect, so it has to stay in
					// client.
					client = new object();
					onlineDevice.SharedConnect(client);
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(string.Format("{0} {1}", Resources.ErrorSwitchSimulationToActive, e.Message), "ErrorSwitchSimulationToActive");
					return;
				}

				// SharedConnect can return without an exception yet leave the device unconnected,
				// so this is checked before any service request is sent.
				if (!onlineDevice.IsConnected)
				{
					APEnvironment.MessageService.Error(string.Format("{0} {1}", Resources.ErrorSwitchSimulationToActive, Resources.ErrorNotConnected), "ErrorSwitchSimulationToActive");
					return;
				}
				RedundancyServiceHandler handler = new RedundancyServiceHandler(onlineDevice);
				IAsyncResult task = handler.BeginSwitchSimulationToActive(null, null);
				
				// Progress starts only after the request is issued, so the earlier return paths
				// leave it null, which finally checks.
				progress = APEnvironment.Engine.StartLengthyOperation();
				progress.Abortable = false;
				progress.NextTask(Resources.StateSwitchSimulationToActive, 2, string.Empty);

				// The switch runs asynchronously, so this loop checks every 100 ms while DoEvents
				// keeps the UI thread processing messages.
				while (!task.IsCompleted)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}
				
				// A false result from the handler counts as failure and shows the same generic
				// message as an exception.
				if (!handler.EndSwitchSimulationToActive(task))
				{
					APEnvironment.MessageService.Error(Resources.ErrorSwitchSimulationToActive, "ErrorSwitchSimulationToActive");
					return;
				}
			}
			catch
			{
				APEnvironment.MessageService.Error(Resources.ErrorSwitchSimulationToActive, "ErrorSwitchSimulationToActive");
				return;
			}
			finally
			{
				if (onlineDevice != null && onlineDevice.IsConnected)
				{
					try
					{
						// Disconnect errors are swallowed so that the progress display and the
						// cursor are still reset.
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
