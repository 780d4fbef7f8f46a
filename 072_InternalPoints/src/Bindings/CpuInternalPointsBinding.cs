using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using InternalPoints.Bindings.Matches;
using InternalPoints.Bindings.Verifiers;

namespace InternalPoints.Bindings
{
  /// <summary>
  /// The list header and the PositionId group, two ids apart, tie the grid columns to this
  /// parameter list.
  /// </summary>
  [TypeGuid("{8270A222-7B0B-4861-9E80-648BDD5CBEF4}"),
  ParametersListHeader(2147485040L),
  DeviceMatch(typeof(CpuInternalPointsMatchProvider)),
  EverythingOrNothing]
  public sealed class CpuInternalPointsBinding : IDeviceBinding, IDeviceIndexed, IHasMappingVariable, IPropertyReload
  {

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="CpuInternalPointsBinding"/> class.
    /// </summary>
    public CpuInternalPointsBinding()
    {
      // Value mapping variable, editable in both directions.
      this.MappingVariable = AP.Deps.MappingVariableFactory.Create(
        false,
        false,
        false,
        false,
        false,
        false,
        false,
        false
        );
      // Same settings as the value variable except isReadOnlyIf is true, which is the only
      // difference between the two mappings.
      this.QualityMappingVariable = AP.Deps.MappingVariableFactory.Create(
        false,
        false,
        false,
        false,
        false,
        false,
        true,
        false
        );
    }
    #endregion


    /// <summary>
    /// Gets the meta object.
    /// </summary>
    /// <value>The meta object.</value>
    public IMetaObject MetaObject { get; private set; }

    #region IDeviceIndexed Members
    /// <summary>
    /// Gets or sets the index.
    /// </summary>
    /// <value>The index.</value>
    public int Index { get; set; }
    #endregion

    // ============================================================
    #region Variable
    /// <summary>
    /// Gets or sets the name of the mapping variable.
    /// </summary>
    /// <value>The name of the mapping variable.</value>
    [PropertyDescription(ParameterSubElementName = "VariableName"),
    PositionId(2147485042L, 0),
    MappingVariableNameVerifier("MappingVariable"),
    DataTypeVerifier,
    VisibleInGrid]
    public string VariableName
    {
      // All value properties delegate to MappingVariable, which is created in the constructor and
      // never null afterwards.
      get { return this.MappingVariable.VariableName; }
      set { this.MappingVariable.VariableName = value; }
    }

    /// <summary>
    /// BindAttribute and IMappingVariableReadOnly. Get the IMappingVariable instance.
    /// </summary>
    /// <value>The mapping variable.</value>
    [ParameterBind("VariableName"),
    MappingVariableAccessProvider]
    public IMappingVariable MappingVariable
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets or sets the name of the access.
    /// </summary>
    /// <value>The name of the access.</value>
    public string AccessName
    {
      // Read by VerifyOriginVariable; an empty value there means the slot is skipped.
      get { return this.MappingVariable.AccessName; }
      set { this.MappingVariable.AccessName = value; }
    }

    /// <summary>
    /// Gets the type of the variable.
    /// </summary>
    /// <value>The type of the variable.</value>
    public string VariableType
    {
      // Checked by DataTypeVerifier against its accepted list.
      get { return this.MappingVariable.VariableType; }
    }

    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <value>The size.</value>
    [PositionId(2147485042L, 1)]
    public int Size
    {
      // Position 1 sits between the variable name (0) and the quality (2) in the grid.
      get { return this.MappingVariable.Size; }
    }
    #endregion

    // ============================================================
    #region Quality
    /// <summary>
    /// Gets or sets the quality.
    /// </summary>
    /// <value>The quality.</value>
    [PropertyDescription(ParameterSubElementName = "QualityVariableName"),
    PositionId(2147485042L, 2),
    MappingVariableNameVerifier("QualityMappingVariable"),
    VisibleInGrid,
    QualityVerifier]
    public string Quality
    {
      // The quality name lives in a separate mapping variable so it can be verified and bound on
      // its own.
      get { return this.QualityMappingVariable.VariableName; }
      set { this.QualityMappingVariable.VariableName = value; }
    }

    /// <summary>
    /// BindAttribute and IMappingVariableReadOnly. get IMappingVariable instance.
    /// </summary>
    /// <value>The quality mapping variable.</value>
    [ParameterBind("QualityVariableName"),
    MappingVariableAccessProvider]
    public IMappingVariable QualityMappingVariable
    {
      get;
      private set;
    }

    /// <summary>
    /// Reported at position 2 by VerifyOriginVariable when not empty.
    /// </summary>
    public string QualityAccessName
    {
      get { return this.QualityMappingVariable.AccessName; }
      set { this.QualityMappingVariable.AccessName = value; }
    }
    #endregion

    #region IDeviceBinding
    /// <summary>
    /// Sets the device binding.
    /// </summary>
    /// <param name="metaObject">The meta object.</param>
    public void SetDeviceBinding(IMetaObject metaObject)
    {
      // Both mapping variables must receive the same meta object as the binding so their names
      // resolve in the same device context.
      this.MetaObject = metaObject;
      this.MappingVariable.SetMetaObject(metaObject);
      this.QualityMappingVariable.SetMetaObject(metaObject);
    }
    #endregion

    #region IPropertyReload
    /// <summary>
    /// Suspends the reload.
    /// </summary>
    public void SuspendReload()
    {
      // Suspend and resume are applied to both variables in the same order so neither reloads
      // while the other is paused.
      this.MappingVariable.SuspendPropertyReload();
      this.QualityMappingVariable.SuspendPropertyReload();
    }

    /// <summary>
    /// Resumes the reload.
    /// </summary>
    public void ResumeReload()
    {
      this.MappingVariable.ResumePropertyReload();
      this.QualityMappingVariable.ResumePropertyReload();
    }
    #endregion
  }


}
