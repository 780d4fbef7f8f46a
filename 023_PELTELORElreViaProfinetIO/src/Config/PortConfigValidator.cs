/*
 * Reports an error when a device has ports but every one of them is disabled. A port counts as
 * active when it has no peer config or its peer config is not disabled, so a device without ports
 * produces no result.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    internal class PortConfigValidator : Validator<PNDevice>
    {
        internal override void Validate(PNDevice device, List<ValidationResult> validationResults)
        {
            PortData firstPortData = null;
            bool portIsActive = false;
            foreach (var pdevConfig in device.pdevs)
            {
                foreach (var portData in pdevConfig.ports)
                {
                    if (firstPortData == null)
                    {
                        // The first port in PDEV order is remembered only to attach the error to
                        // it.
                        firstPortData = portData;
                    }
                    PeerPortConfig peerPortConfig = portData.peerPort;
                    if (peerPortConfig != null)
                    {
                        if (!peerPortConfig.PortDisabled)
                        {
                            portIsActive = true;
                        }
                    }
                    else
                    {
                        portIsActive = true;
                    }
                }
            }
            // For example, two ports that both have PortDisabled set give one result on the first
            // port's submodule guid, or on the device guid when that port has no submodule.
            if (!portIsActive && firstPortData != null)
            {
                string message = "All ports are deactivated ! At least one port must remain active!";
                System.Guid subIdent = device.guid;
                if (firstPortData.portSubmodule != null)
                {
                    subIdent = firstPortData.portSubmodule.guid;
                }
                ValidationResult result = new ValidationResult(subIdent, message, firstPortData.portSubmoduleNr, ValidationPos.PeerStation);
                validationResults.Add(result);
            }
        }
    }
}
