/*
 * Checks the IEC 61850 configuration before compile and reports problems as errors through the
 * verifier it is given. VerifyBeforeCompile first stores that verifier in a field that every check
 * uses. It acts only when the project's PLC device matches the NextoHX target look, and then
 * checks each IEC 61850 device found under it. A device without a logical device is reported. A
 * device's logical nodes are checked for duplicate name and index pairs and for a zero index.
 * VerifyAfterCompile does nothing.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Extensions;
using CodeBus.BuildingBlocks;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using Evsatro.DiagramEditor.Verifications;
using Evsatro.Devices;
using static Hadron.AP;

namespace Hadron.Iec61850
{
    [TypeGuid("{68199214-b980-4466-a8b1-278912466666}")]
    public class Verifier : IProjectVerifier
    {
        /// <summary>
        /// Assigned at the start of VerifyBeforeCompile; the private checks read it, so they must
        /// only run after that assignment.
        /// </summary>
        private IVerifier verifier;
        public void VerifyBeforeCompile(IVerifier verifier)
        {
            this.verifier = verifier;

            var plcDeviceStub = verifier.Context.GetPlcDeviceStub();

            if (NextoHX.Looks.Target.IsDevice(plcDeviceStub) == false)
                return;

            Helper.GetIEC61850Devices(plcDeviceStub).ForEach(VerifyIec61850);
        }

        public void VerifyAfterCompile(IVerifier verifier)
        {
        }

        private void VerifyIec61850(IEC61850Device iec61850Device)
        {
            VerifyLogicalDevice(iec61850Device);
            VerifyLogicalNodes(iec61850Device);
        }

        private void VerifyLogicalNodes(IEC61850Device iec61850Device)
        {
            // A device whose logical device is null was already reported by VerifyLogicalDevice,
            // so the node checks are skipped.
            var logicalDevice = iec61850Device?.LogicalDevice;
            var logicalNodes = logicalDevice?.LogicalNodes;

            if (logicalDevice == null || logicalNodes == null)
            {
                return;
            }

            VerifyLogicalNodeIndexes(logicalNodes, iec61850Device.DeviceGuid);
        }

        private void VerifyLogicalNodeIndexZero(LogicalNode logicalNode, Guid iec61850DeviceGuid)
        {
            // A null or non-numeric index such as "a" fails to parse and is skipped; "0" and "00"
            // both parse to 0 and are reported.
            bool isIntIndex = int.TryParse(logicalNode.SLNIndex, out int index);

            if (isIntIndex == false)
                return;

            if (index == 0)
            {
                // Formats the node text, and 0 as the offending index, into the message.
                string message = String.Format(CultureInfo.InvariantCulture, Strings.MessageIndexZeroNotAllowed, logicalNode.NodeText, 0);
                verifier.NotifyError(iec61850DeviceGuid, message);
            }
        }

        private void VerifyLogicalNodeIndexes(IEnumerable<LogicalNode> logicalNodes, Guid iec61850DeviceGuid)
        {
            HashSet<string> logicalNodeIndexes = new HashSet<string>();
            foreach (var logicalNode in logicalNodes)
            {
                if (logicalNode.SLNIndex != null)
                {
                    string logicalNodeKey = CreateLogicalNodeKey(logicalNode);

                    // With name XCBR and index 1 appearing twice, the key XCBR_1 fails to add the
                    // second time and raises an error, and so does every further repeat. The same
                    // index under different names is allowed.
                    if (logicalNodeIndexes.Add(logicalNodeKey) == false)
                    {
                        string message = String.Format(CultureInfo.InvariantCulture, Strings.DuplicatedLogicalNodeIndex, logicalNode.SLNIndex, logicalNode.NodeName, logicalNode.NodeText);
                        verifier.NotifyError(iec61850DeviceGuid, message);
                    }

                    // Runs for duplicates too, so a repeated zero index is reported under both
                    // checks.
                    VerifyLogicalNodeIndexZero(logicalNode, iec61850DeviceGuid);
                }
            }
        }

        private string CreateLogicalNodeKey(LogicalNode logicalNode)
        {
            return logicalNode.NodeName + "_" + logicalNode.SLNIndex;
        }

        private void VerifyLogicalDevice(IEC61850Device iec61850Device)
        {
            // Also true when the custom items are missing, when the first item lacks the expected
            // element path, or when the connector is absent.
            if (iec61850Device.LogicalDevice == null)
            {
                string message = String.Format(CultureInfo.InvariantCulture, Strings.MissingLogicalDeviceMessage, iec61850Device.DeviceName);
                verifier.NotifyError(iec61850Device.DeviceGuid, message);
            }
        }
    }
}
