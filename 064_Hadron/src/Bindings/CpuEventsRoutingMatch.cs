namespace Hadron.Bindings
{
  using System;

  using PELTELOR.ElreVia.Core.Device;
  using PELTELOR.ElreVia.DeviceObject;

  using DeviceBinding;

  internal class CpuEventsRoutingMatch : IDeviceMatch
  {
    private static readonly Version MinimumVersion = new Version("1.0.0.165");

    private static readonly ConnectorBindAttribute ConnectorBind = new ConnectorBindAttribute("Nexto.HX3040");

    public bool IsMatch(IDeviceIdentification deviceIdentification)
    {
      if (!Hadron.AP.NextoHX.Looks.Cpu.IsDevice(deviceIdentification)) return false;

      Version version;
      if (!Version.TryParse(deviceIdentification.Version, out version)) return false;
      // A three-part version such as "1.0.0" has Revision -1, so it compares below the minimum and
      // is rejected.
      if (version < CpuEventsRoutingMatch.MinimumVersion) return false;

      return true;
    }

    public IConnector FindConnector(IConnectorCollection connectorCollection)
    {
      return CpuEventsRoutingMatch.ConnectorBind.FindConnector(connectorCollection);
    }
  }
}
