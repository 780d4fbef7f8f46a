/*
 * Asks one device to switch from active to standby through the redundancy service. Execute
 * resolves the selected device's online device and silently does nothing when the object is not a
 * device or has no online device. SwitchActiveToPassive then connects with its own token, starts
 * the service asynchronously, waits for it while keeping the UI responsive, and reports failure
 * through the message service. Connection, progress and cursor are released in a finally block.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Editors;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Expressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Help;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Switch Active to Passive command
    /// </summary>
    [TypeGuid("{F650DC12-DF2F-407A-BCA5-52C2AC549C40}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_using_redundancy.htm")]
    public class SwitchActiveToPassiveCommand : AbstractRedundancyCommand, IStandardCommand2
    {
        /// <summary>
        /// Command name
        /// </summary>
        public override string Name
        {
            get
            {
                return Properties.Resources.SwitchActiveToStandbyCommandName;
            }
        }

        /// <summary>
        /// Command description
        /// </summary>
        public override string Description
        {
            get
            {
                return Properties.Resources.SwitchActiveToStandbyCommandDescription;
            }
        }

        /// <summary>
        /// Batch command
        /// </summary>
        public override string[] BatchCommand
        {
            get
            {
                return BATCH_CMD;
            }
        }
        /// <summary>
        /// Path words for the batch command, shared by all instances.
        /// </summary>
        static readonly string[] BATCH_CMD = { "redundancy", "switchactivetopassive" };

        /// <summary>
        /// Command execution
        /// </summary>
        /// <param name="guidObject">GUID of selected device object</param>
        public override void Execute(Guid guidObject)
        {
            // Get configured OnlineDevice of the device
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;        // primary project
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            // A selection that is not a device, or a device without an online device, is ignored
            // without any message.
            IDeviceObject deviceObject = metaObject.Object as IDeviceObject;
            if (deviceObject == null)
            {
                return;
            }
            IOnlineDevice8 onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
            if (onlineDevice == null)
            {
                return;
            }

            SwitchActiveToPassive(onlineDevice);
        }

        /// <summary>
        /// SwitchActiveToStandby
        /// </summary>
        /// <param name="onlineDevice">Online device</param>
        internal static void SwitchActiveToPassive(IOnlineDevice8 onlineDevice)
        {
            IProgressCallback progressCallback = null;
            object objShared = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // connect device
                try
                {
                    // The token links this connect to the SharedDisconnect in the finally block.
                    objShared = new object();
                    onlineDevice.SharedConnect(objShared);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(string.Format("{0} {1}", Properties.Resources.ErrorSwitchActiveToStandby, ex.Message), "ErrorSwitchActiveToStandby");
                    // Returning inside the try still runs the finally block, which disconnects
                    // only if the device reports connected and skips Finish because no progress
                    // was started yet.
                    return;
                }

                if (onlineDevice.IsConnected == false)
                {
                    APEnvironment.MessageService.Error(string.Format("{0} {1}", Properties.Resources.ErrorSwitchActiveToStandby, Properties.Resources.ErrorNotConnected), "ErrorSwitchActiveToStandby");
                    return;
                }

                // switch active (PLC1) to standby (PLC2)
                RedundancyServiceHandler serviceHandler = new RedundancyServiceHandler(onlineDevice);
                // The service is started before the progress display opens, so an exception here
                // leaves progressCallback null and Finish is skipped.
                IAsyncResult asyncResult = serviceHandler.BeginSwitchActiveToStandby(null, null);
                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                progressCallback.Abortable = false;
                progressCallback.NextTask(Properties.Resources.StateSwitchActiveToStandby, 2, string.Empty);
                // Polls every 100 ms and pumps window messages so the UI stays responsive; there
                // is no timeout, and a call lasting two seconds loops about twenty times.
                while (!asyncResult.IsCompleted)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                // end service
                if (!serviceHandler.EndSwitchActiveToStandby(asyncResult))
                {
                    // A false result from the service is reported with the bare error text,
                    // without details.
                    APEnvironment.MessageService.Error(Properties.Resources.ErrorSwitchActiveToStandby, "ErrorSwitchActiveToStandby");
                }
            }
            catch
            {
                // Any exception after connecting, from the service call or the progress display,
                // is reported with the same bare message; the exception text is dropped.
                APEnvironment.MessageService.Error(Properties.Resources.ErrorSwitchActiveToStandby, "ErrorSwitchActiveToStandby");
            }
            finally
            {
                // Cleanup errors are swallowed so that the progress and the cursor are still
                // reset.
                if (onlineDevice != null && onlineDevice.IsConnected)
                {
                    try
                    {
                        onlineDevice.SharedDisconnect(objShared);
                    }
                    catch { }
                }
                if (progressCallback != null)
                {
                    progressCallback.Finish();
                }
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
