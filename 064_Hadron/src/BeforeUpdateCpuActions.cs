/*
 * Registers a project-update hook that rewrites three service enable parameters on a device's CPU
 * connector before that device is updated. The constructor defers registration until every system
 * instance exists. FixCpuParameters then opens a DeviceEditor, finds the connector, adjusts each
 * parameter through FixBoolParameter and saves once.
 */
using CodeBase;
using CodeBase.Extensions;
using PELTELOR.ElreVia.Core.Components;
using Evsatro.Devices.ProjectUpdate;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Objects;
using CodeObject.Online;
using System;
using CodeBase.Guids;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Hadron
{
  using ProjectUpdate = Evsatro.Devices.ProjectUpdate.ProjectUpdate;

  [TypeGuid("c9c14167-04f0-4fed-a235-be31973fdbe4")]
  [SystemInterface("Hadron.BeforeUpdateCpuActions")]
  public class BeforeUpdateCpuActions
  {
    public BeforeUpdateCpuActions()
    {
      // Registration waits for this event so ProjectUpdate is called only after all system
      // instances have been created.
      ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
    }

    private static void FixCpuParameters(int projectHandle, Guid objectGuid)
    {
      DeviceEditor deviceEditor = new DeviceEditor(projectHandle, objectGuid);
      // First throws InvalidOperationException when no connector passes SelectConnector, so a
      // device without that connector aborts the action before anything is written.
      int deviceId = deviceEditor.GetDeviceToRead()
                                 .Connectors
                                 .Cast<IConnector>()
                                 .First(SelectConnector)
                                 .ConnectorId;
      FixBoolParameter(deviceEditor, deviceId, CpuCommon.SntpParameterId, "SNTP_SERVICE_ENABLE_DISABLE");
      FixBoolParameter(deviceEditor, deviceId, CpuCommon.IrigBParameterId, "IRIGB_SERVICE_ENABLE_DISABLE");
      FixBoolParameter(deviceEditor, deviceId, CpuCommon.ControlCenterConfigurationParameterId, "SERVICE_ENABLE_DISABLE");
      // All three edits are committed by this single save.
      deviceEditor.Save(true);
    }

    [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
    private static void FixBoolParameter(DeviceEditor deviceEditor, int connectorId, long parameterId, string subElementName)
    {
      // The control-center parameter is set to TRUE whatever its current value. The other two
      // parameters only have their existing text upper-cased.
      if (parameterId.Equals(CpuCommon.ControlCenterConfigurationParameterId))
      {
        // bool.ToString gives "True", which is upper-cased here to "TRUE".
        string upper = true.ToString().ToUpperInvariant();
        deviceEditor[connectorId, parameterId, subElementName, true] = upper;
      }
      else
      {
        string val = deviceEditor[connectorId, parameterId, subElementName, false];
        string valUp = val.ToUpperInvariant();
        // Example: a stored "true" becomes "TRUE" and is written back. A value that is already
        // "TRUE" compares equal, so no write is made.
        if (!String.Equals(val, valUp, StringComparison.Ordinal))
          deviceEditor[connectorId, parameterId, subElementName, false] = valUp;
      }
    }

    private static bool SelectConnector(IConnector connector)
    {
      // Matches the connector interface name ignoring case.
      return connector.Interface.Equals("Nexto.HX3040", StringComparison.OrdinalIgnoreCase);
    }

    private void OnAllSystemInstancesCreated(object sender, EventArgs e)
    {
      // Ties FixCpuParameters to the device identified by these two values in the project-update
      // service.
      ProjectUpdate.AddBeforeUpdateDeviceAction(40065, "074B HX3040", FixCpuParameters);
    }
  }
}
