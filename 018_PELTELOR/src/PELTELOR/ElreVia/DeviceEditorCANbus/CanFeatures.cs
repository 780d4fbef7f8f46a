using System;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Holds supported CANopen features for a connector
    /// </summary>
    public struct CANFeatures
    {
        /// <summary>
        /// Conditional compile CANopen features possible
        /// </summary>
        public bool bConditionalCompile;

        /// <summary>
        /// Diagnostic strings item possible
        /// </summary>
        public bool bDiagStrings;

        /// <summary>
        /// Synchronous message producing possible
        /// </summary>
        public bool bSyncProducing;

        /// <summary>
        /// Synchronous PDOs max count possible
        /// </summary>
        public bool bSyncPDOs;

        /// <summary>
        /// Asynchron PDOs max count possible
        /// </summary>
        public bool bAsyncPDOs;

        /// <summary>
        /// Heartbeat producing possible
        /// </summary>
        public bool bHeartbeatProducing;

        /// <summary>
        /// Heartbeat window possible
        /// </summary>
        public bool bHeartbeat;

        /// <summary>
        /// Nodeguarding window possible
        /// </summary>
        public bool bNodeguarding;

        /// <summary>
        /// Modular devices possible
        /// </summary>
        public bool bModularDevices;

        /// <summary>
        /// Device scan possible
        /// </summary>
        public bool bDeviceScan;

        /// <summary>
        /// Time producing possible
        /// </summary>
        public bool bTimeProducing;

        public bool bRedundancy;

        /// <summary>
        /// Sets every feature except bConditionalCompile and bRedundancy, which keep their current
        /// values.
        /// </summary>
        public void EnableAllFeatures()
        {
            bDiagStrings = true;
            bSyncProducing = true;
            bSyncPDOs = true;
            bAsyncPDOs = true;
            bHeartbeatProducing = true;
            bHeartbeat = true;
            bNodeguarding = true;
            bModularDevices = true;
            bDeviceScan = true;
            bTimeProducing = true;
        }

        /// <summary>
        /// bConditionalCompile is not compared, so two values that differ only in that flag are
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is CANFeatures))
                return false;
            CANFeatures Compare = (CANFeatures)obj;
            if (Compare.bAsyncPDOs != this.bAsyncPDOs
                || Compare.bDeviceScan != this.bDeviceScan
                || Compare.bDiagStrings != this.bDiagStrings
                || Compare.bHeartbeat != this.bHeartbeat
                || Compare.bHeartbeatProducing != this.bHeartbeatProducing
                || Compare.bModularDevices != this.bModularDevices
                || Compare.bNodeguarding != this.bNodeguarding
                || Compare.bSyncPDOs != this.bSyncPDOs
                || Compare.bSyncProducing != this.bSyncProducing
                || Compare.bTimeProducing != this.bTimeProducing
                || Compare.bRedundancy != this.bRedundancy)
                return false;
            return true;
        }

        /// <summary>
        /// bConditionalCompile is combined with AND and every other flag with OR. For example,
        /// true/false merged with false/true gives bConditionalCompile false and the other flag
        /// true. Merging over several connectors therefore gives the flags that are
        /// compile-conditional on all of them and the features that any of them supports.
        /// </summary>
        public void Merge(CANFeatures features)
        {
            // This flag can only be cleared here, never set, so a true result needs true on every
            // merged value.
            if (!features.bConditionalCompile)
                this.bConditionalCompile = false;
            if (features.bDiagStrings)
                this.bDiagStrings = true;
            if (features.bSyncProducing)
                bSyncProducing = true;
            if (features.bSyncPDOs)
                bSyncPDOs = true;
            if (features.bAsyncPDOs)
                bAsyncPDOs = true;
            if (features.bHeartbeatProducing)
                bHeartbeatProducing = true;
            if (features.bHeartbeat)
                bHeartbeat = true;
            if (features.bNodeguarding)
                bNodeguarding = true;
            if (features.bModularDevices)
                bModularDevices = true;
            if (features.bDeviceScan)
                bDeviceScan = true;
            if (features.bTimeProducing)
                bTimeProducing = true;
            if (features.bRedundancy)
                bRedundancy = true;
        }

        /// <summary>
        /// Uses the default struct hash, not one built from the flags compared in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Contains the suggested CobId from a connector
    /// </summary>
    public class CobIdSuggestion
    {
        /// <summary>
        /// Contains the formula for a parameter which should be used to calculate the CobId
        /// </summary>
        public string Formula;

        /// <summary>
        /// The suggested CobId
        /// </summary>
        public UInt32 CobId;
    }
}
