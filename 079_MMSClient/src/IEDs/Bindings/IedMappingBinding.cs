/*
 * Describes one row of an IED mapping: a data attribute entry, a main mapping variable and an
 * optional quality variable, shown in the grid at positions 0 to 2 under group 0x2712. Both
 * mapping variables are created in the constructor. The name and access-name properties only
 * forward to those variables and hold no data of their own. SetDeviceBinding and the
 * suspend/resume pair apply each step to both variables in turn, and GetMapRange turns the row's
 * Index into a one-wide range.
 */
using CodeBase.Mappings;
using CodeBase.Verifiers;
using CodeBaseUI.Controls;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using ImportExport.Attributes;
using MMS.Client.IEDs.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using System.Globalization;

/// <summary>
/// Namespace holding MMS IED mapping classes and data
/// </summary>
namespace MMS.Client.IEDs.Bindings
{
  /// <summary>
  /// Mapping data to IED Server variables
  /// </summary>
  [TypeGuid("{46976666-0C9C-4C39-91AD-892C03D19171}")]
  [DeviceBind(43512, "160E 1851", "")]
  [ConnectorBind(43512)]
  [ParametersListHeader(10000)]
  [DeviceExportable("IEDMapping")]
  public class IedMappingBinding : IDeviceBinding, IDeviceIndexed, IHasMappingVariable, IPropertyReload, IMapRangeable
  {
    private const string DataAttributeSubElement = "DA";
    public IedMappingBinding()
    {
      // All eight factory flags are false for the main variable, while the quality variable below
      // sets the seventh, matching the device binding's diagnostic variable.
      MappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, false, false);
      QualityMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
    }

    [CustomButton]
    [DataAttributeVerifier]
    [ParameterBind(DataAttributeSubElement)]
    [PositionId(0x2712, 0)]
    [VisibleInGrid]
    [Exportable]
    public string DA { get; set; }

    [IedMappingVariableVerifier]
    [PropertyDescription(ParameterSubElementName = "VariableName")]
    [MappingVariableNameVerifier("MappingVariable")]
    [PositionId(0x2712, 1)]
    [VisibleInGrid]
    [Exportable]
    public string VariableName
    {
      get { return MappingVariable.VariableName; }
      set { MappingVariable.VariableName = value; }
    }

    public string AccessName
    {
      get { return MappingVariable.AccessName; }
      set { MappingVariable.AccessName = value; }
    }

    [ParameterBind("VariableName")]
    [MappingVariableAccessProvider]
    public IMappingVariable MappingVariable { get; private set; }

    /// <summary>
    /// AcceptEmptyValue lets the quality variable be left blank, unlike the main variable, whose
    /// name verifier has no such setting.
    /// </summary>
    [PropertyDescription(ParameterSubElementName = "QualityVariableName")]
    [MappingVariableNameVerifier("QualityMappingVariable", AcceptEmptyValue = true)]
    [PositionId(0x2712, 2)]
    [QualityVerifier]
    [VisibleInGrid]
    [Exportable]
    public string QualityVariable
    {
      get { return QualityMappingVariable.VariableName; }
      set { QualityMappingVariable.VariableName = value; }
    }

    [ParameterBind("QualityVariableName")]
    [MappingVariableAccessProvider]
    public IMappingVariable QualityMappingVariable { get; private set; }

    public string QualityAccessName
    {
      get { return QualityMappingVariable.AccessName; }
      set { QualityMappingVariable.AccessName = value; }
    }

    public IMetaObject MetaObject { get; private set; }

    public int Index { get; set; }

    public void SetDeviceBinding(IMetaObject metaObject)
    {
      MetaObject = metaObject;
      MappingVariable.SetMetaObject(metaObject);
      QualityMappingVariable.SetMetaObject(metaObject);
    }

    public void SuspendReload()
    {
      // Both variables are suspended together, so neither reloads its properties until
      // ResumeReload is called; each call here should be paired with one there.
      MappingVariable.SuspendPropertyReload();
      QualityMappingVariable.SuspendPropertyReload();
    }

    public void ResumeReload()
    {
      MappingVariable.ResumePropertyReload();
      QualityMappingVariable.ResumePropertyReload();
    }

    public MapRange GetMapRange()
    {
      // For Index 7 the range is built from this binding, 0, 7, 1 and the label "7". Formatting
      // with InvariantCulture keeps that label the same under every thread culture.
      return new MapRange(this, 0, Index, 1, Index.ToString(CultureInfo.InvariantCulture));
    }
  }
}
