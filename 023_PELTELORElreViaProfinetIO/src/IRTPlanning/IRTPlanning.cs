using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
    /// <summary>
    /// The outcome of planning the isochronous (IRT) communication of a master.
    /// </summary>
    internal enum IrtPlanningResult
    {
        Ok,
        PlanningNotAvailable
    }

    /// <summary>
    /// A message of the IRT planning.
    /// </summary>
    internal class IRTMessage
    {
        internal string Text;
        internal Severity Severity;
    }

    /// <summary>
    /// The planned data of one device: its send clock.
    /// </summary>
    internal class IRTOutputData
    {
        internal Guid deviceGuid;
        internal ushort sendClock;
    }

    /// <summary>
    /// Plans the isochronous communication of a master's devices. The planning algorithm (the
    /// phases and the bandwidth of each port) is in no part of the repository, so a master with
    /// IRT devices is answered that planning is not available.
    /// </summary>
    internal class IRTDataFactory
    {
        internal List<IRTOutputData> CreateIRTData(int projectHandle, PNIOConfig pnConfig, ConfigManager configManager, out IrtPlanningResult result, out List<IRTMessage> messages)
        {
            messages = new List<IRTMessage>();
            result = IrtPlanningResult.PlanningNotAvailable;
            return new List<IRTOutputData>();
        }
    }

    /// <summary>
    /// Turns the result of an IRT planning into a message.
    /// </summary>
    internal static class IRTErrorInterpreter
    {
        internal static IRTMessage CreateCommonError(IrtPlanningResult result)
        {
            IRTMessage message = new IRTMessage();
            message.Severity = result == IrtPlanningResult.Ok ? Severity.Information : Severity.Error;
            message.Text = result == IrtPlanningResult.Ok ? "Planning done" : "IRT planning is not available";
            return message;
        }
    }
}
