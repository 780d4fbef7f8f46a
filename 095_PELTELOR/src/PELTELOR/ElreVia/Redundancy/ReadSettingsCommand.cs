/*
 * Reads redundancy settings from the two PLCs of a redundant pair and writes them into the
 * project's redundancy object. Execute finds the first PLC's online device by walking up the
 * redundancy object's parent chain, and the second PLC's through the device GUID stored in the
 * redundancy object. It then hands both to ReadSettings, which a settings page can also call with
 * itself as the first argument. ReadSettings connects each device with its own token and polls
 * asynchronous reads while pumping UI messages. It takes the whole settings from PLC1 but only the
 * NIC setting and MAC address from PLC2, saves any change, reports errors per PLC and disconnects
 * at the end.
 */
using System;
using System.Linq;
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
using PELTELOR.ElreVia.RedundancyObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Read settings command
    /// </summary>
    [TypeGuid("{60075872-EAAF-4A8A-81EA-FD6B07C92F3D}")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/_cds_edt_redundancy_settings_common.htm")]
    public class ReadSettingsCommand : AbstractRedundancySettingsCommand, IStandardCommand2
    {
        /// <summary>
        /// Command name
        /// </summary>
        public override string Name
        {
            get
            {
                return Properties.Resources.ReadSettingsCommandName;
            }
        }

        /// <summary>
        /// Command description
        /// </summary>
        public override string Description
        {
            get
            {
                return Properties.Resources.ReadSettingsCommandDescription;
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
        /// Path words for the batch command; the array is static, so every instance returns the
        /// same array.
        /// </summary>
        static readonly string[] BATCH_CMD = { "redundancy", "readsettings" };

        /// <summary>
        /// Command execution
        /// </summary>
        /// <param name="guidObject">GUID of selected redundancy object</param>
        public override void Execute(Guid guidObject)
        {
            // Get configured OnlineDevices of PLC1 and PLC2

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;        // primary project

            // get redundancy object
            IMetaObject redundancyMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidObject);
            // The cast yields null when the selected object is not a redundancy object, and
            // DeviceObjectGuid is read from it below without a check, so guidObject must name a
            // redundancy object.
            IRedundancyObject redundancyObject = redundancyMetaObject.Object as IRedundancyObject;

            // get parent (device or other container)
            IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(redundancyMetaObject.ProjectHandle, redundancyMetaObject.ParentObjectGuid);

            // Both devices stay null when no match is found; ReadSettings treats a null device as
            // a failed PLC and returns at once when both are null.
            IOnlineDevice8 onlineDevicePlc1 = null;
            IOnlineDevice8 onlineDevicePlc2 = null;

            // get first PLC logic
            IMetaObjectStub plcMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyMetaObject.ProjectHandle, redundancyMetaObject.ObjectGuid);
            // Climbs from the redundancy object toward the root, one parent per pass, and stops at
            // an object whose ParentObjectGuid is Guid.Empty or at the first PLC logic ancestor.
            while (plcMetaObjectStub.ParentObjectGuid != Guid.Empty)
            {
                plcMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redundancyMetaObject.ProjectHandle, plcMetaObjectStub.ParentObjectGuid);
                if (typeof(IPlcLogicObject).IsAssignableFrom(plcMetaObjectStub.ObjectType))
                {
                    // The device is the parent of the PLC logic object, so the object read here is
                    // the one at the stub's ParentObjectGuid, not the stub itself. Example: for a
                    // chain of device, PLC logic and redundancy object, the loop stops at the PLC
                    // logic stub and reads the device above it.
                    IMetaObject plcMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(redundancyMetaObject.ProjectHandle, plcMetaObjectStub.ParentObjectGuid);
                    IDeviceObject6 deviceObject = plcMetaObject.Object as IDeviceObject6;
                    if (deviceObject == null)
                    {
                        // A PLC logic whose parent is not a device ends the search with PLC1 left
                        // null.
                        break;
                    }
                    onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
                    break;
                }
            }

            // get second PLC logic
            if (APEnvironment.ObjectMgr.ExistsObject(redundancyMetaObject.ProjectHandle, redundancyObject.DeviceObjectGuid))
            {
                // PLC2 is the device whose GUID the redundancy object stores; if that object does
                // not exist or is not a device, PLC2 stays null.
                IMetaObject plcMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(redundancyMetaObject.ProjectHandle, redundancyObject.DeviceObjectGuid);
                IDeviceObject6 deviceObject = plcMetaObject.Object as IDeviceObject6;
                if (deviceObject != null)
                {
                    onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
                }
            }
            // Passing no page makes ReadSettings load the redundancy object through the object
            // manager and save it there itself.
            ReadSettings(null, onlineDevicePlc1, onlineDevicePlc2, guidObject);
        }


        /// <summary>
        /// Read Redundancy Settings and store them in IRedundancySettings.
        /// </summary>
        /// <param name="page">Redundancy settings page</param>
        /// <param name="onlineDevicePlc1">Online device of PLC 1</param>
        /// <param name="onlineDevicePlc2">Online device of PLC 2</param>
        /// <param name="guidRedundancyObject">GUID of IRedundancyObject</param>
        internal static void ReadSettings(RedundancySettingsPage page, IOnlineDevice8 onlineDevicePlc1, IOnlineDevice8 onlineDevicePlc2, Guid guidRedundancyObject)
        {

            // With neither device there is nothing to connect to, so the method returns before
            // changing the cursor or touching the project.
            if (onlineDevicePlc1 == null && onlineDevicePlc2 == null)
            {
                // Only 1 modular PLC present
                return;
            }

            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;        // primary project

            IMetaObject metaObject;
            if (page != null)
            {
                // A page supplies its meta object in read mode first (false); a writable one
                // (true) is requested only once a change must be stored.
                metaObject = page.GetMetaObject(false);
            }
            else
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidRedundancyObject);
            }
            IRedundancyObject redundancyObject = metaObject.Object as IRedundancyObject;



            // Declared outside the try so the finally block can finish the progress and release
            // both connections; each token object passed to SharedConnect is passed back to
            // SharedDisconnect.
            IProgressCallback progressCallback = null;
            object objSharedPlc1 = null;
            object objSharedPlc2 = null;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // connect PLC1
                bool isErrorPlc1 = false;
                // An error flag with an empty message means the PLC was never tried because its
                // device is null; the report then shows only the generic text.
                string strErrorMessagePlc1 = string.Empty;
                bool isErrorPlc2 = false;
                string strErrorMessagePlc2 = string.Empty;
                if (onlineDevicePlc1 != null)
                {
                    try
                    {
                        // A fresh token per PLC, kept for the matching SharedDisconnect in the
                        // finally block.
                        objSharedPlc1 = new object();
                        onlineDevicePlc1.SharedConnect(objSharedPlc1);
                    }
                    catch (Exception ex)
                    {
                        isErrorPlc1 = true;
                        strErrorMessagePlc1 = ex.Message;
                    }
                    // Covers a SharedConnect that returns without throwing but leaves the device
                    // unconnected; the !isErrorPlc1 check keeps an exception message from being
                    // overwritten by the not-connected text.
                    if (!onlineDevicePlc1.IsConnected && !isErrorPlc1)
                    {
                        isErrorPlc1 = true;
                        strErrorMessagePlc1 = Properties.Resources.ErrorNotConnected;
                    }
                }
                else
                {
                    // A missing PLC1 device counts as an error, so no read is started for it and
                    // the generic PLC1 message is shown.
                    isErrorPlc1 = true;
                }

                // connect PLC2
                if (onlineDevicePlc2 != null)
                {
                    try
                    {
                        objSharedPlc2 = new object();
                        onlineDevicePlc2.SharedConnect(objSharedPlc2);
                    }
                    catch (Exception ex)
                    {
                        isErrorPlc2 = true;
                        strErrorMessagePlc2 = ex.Message;
                    }
                    if (!onlineDevicePlc2.IsConnected && !isErrorPlc2)
                    {
                        isErrorPlc2 = true;
                        strErrorMessagePlc2 = Properties.Resources.ErrorNotConnected;
                    }
                }
                else
                {
                    isErrorPlc2 = true;
                }

                // read settings from both PLCs
                RedundancyServiceHandler serviceHandlerPlc1 = null;
                IAsyncResult asyncResultPlc1 = null;
                RedundancyServiceHandler serviceHandlerPlc2 = null;
                IAsyncResult asyncResultPlc2 = null;
                // Set when a read was started but ending it or applying its result threw; these
                // flags are reported only when the connection itself succeeded.
                bool isErrorPlc1MacAddress = false;
                bool isErrorPlc2MacAddress = false;
                // Reading goes ahead when at least one PLC is connected; a PLC that failed to
                // connect is skipped inside.
                if ((isErrorPlc1 == false) || (isErrorPlc2 == false))
                {
                    try
                    {
                        progressCallback = APEnvironment.Engine.StartLengthyOperation();
                        progressCallback.Abortable = false;
                        // Each PLC phase below reports one TaskProgress step when it finishes,
                        // even when its PLC was skipped.
                        progressCallback.NextTask(Properties.Resources.StateReadSettingsText, 3, string.Empty);
                        if (isErrorPlc1 == false)
                        {
                            serviceHandlerPlc1 = new RedundancyServiceHandler(onlineDevicePlc1);
                            asyncResultPlc1 = serviceHandlerPlc1.BeginReadSettings(null, null);
                        }
                        // A null async result (PLC1 skipped) counts as completed, so the wait loop
                        // is bypassed.
                        bool completed = (asyncResultPlc1 == null) ? true : asyncResultPlc1.IsCompleted;
                        if (completed)
                        {
                            progressCallback.TaskProgress(string.Empty);
                        }
                        // Polls every 100 ms while pumping window messages so the UI stays
                        // responsive; a read taking about one second loops roughly ten times.
                        // There is no timeout: the loop ends only when the read completes.
                        while (!completed)
                        {
                            completed = (asyncResultPlc1 == null) ? true : asyncResultPlc1.IsCompleted;
                            if (completed)
                            {
                                progressCallback.TaskProgress(string.Empty);
                            }
                            Application.DoEvents();
                            Thread.Sleep(100);
                        }
                        if (serviceHandlerPlc1 != null)
                        {
                            try
                            {
                                IRedundancySettings readSettingsPlc1 = serviceHandlerPlc1.EndReadSettings(asyncResultPlc1);
                                // When both sides support version 3, TransmitSynchServices is
                                // copied from the project into the read settings, so the project's
                                // value survives the replacement below.
                                if (readSettingsPlc1 is IRedundancySettings3 && redundancyObject.Settings is IRedundancySettings3)
                                {
                                    // read TransmitSynchServices only
                                    ((IRedundancySettings3)readSettingsPlc1).TransmitSynchServices = ((IRedundancySettings3)redundancyObject.Settings).TransmitSynchServices;
                                }
                                // Only a difference triggers a write; equal settings leave the
                                // object read-only, and the finally block then saves nothing.
                                if (!readSettingsPlc1.IsEqual(redundancyObject.Settings))
                                {
                                    // The object is switched to a writable one at most once; the
                                    // PLC2 step uses the same check, so a change from either PLC
                                    // reuses it.
                                    if (metaObject == null || !metaObject.IsToModify)
                                    {
                                        if (page != null)
                                        {
                                            metaObject = page.GetMetaObject(true);
                                        }
                                        else
                                        {
                                            // redundancyObject is re-read from the writable meta
                                            // object because the finally block saves only when
                                            // IsToModify is set, so changes on the read-only
                                            // instance would not be stored.
                                            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(metaObject);
                                        }
                                        redundancyObject = metaObject.Object as IRedundancyObject;
                                    }
                                    // PLC1's settings replace the whole settings object, including
                                    // the PLC2 fields, which the PLC2 step below may then
                                    // overwrite.
                                    redundancyObject.Settings = readSettingsPlc1;
                                }
                            }
                            catch
                            {
                                // Any failure while ending the PLC1 read or applying it is only
                                // noted; PLC2 is still read.
                                isErrorPlc1MacAddress = true;
                            }
                        }
                        if (isErrorPlc2 == false)
                        {
                            serviceHandlerPlc2 = new RedundancyServiceHandler(onlineDevicePlc2);
                            asyncResultPlc2 = serviceHandlerPlc2.BeginReadSettings(null, null);
                        }
                        // Same completion shortcut and polling as for PLC1.
                        completed = (asyncResultPlc2 == null) ? true : asyncResultPlc2.IsCompleted;
                        if (completed)
                        {
                            progressCallback.TaskProgress(string.Empty);
                        }
                        while (!completed)
                        {
                            completed = (asyncResultPlc2 == null) ? true : asyncResultPlc2.IsCompleted;
                            if (completed)
                            {
                                progressCallback.TaskProgress(string.Empty);
                            }
                            Application.DoEvents();
                            Thread.Sleep(100);
                        }
                        if (serviceHandlerPlc2 != null)
                        {
                            // MAC address
                            try
                            {
                                // Only PLC2's own NIC setting and MAC address are taken: PLC2
                                // reports them in its Plc1 fields, and they go into the project's
                                // Plc2 fields. The comparison runs against the settings as they
                                // stand after the PLC1 step, which may have just replaced them.
                                IRedundancySettings readSettingsPlc2 = serviceHandlerPlc2.EndReadSettings(asyncResultPlc2);
                                // A failure in this comparison is reported as a PLC2 read error.
                                if ((readSettingsPlc2.EthercatNICSettingPlc1 != redundancyObject.Settings.EthercatNICSettingPlc2) ||
                                    ((readSettingsPlc2 is IRedundancySettings2) && (redundancyObject.Settings is IRedundancySettings2) &&
                                     (((IRedundancySettings2)readSettingsPlc2).MacAddressPlc1 != ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2)))
                                {
                                    if (metaObject == null || !metaObject.IsToModify)
                                    {
                                        if (page != null)
                                        {
                                            metaObject = page.GetMetaObject(true);
                                        }
                                        else
                                        {
                                            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(metaObject);
                                        }
                                        redundancyObject = metaObject.Object as IRedundancyObject;
                                    }
                                    // The MAC address is taken only when both settings are of
                                    // version 2.
                                    redundancyObject.Settings.EthercatNICSettingPlc2 = readSettingsPlc2.EthercatNICSettingPlc1;
                                    if ((readSettingsPlc2 is IRedundancySettings2) && (redundancyObject.Settings is IRedundancySettings2))
                                    {
                                        ((IRedundancySettings2)redundancyObject.Settings).MacAddressPlc2 = ((IRedundancySettings2)readSettingsPlc2).MacAddressPlc1;
                                    }
                                }
                            }
                            catch
                            {
                                // As for PLC1, this failure is shown only if PLC2 connected
                                // without error.
                                isErrorPlc2MacAddress = true;
                            }
                        }
                    }
                    finally
                    {
                        // save new settings
                        if (metaObject != null && metaObject.IsToModify)
                        {
                            // Runs even when a read threw, so a change already applied is kept: a
                            // page is reloaded, otherwise the object is stored through SetObject.
                            if (page != null)
                            {
                                page.Reload();
                            }
                            else
                            {
                                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                            }
                        }
                    }
                }

                // display error messages
                if (isErrorPlc1)
                {
                    // Connection errors take priority: an exception or not-connected text is
                    // appended to the PLC1 message, while a missing device or a failed read shows
                    // the bare message.
                    if (string.IsNullOrWhiteSpace(strErrorMessagePlc1))
                    {
                        APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc1, "ErrorReadSettingsPlc1");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(string.Format("{0} {1}", Properties.Resources.ErrorReadSettingsPlc1, strErrorMessagePlc1), "ErrorReadSettingsPlc1");
                    }
                }
                else if (isErrorPlc1MacAddress)
                {
                    APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc1, "ErrorReadSettingsPlc1");
                }
                // PLC2 errors are reported independently of PLC1, so both messages can appear.
                if (isErrorPlc2)
                {
                    if (string.IsNullOrWhiteSpace(strErrorMessagePlc2))
                    {
                        APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc2, "ErrorReadSettingsPlc2");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(string.Format("{0} {1}", Properties.Resources.ErrorReadSettingsPlc2, strErrorMessagePlc2), "ErrorReadSettingsPlc2");
                    }
                }
                else if (isErrorPlc2MacAddress)
                {
                    APEnvironment.MessageService.Error(Properties.Resources.ErrorReadSettingsPlc2, "ErrorReadSettingsPlc2");
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-PLC handling, such as in starting the progress
                // or in saving, and puts the exception message into the ErrorReadSettings format.
                APEnvironment.MessageService.Error(string.Format(Properties.Resources.ErrorReadSettings, ex.Message), "ErrorReadSettings");
            }
            finally
            {
                // Disconnects each device that reports being connected, using the token from its
                // SharedConnect; exceptions here are swallowed so the other device, the progress
                // and the cursor are still cleaned up.
                if (onlineDevicePlc1 != null && onlineDevicePlc1.IsConnected)
                {
                    try
                    {
                        onlineDevicePlc1.SharedDisconnect(objSharedPlc1);
                    }
                    catch { }
                }
                if (onlineDevicePlc2 != null && onlineDevicePlc2.IsConnected)
                {
                    try
                    {
                        onlineDevicePlc2.SharedDisconnect(objSharedPlc2);
                    }
                    catch { }
                }
                if (progressCallback != null)
                {
                    // Finish is called only when a lengthy operation was started, that is, when at
                    // least one PLC connected.
                    progressCallback.Finish();
                }
                // The wait cursor is reset on every path that entered the try.
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
