/*
 * Sets the shared UpdateSCL.NeedUpdate flag by comparing an IED's system IP address and TCP port
 * with the ones the SCD holds for the same IED name; a null stub leaves the flag unchanged.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace MMS.Client.SCLs
{
  [TypeGuid("{EFA21BA7-3FC5-4D46-B9E7-7C9A87658E14}")]
  public class RefreshSclUpdateStatus : IRefreshSclUpdateStatus
  {
    public void Execute(IMetaObjectStub iedStub)
    {
      if (iedStub == null)
      {
        return;
      }
      var iedName = AP.Deps.IEDService.GetIedName(iedStub);
      var sysIpAddress = AP.Deps.IEDService.GetIpAddress(iedStub);
      var scdIpAddress = AP.Deps.GetIpAddress.GetIpByIEDName(iedStub, iedName);
      // IP addresses are compared ignoring case, and a mismatch sets the flag without checking the
      // port.
      if (!string.Equals(sysIpAddress, scdIpAddress, System.StringComparison.OrdinalIgnoreCase))
      {
        AP.Deps.UpdateSCL.NeedUpdate = true;
        return;
      }

      var sysPort = AP.Deps.IEDService.GetTcpPort(iedStub);
      var scdPort = AP.Deps.GetTcpPort.Execute(iedStub, iedName);
      if (sysPort != scdPort)
      {
        AP.Deps.UpdateSCL.NeedUpdate = true;
        return;
      }

      AP.Deps.UpdateSCL.NeedUpdate = false;
    }
  }
}
