/*
 * Runs the synchronize service of the redundancy runtime on one device. Execute maps the selected
 * device object to its online device and stops without a message when either is missing.
 * Synchronize connects with its own token, starts the call asynchronously, waits with a polling
 * loop that keeps the UI alive, and reports a false result or any exception. Disconnecting,
 * finishing the progress and resetting the cursor happen in a finally block.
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
    /// Synchronize command
    /// </summary>
    [TypeGuid("{9DA0AD37-7598-445D-8F26-45E6452146DC}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_red_status.htm")]
    public class SynchronizeCommand : AbstractRedundancyCommand, IStandardCommand2
    {
        /// <summary>
        /// Command name
        /// </summary>
        public override string Name
        {
            get
            {
                return Properties.Resources.SynchronizeCommandName;
            }
        }

        /// <summary>
        /// Command description
        /// </summary>
        public override string Description
        {
            get
            {
                return Properties.Resources.SynchronizeCommandDescription;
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
        /// Path words for the batch command; the static array is returned to every caller.
        /// </summary>
        static readonly string[] BATCH_CMD = { "redundancy", "synchronize" };

        /// <summary>
        /// Command execution
        /// </summary>
        /// <param name="guidObject">GUID of selected device object</param>
        public override void Execute(Guid guidObject)
        {
            // Get configured OnlineDevice of the device
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;        // primary project
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            // A non-device selection or a device without an online device ends the command
            // silently.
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

            Synchronize(onlineDevice);
        }

        /// <summary>
        /// Synchronize
        /// </summary>
        /// <param name="onlineDevice">Online device</param>
        internal static void Synchronize(IOnlineDevice8 onlineDevice)
        {
            IProgressCallback progressCallback = null;
            object objShared = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // connect device
                try
                {
                    // This token is passed back to SharedDisconnect in the finally block.
                    objShared = new object();
                    onlineDevice.SharedConnect(objShared);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(string.Format("{0} {1}", Properties.Resources.ErrorSynchronize, ex.Message), "ErrorSynchronize");
                    // The finally block runs on this return too; it disconnects only if the device
                    // reports connected and has no progress to finish.
                    return;
                }

                if (onlineDevice.IsConnected == false)
                {
                    APEnvironment.MessageService.Error(string.Format("{0} {1}", Properties.Resources.ErrorSynchronize, Properties.Resources.ErrorNotConnected), "ErrorSynchronize");
                    return;
                }

                // synchronize active PLC (PLC1)  
                RedundancyServiceHandler serviceHandler = new RedundancyServiceHandler(onlineDevice);
                // Begun before the progress display exists, so an exception here leaves
                // progressCallback null.
                IAsyncResult asyncResult = serviceHandler.BeginSynchronize(null, null);
                progressCallback = APEnvironment.Engine.StartLengthyOperation();
                progressCallback.Abortable = false;
                progressCallback.NextTask(Properties.Resources.StateSynchronize, 2, string.Empty);
                // Polls in 100 ms steps while pumping window messages; with no timeout, a call of
                // three seconds takes about thirty passes.
                while (!asyncResult.IsCompleted)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                // end service
                if (!serviceHandler.EndSynchronize(asyncResult))
                {
                    // A false result from EndSynchronize produces the bare error text.
                    APEnvironment.MessageService.Error(Properties.Resources.ErrorSynchronize, "ErrorSynchronize");
                }
            }
            catch
            {
                // Exceptions after connecting are shown with the same bare message; their text is
                // not included.
                APEnvironment.MessageService.Error(Properties.Resources.ErrorSynchronize, "ErrorSynchronize");
            }
            finally
            {
                // Errors while disconnecting are swallowed so that the progress and cursor are
                // still reset.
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
