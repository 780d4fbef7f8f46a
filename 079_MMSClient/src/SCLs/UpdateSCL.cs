/*
 * Rewrites the client's SCD so it matches the configured IEDs. Execute runs only when NeedUpdate
 * is set or the caller forces it. It then builds an SCD file, loads it, and visits each IED in the
 * cached SCL: IEDs with no matching device are removed, and the others get their IP and MMS port P
 * elements updated where the values differ. Per-IED state lives in fields, so ProcessIed sets
 * iedName and iedStub before the helpers that read them run.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase.Extensions;
using CodeObject;
using MMS.Client.IEDs;
using MMS.Client.Serializers;
using NetExtensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace MMS.Client.SCLs
{
  [TypeGuid("{A320DC7F-1006-4C28-9F2E-9001C5EEC053}")]
  public class UpdateSCL : IUpdateSCL
  {
    private IMetaObjectStub iedStub;
    private IMetaObjectStub mmsClientStub;
    private string iedName;
    private string scdFilePath;
    private HashSet<ParameterUpdate> parameterUpdates;
    private ISCLDocument sclDocument;

    public bool NeedUpdate { get; set; }

    public void Execute(IMetaObjectStub mmsClientStub, bool ignoreNeedUpdate = false)
    {
      if (!ignoreNeedUpdate && !NeedUpdate)
      {
        return;
      }

      this.mmsClientStub = mmsClientStub;
      // A missing SCL cache, SCL node or IED list ends the run and leaves NeedUpdate as it was.
      var ieds = AP.Deps.SCLProvider.GetSclNodeCacheFrom(this.mmsClientStub)?.Scl?.IEDs;
      if (ieds == null)
      {
        return;
      }

      scdFilePath = AP.Deps.GetOrCreateSCDPath.Execute(mmsClientStub);
      AP.Deps.SCDFactory.Create(scdFilePath);
      sclDocument = AP.Deps.GetSCLDocument.Execute(scdFilePath);

      ieds.ToList().ForEach(ProcessIed);

      // The document is saved before UpdateConfiguration is given scdFilePath, and the file is
      // deleted last, after the old SCDs are removed and the SCL information is refreshed.
      sclDocument.SCLXdocument.Save(scdFilePath);
      AP.Deps.UpdateConfiguration.Execute(this.mmsClientStub, scdFilePath);
      AP.Deps.UpdateSCL.NeedUpdate = false;
      AP.Deps.SCDProvider.RemoveOldSCDs(mmsClientStub);
      AP.Deps.SCLProvider.UpdateSclInformationFrom(mmsClientStub);
      File.Delete(scdFilePath);
    }

    private void ProcessIed(IED ied)
    {
      iedName = ied.Name;
      iedStub = GetIedStubByName(iedName);
      if (iedStub == null)
      {
        UpdateScl(RemoveIEDInformation);
        return;
      }

      UpdateParameters();
    }

    private IMetaObjectStub GetIedStubByName(string iedName)
    {
      // Resolves each sub-object GUID in the primary project and returns the first one whose IED
      // name exactly equals the given name, or null.
      return mmsClientStub.SubObjectGuids
          .Select(guid => Stubber.ToStub(AP.Deps.Engine.Projects.PrimaryProject.Handle, guid))
          .FirstOrDefault(s => AP.Deps.IEDService.GetIedName(s) == iedName);
    }

    private void RemoveIEDInformation()
    {
      AP.Deps.SCLDocumentService.RemoveConnectedApByIedName(sclDocument, iedName);
      AP.Deps.SCLDocumentService.RemoveIED(sclDocument.SCLXdocument.Root, iedName);
    }

    private void UpdateParameters()
    {
      parameterUpdates = GetParameterUpdates();
      if (parameterUpdates.Any(p => p.NeedUpdate()))
      {
        // The SCL is changed only when at least one of the two values differs.
        UpdateScl(UpdateSCLParameters);
      }
    }

    private void UpdateScl(Action action)
    {
      // The document LoadSCD returns for scdFilePath is written back to that path before the
      // action edits the in-memory sclDocument.
      AP.Deps.LoadSCD.Execute(scdFilePath).Save(scdFilePath);
      action();
    }

    private void UpdateSCLParameters()
    {
      var connectedAPElement = AP.Deps.SCLDocumentService.GetConnectedApByIedName(sclDocument, iedName);
      foreach (var parameterUpdate in parameterUpdates)
      {
        if (parameterUpdate.NeedUpdate())
        {
          UpdateOrCreatePElement(connectedAPElement, parameterUpdate);
        }
      }
    }

    private HashSet<ParameterUpdate> GetParameterUpdates()
    {
      var connectorEthernet = iedStub.To<IDeviceObject>(false).Connectors.GetConnector(43512);

      return new HashSet<ParameterUpdate>
            {
                GetIpParameterUpdate(connectorEthernet),
                GetTcpPortParameterUpdate(connectorEthernet)
            };
    }

    private ParameterUpdate GetIpParameterUpdate(IConnector connector)
    {
      var ipParameterValue = AP.Deps.ParameterHelper.GetValue(connector, MmsConstants.IEDIpAddressParameterId, "0.0.0.0");
      var ipParameterStringValue = AP.Deps.GetIpAddress.GetFormattedIpAddress(ipParameterValue).ToString();
      var iedIpAddress = AP.Deps.GetIpAddress.GetIpByIEDName(iedStub, iedName);

      return new ParameterUpdate(MmsConstants.IEDIpAddressParameterId, "IP", ipParameterStringValue, iedIpAddress);
    }

    private ParameterUpdate GetTcpPortParameterUpdate(IConnector connector)
    {
      // Both ports are formatted with the same culture, so equal numbers give equal strings; a
      // missing port parameter falls back to MmsConstants.DefaultPort.
      var tcpPortParameterStringValue = AP.Deps.ParameterHelper.GetInt32Value(connector, MmsConstants.IEDTcpPortParameterId, MmsConstants.DefaultPort).ToString(CultureInfo.CurrentCulture);
      var tcpPort = AP.Deps.GetTcpPort.Execute(iedStub, iedName).ToString(CultureInfo.CurrentCulture);

      return new ParameterUpdate(MmsConstants.IEDTcpPortParameterId, "MMS-Port", tcpPortParameterStringValue, tcpPort);
    }

    private void UpdateOrCreatePElement(XElement connectedApElement, ParameterUpdate parameterUpdate)
    {
      // An IED with no ConnectedAP element in the SCD is left unchanged.
      if (connectedApElement == null)
      {
        return;
      }

      var addressElement = connectedApElement.XPathSelectElement("./scl:Address", sclDocument.NamespaceManager);
      var element = GetPElement(addressElement, parameterUpdate.SclType);

      // An existing P element of this type gets the new value; otherwise a new one is appended
      // under Address.
      if (element == null)
      {
        CreatePElement(addressElement, parameterUpdate.SclType, parameterUpdate.ParameterValue);
      }
      else
      {
        element.Value = parameterUpdate.ParameterValue;
      }
    }

    private XElement GetPElement(XElement parentElement, string attribute)
    {
      // Matches on the local name only, so the namespace does not matter; a P without a type
      // attribute casts to null and never matches.
      return parentElement.Elements()
          .FirstOrDefault(p => p.Name.LocalName == "P" && (string)p.Attribute("type") == attribute);
    }

    private void CreatePElement(XElement parentElement, string attributeType, string value)
    {
      // The new element takes the root's namespace, so it joins the SCL namespace instead of the
      // empty one.
      var pElement = new XElement(sclDocument.SCLXdocument.Root.Name.Namespace + "P", value);
      pElement.SetAttributeValue("type", attributeType);
      parentElement.Add(pElement);
    }
  }
}
