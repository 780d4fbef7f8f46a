/*
 * Automatically corrects the CAN bus timing errors found by a CheckCANbusSettings run, mostly by
 * rounding each faulty time to a multiple of the task cycle time. FixTimings groups the errors by
 * device object GUID and fixes every device inside one undo compound action. For each device it
 * prefers the object from an open device editor, otherwise checks the object out, applies the
 * fixes, and writes it back. Heartbeat, node guarding and TIME values are converted from ms to µs
 * before rounding, so lCycleTime is taken in µs. The SYNC cycle time is rounded without
 * conversion.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Errors;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public static class TimingCorrector
    {
        /// <summary>
        /// All corrections form one undo step, and EndCompoundAction runs in finally even if a fix
        /// throws; errors of one device are handled together so each device object is opened and
        /// saved once.
        /// </summary>
        public static void FixTimings(CheckCANbusSettings check, long lCycleTime)
        {
            // Only objects of the primary Project are relevant
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // Create a dictionary of timing error list for each device object
            Dictionary<Guid, List<TimingError>> dtErrors = new Dictionary<Guid, List<TimingError>>();
            foreach(TimingError error in check.liTimingErrors)
            {
                List<TimingError> liErrors;
                if (!dtErrors.TryGetValue(error.ObjectGuid, out liErrors))
                {
                    liErrors = new List<TimingError>();
                    dtErrors.Add(error.ObjectGuid, liErrors);
                }
                liErrors.Add(error);
            }
            IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(nHandle);
            try
            {
                undo.BeginCompoundAction(Strings.FixTimings);
                // Iterate the dictionary of device object to fix the timings for all errors belong to a device object
                foreach (KeyValuePair<Guid, List<TimingError>> kvp in dtErrors)
                {
                    FixTimings(kvp.Key, kvp.Value, check, lCycleTime);
                }
            }
            finally
            {
                undo.EndCompoundAction();
            }
        }

        /// <summary>
        /// Each error kind except SRDO and PDO event is fixed at most once per device, however many
        /// errors of that kind are listed; the flags below track this.
        /// </summary>
        static void FixTimings(Guid deviceguid, List<TimingError> lTimingErrors, CheckCANbusSettings check, long lCycleTime)
        {
            IMetaObject metaObject = null;
            bool isSaveCommand = true;
            bool isIECEditor = false;
            try
            {
                // Only objects of the primary Project are relevant
                int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IDeviceObject deviceToModify = null;
                IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(nHandle, deviceguid);
                if (editors != null)
                {
                    foreach (IEditor editor in editors)
                    {
                        IDeviceEditorFrame frame = editor as IDeviceEditorFrame;
                        if (frame != null)
                        {
                            deviceToModify = frame.GetDeviceObject(false);
                            // A device from an open editor that cannot be modified is dropped, so
                            // the object is checked out through the object manager instead.
                            if (deviceToModify.MetaObject.IsToModify == false)
                            {
                                deviceToModify = null;
                                break;
                            }
                            // The object then belongs to the editor, so the finally block does not
                            // write it back with SetObject.
                            isIECEditor = true;
                            break;
                        }
                    }
                }
                if (deviceToModify == null)
                {
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nHandle, deviceguid);
                    deviceToModify = DeviceObjectHelper.GetDeviceObject(metaObject);
                }
                // A device whose identification is not in the device repository is left unchanged,
                // and an object checked out for it is handed back with isSaveCommand false.
                if ((deviceToModify == null) || (APEnvironment.DeviceRepository.GetDevice(deviceToModify.DeviceIdentification) == null))
                {
                    isSaveCommand = false;
                }
                else
                {
                    bool fixHeartbeat = false;
                    bool fixTime = false;
                    bool fixNodeguarding = false;
                    bool fixHeartbeatConsuming = false;
                    bool fixSyncTime = false;
                    bool fixRedundancy = false;

                    IConnector safetyremotedeviceconnector = CANHelper.GetSafetyRemoteDeviceConnector(deviceToModify);

                    foreach (TimingError timingError in lTimingErrors)
                    {
                        switch(timingError.ErrorType)
                        {
                            // Heartbeat
                            case TimingError.TimingErrorType.Heartbeat:
                                if (!fixHeartbeat)
                                {
                                    AutoSetHeartbeatTime(deviceToModify, lCycleTime);
                                    fixHeartbeat = true;
                                }
                                break;
                            // HearbeatConsuming
                            case TimingError.TimingErrorType.HeartbeatConsuming:
                                if (!fixHeartbeatConsuming)
                                {
                                    AutoSetHeartbeatConsumingTime(deviceToModify, check.HeartbeatProducer);
                                    fixHeartbeatConsuming = true;
                                }
                                break;
                            // Nodeguarding
                            case TimingError.TimingErrorType.Nodeguarding:
                                if (!fixNodeguarding)
                                {
                                    AutoSetNodeguardingTime(deviceToModify, lCycleTime);
                                    fixNodeguarding = true;
                                }
                                break;
                            // TIME
                            case TimingError.TimingErrorType.Time:
                                if (!fixTime)
                                {
                                    AutoSetTIMECycleTime(deviceToModify, lCycleTime);
                                    fixTime = true;
                                }
                                break;
                            // SYNC
                            case TimingError.TimingErrorType.SyncTime:
                                if (!fixSyncTime)
                                {
                                    AutoSetSyncTime(deviceToModify, lCycleTime);
                                    fixSyncTime = true;
                                }
                                break;
                            // SRDO
                            case TimingError.TimingErrorType.Srdo:
                                // SRDO errors need the safety remote device connector; each such
                                // error is fixed on its own SRDO and saved into that connector's
                                // configuration.
                                SrdoTimingError srdoError = timingError as SrdoTimingError;
                                if (safetyremotedeviceconnector != null && srdoError != null && srdoError.SRDO != null)
                                {
                                    srdoError.SRDO.FixTimingErrors(lCycleTime);
                                    srdoError.SRDO.SaveCommSettingsToConfig(safetyremotedeviceconnector);
                                }
                                break;
                            //Redundancy
                            case TimingError.TimingErrorType.Redundancy:
                                if (!fixRedundancy)
                                {
                                    // Sets the heartbeat producer time from the cycle time instead
                                    // of rounding the current value.
                                    AutoSetRedundancyHeartbeatTime(deviceToModify, lCycleTime);
                                }
                                break;
                            // PDO Mapping
                            case TimingError.TimingErrorType.PdoEventTime:
                                // PDO event timing errors fix themselves; every one is applied,
                                // not just the first.
                                PdoEventTimingError timingEventError = timingError as PdoEventTimingError;
                                timingEventError.FixTimingError(deviceToModify, lCycleTime);
                                break;
                        }
                    }
                }
            }
            catch
            {
                // Any exception is swallowed so the remaining devices still get fixed, and the
                // checked-out object is handed back without saving.
                isSaveCommand = false;
            }
            finally
            {
                // Writes back only an object this method checked out that is still modifiable;
                // objects from an open editor are not set here.
                if ((metaObject != null) && (metaObject.IsToModify) && (!isIECEditor))
                    APEnvironment.ObjectMgr.SetObject(metaObject, isSaveCommand, null);
            }
        }

        /// <summary>
        /// Nothing is written when no SYNC parameters are read.
        /// </summary>
        static void AutoSetSyncTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager configManager = new CANConfigurationManager();
            SyncParameters sync;
            configManager.ReadSyncParameter(deviceToModify, out sync);
            if (sync != null)
            {
                sync.uiSyncCycleTime = (uint)GetMatchingTime(sync.uiSyncCycleTime, lCycleTime);
                configManager.SetSyncParameter(deviceToModify, sync);
            }
        }

        /// <summary>
        /// Example with a cycle of 10000 µs: 25 ms becomes 25000 µs, which lies midway between
        /// 20000 and 30000; a tie rounds up to 30000, giving 30 ms.
        /// </summary>
        static void AutoSetHeartbeatTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager configManager = new CANConfigurationManager();
            HeartbeatProducingParameter hbProd;
            configManager.ReadHeartbeatProducingParameter(deviceToModify, out hbProd);

            hbProd.uiProducerTime = hbProd.uiProducerTime * 1000; /* ms -> us */
            hbProd.uiProducerTime = (uint)GetMatchingTime(hbProd.uiProducerTime, lCycleTime);
            hbProd.uiProducerTime = hbProd.uiProducerTime / 1000; /* us -> ms */

            configManager.SetHeartbeatProducerTime(deviceToModify, hbProd.uiProducerTime);
        }

        /// <summary>
        /// The current producer time is ignored; the cycle time in µs is divided by 1000, so 4000
        /// µs gives 4 ms, and a cycle under 1000 µs gives 0 through integer division.
        /// </summary>
        static void AutoSetRedundancyHeartbeatTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager configManager = new CANConfigurationManager();
            HeartbeatProducingParameter hbProd;
            configManager.ReadHeartbeatProducingParameter(deviceToModify, out hbProd);
            hbProd.uiProducerTime = (uint)lCycleTime;
            configManager.SetHeartbeatProducerTime(deviceToModify, hbProd.uiProducerTime / 1000);
        }

        static void AutoSetNodeguardingTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager configManager = new CANConfigurationManager();
            NodeguardingParameter nodeGuarding;
            configManager.ReadNodeguardingParameter(deviceToModify, out nodeGuarding);
            // Example with a cycle of 4000 µs: a guard time of 15 ms becomes 15000 µs, which is
            // nearer 16000 than 12000, so 16 ms is stored.
            nodeGuarding.uiGuardTime = (uint)GetMatchingTime(nodeGuarding.uiGuardTime * 1000, lCycleTime) / 1000;
            configManager.SetNodeguardingParameter(deviceToModify, nodeGuarding);
        }

        static void AutoSetTIMECycleTime(IDeviceObject deviceToModify, long lCycleTime)
        {
            CANConfigurationManager configManager = new CANConfigurationManager();
            TimeParameters time;
            // The TIME producer is changed only when ReadTimeParameter reports that it found the
            // parameters.
            if (configManager.ReadTimeParameter(deviceToModify, out time))
            {
                time.ProducerTime = (uint)GetMatchingTime(time.ProducerTime * 1000, lCycleTime) / 1000;
                configManager.SetTimeParameter(deviceToModify, time);
            }
        }

        /// <summary>
        /// Rebuilds the consumer list: entries with node id 0 are dropped, and entries with no
        /// known producer are kept unchanged. A consumer time at or below its producer's time is
        /// raised to CAN_HEARTBEATRATIO_DEFAULT percent of the producer time, with no unit
        /// conversion between the two.
        /// </summary>
        static void AutoSetHeartbeatConsumingTime(IDeviceObject deviceToModify, Dictionary<uint, HeartbeatProducingParameter> dtHeartbeatProducer)
        {
            CANConfigurationManager configManager = new CANConfigurationManager();
            List<HeartbeatConsumingParameter> lHbConsuming;
            List<HeartbeatConsumingParameter> lHbConsumingNew = new List<HeartbeatConsumingParameter>();
            configManager.ReadHeartbeatConsumingParameter(deviceToModify, out lHbConsuming);
            foreach (HeartbeatConsumingParameter parameter in lHbConsuming)
            {
                HeartbeatProducingParameter producerNodeId;
                HeartbeatConsumingParameter consumerNodeId = parameter;
                if (parameter.uiNodeID != 0)
                {
                    // if a heartbeat producing parameter exist with the consumed node id: update the consumer setting
                    if (dtHeartbeatProducer.TryGetValue(parameter.uiNodeID, out producerNodeId))
                    {
                        if ((parameter.uiNodeID == producerNodeId.uiNodeID) && (parameter.uiConsumingTime <= producerNodeId.uiProducerTime))
                        {
                            consumerNodeId.uiConsumingTime = (CANConstants.CAN_HEARTBEATRATIO_DEFAULT * producerNodeId.uiProducerTime) / 100;
                        }
                    }
                    lHbConsumingNew.Add(consumerNodeId);
                }
            }
            configManager.SetHeartbeatConsumingParameter(deviceToModify, lHbConsumingNew);
        }

        /// <summary>
        /// corrects a given time value, so that it represents an integral multiplication of the current scan cycle time
        /// </summary>
        public static long GetMatchingTime(long lTime, long lCycleTime)
        {
            // long.MaxValue as the limit means the result is never capped.
            return GetMatchingTime(lTime, lCycleTime, long.MaxValue);
        }

        /// <summary>
        /// Rounds to the nearer multiple of lCycleTime, with ties going up, and a zero cycle
        /// returns lTime unchanged. When the lower multiple is 0, the result goes up to one cycle,
        /// so 7 or 0 with a cycle of 10 give 10. With lTime 24 and cycle 10, 4 is less than 6, so
        /// the result is 20. If the chosen multiple exceeds lMax, the other one is returned: 25
        /// with cycle 10 and lMax 28 ties to 30, which is over the limit, so 20 is returned.
        /// </summary>
        public static long GetMatchingTime(long lTime, long lCycleTime, long lMax)
        {
            if (lCycleTime != 0)
            {
                long lMutiple = lTime / lCycleTime;
                long lMutipleLessThan = lMutiple * lCycleTime;
                long lMutipleMoreThan = (lMutiple + 1) * lCycleTime;

                if (lMutipleLessThan == 0 || (lTime - lMutipleLessThan >= lMutipleMoreThan - lTime))
                {
                    if (lMutipleMoreThan > lMax)
                        return lMutipleLessThan;
                    else
                        return lMutipleMoreThan;
                }
                else
                {
                    if (lMutipleLessThan > lMax)
                        return lMutipleMoreThan;
                    else
                        return lMutipleLessThan;
                }
            }
            else
            {
                return lTime;
            }
        }
    }
}
