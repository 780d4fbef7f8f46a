/*
 * Holds the connection and identity settings of one IED device as properties, each tied to a
 * numbered parameter through ParameterBind, plus a diagnostic mapping variable. The constructor
 * creates that variable up front, so DiagnosticVariable can forward its name at any time.
 * SetDeviceBinding later hands the meta object to both this binding and the variable.
 */
using System;
using CodeBase.Verifiers;
using CodeBaseUI.Controls;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.AccessProviders;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using ImportExport.Attributes;
using MMS.Client.IEDs.Verifiers;
using Evsatro.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject.EventArgsClasses;
using PELTELOR.ElreVia.DeviceObject.Symbols;

namespace MMS.Client.IEDs.Bindings
{
  [TypeGuid("{7C92DFEC-7FE4-4E10-A85C-ECD975F881CB}")]
  [DeviceBind(43512, "160E 1851", "")]
  [ConnectorBind(43512)]
  [DeviceExportable("IEDDevice")]
  internal class IedDeviceBinding : IDeviceBinding, IDeviceDiagnostic
  {
    public IedDeviceBinding()
    {
      // Created here so DiagnosticVariable never reads through a null reference, as the private
      // setter is only used here. Only the seventh of the eight factory flags is set, the same
      // combination the mapping binding uses for its quality variable.
      DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
    }

    /// <summary>
    /// Has no storage of its own: reading or writing the name goes straight to the diagnostic
    /// mapping variable.
    /// </summary>
    public string DiagnosticVariable
    {
      get { return DiagnosticMappingVariable.VariableName; }
      set { DiagnosticMappingVariable.VariableName = value; }
    }

    [ParameterBind(0x1)]
    [Exportable]
    public string IEDName { get; set; }

    [ParameterBind(0x2)]
    [PositionId(0x2)]
    [IPAddressVerifier(0x2)]
    [IpAddressVerifier]
    [IPAddressAccessProvider]
    [Exportable]
    public string IpAddress { get; set; }

    [ParameterBind(0x3)]
    [PositionId(0x3)]
    [Exportable]
    public int TcpPort { get; set; }

    [ParameterBind(0x4)]
    [Exportable]
    public string Type { get; set; }

    [ParameterBind(0x5)]
    [Exportable]
    public string Manufacturer { get; set; }

    [ParameterBind(0x6)]
    [Exportable]
    public string Description { get; set; }

    [ParameterBind(0x7)]
    [Exportable]
    public string Version { get; set; }

    [ParameterBind(0x8)]
    [Exportable]
    public bool IsStatusCheckEnabled { get; set; }

    [ParameterBind(0x9)]
    [Exportable]
    public int StatusCheckTime { get; set; }

    [ParameterBind(0xB)]
    [Exportable]
    public int MessageTimeout { get; set; }

    [ParameterBind(0x80000016)]
    [MappingVariableAccessProvider]
    public IMappingVariable DiagnosticMappingVariable { get; private set; }

    public IMetaObject MetaObject { get; private set; }

    public void SetDeviceBinding(IMetaObject metaObject)
    {
      MetaObject = metaObject;
      // Passes the meta object on so the diagnostic variable is tied to the same object as this
      // binding.
      DiagnosticMappingVariable.SetMetaObject(metaObject);
    }
  }
}
