/*
 * Binds a device parameter list to mapping variables. It holds a main variable, a quality
 * variable, a quality-grouping setting, a maximum delay and up to 32 input variable names, and
 * every name is a view over its own IMappingVariable. The inputs live in 32 fixed slots plus
 * InputCount: reading Inputs returns the first InputCount names, and writing it refills every slot
 * and resets the count. SetDeviceBinding and the two reload methods forward to all 34 mapping
 * variables. The constructor must run before any property is touched, because every accessor
 * dereferences its mapping variable without a null check.
 */
namespace Hadron.Bindings
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;

  using CodeBase.Verifiers;

  using CodeBaseUI.Grid;

  using DeviceBinding;
  using DeviceBinding.Mappings;
  using DeviceBinding.Mappings.Verifiers;

  using Hadron.Bindings.Verifiers;

  /// <summary>
  /// The binding stores no variable names of its own: each string property reads and writes the
  /// matching IMappingVariable, so the grid, the verifiers and the mapping variable always see the
  /// same value.
  /// </summary>
  [TypeGuid("{9011DDD7-69CF-4ED8-91C3-A158C1F23C81}")]
  [DeviceBind("074B HX3040")]
  [ConnectorBind("Nexto.HX3040")]

  [ParametersListHeader(2147575040L)]
  [Point(2147575042L, 1, 4)]
  [InputMultiVariableVerifier(2147575042L, 4)]
  public sealed class CpuEventsGroupingBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload, IHasMappingVariable
  {
    /// <summary>
    /// SetInputs reads slots 0 to 31 by hand from an array of this length, so the value must stay
    /// 32 to match the Input00 to Input31 properties. A smaller value would make those slot reads
    /// throw IndexOutOfRangeException. A larger one would let extra names be copied but never
    /// stored. The MaximumElements attribute on Inputs uses the same limit.
    /// </summary>
    private const int MaxElements = 32;

    /// <summary>
    /// Constructor.
    /// </summary>
    public CpuEventsGroupingBinding()
    {
      // Each property gets a separate instance from the factory. These assignments must come
      // before any other use of the object, since every getter and setter goes straight to the
      // mapping variable.
      MappingVariable = AP.Deps.MappingVariableFactory.Create();
      QualityMappingVariable = AP.Deps.MappingVariableFactory.Create();
      // All 32 input variables are created up front, whatever InputCount later becomes. Slots
      // beyond the count still exist, and SetDeviceBinding and the reload methods still reach
      // them.
      Input00MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input01MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input02MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input03MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input04MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input05MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input06MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input07MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input08MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input09MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input10MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input11MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input12MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input13MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input14MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input15MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input16MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input17MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input18MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input19MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input20MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input21MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input22MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input23MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input24MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input25MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input26MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input27MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input28MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input29MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input30MappingVariable = AP.Deps.MappingVariableFactory.Create();
      Input31MappingVariable = AP.Deps.MappingVariableFactory.Create();
    }

    /// <summary>
    /// IMetaObject.
    /// </summary>
    public IMetaObject MetaObject { get; private set; }

    /// <summary>
    /// IDeviceIndexed.
    /// </summary>
    public int Index { get; set; }

    #region Main Variable
    /// <summary>
    /// Main MPC variable name parameter.
    /// </summary>
    [PositionId(2147575042L, (short) 1)]
    [PropertyDescription(ParameterSubElementName = "VariableName")]
    [MappingVariableNameVerifier(mappingVariablePropertyName: nameof(MappingVariable))]
    [VariableNameDataTypeVerifier]
    [VisibleInGrid]
    public string VariableName
    {
      // Pass-through to the main mapping variable: the getter returns its current VariableName,
      // and the setter writes it with no local copy or validation here.
      get { return MappingVariable.VariableName; }
      set { MappingVariable.VariableName = value; }
    }

    /// <summary>
    /// Logic to handle Main MPC variable and the DeviceObject propety sync and validation.
    /// </summary>
    [ParameterBind(nameof(VariableName))]
    [MappingVariableAccessProvider]
    public IMappingVariable MappingVariable { get; private set; }

    /// <summary>
    /// For interal use only.
    /// </summary>
    public string AccessName
    {
      // Same pass-through for the access name of the main mapping variable. It carries no
      // PositionId or ParameterBind attribute of its own.
      get { return MappingVariable.AccessName; }
      set { MappingVariable.AccessName = value; }
    }

    /// <summary>
    /// For interal use only.
    /// </summary>
    [PositionId(2147575042L, (short) 4)]
    public int Size
    {
      // Read-only and taken from the main mapping variable. It carries the same PositionId
      // (sub-element 4) as Inputs.
      get { return MappingVariable.Size; }
    }
    #endregion

    #region Quality Variable
    /// <summary>
    /// Quality MPC variable name parameter.
    /// </summary>
    [PositionId(2147575042L, (short) 2)]
    [PropertyDescription(ParameterSubElementName = "Quality")]
    [MappingVariableNameVerifier(mappingVariablePropertyName: nameof(QualityMappingVariable))]
    [QualityVerifier]
    [VisibleInGrid]
    public string Quality
    {
      // Pass-through to the quality mapping variable, kept separate from the main variable so each
      // is verified against its own mapping variable.
      get { return QualityMappingVariable.VariableName; }
      set { QualityMappingVariable.VariableName = value; }
    }

    /// <summary>
    /// Logic to handle Quality MPC variable and the DeviceObject propety sync and validation.
    /// </summary>
    [ParameterBind(nameof(Quality))]
    [MappingVariableAccessProvider]
    public IMappingVariable QualityMappingVariable { get; private set; }

    /// <summary>
    /// For interal use only.
    /// </summary>
    public string QualityAccessName
    {
      // Access name of the quality mapping variable, handled the same way as AccessName for the
      // main variable.
      get { return QualityMappingVariable.AccessName; }
      set { QualityMappingVariable.AccessName = value; }
    }

    /// <summary>
    /// Quality Group calculation.
    /// </summary>
    [ParameterBind(nameof(QualityGroupingLogic), IgnoreWhenNonExistent = true)]
    [PositionId(2147575042L, (short)37)]
    [VisibleInGrid]
    public QualityGroupingLogic QualityGroupingLogic { get; set; }
    #endregion

    /// <summary>
    /// Maximum Delay parameter.
    /// </summary>
    [ParameterBind(nameof(MaximumDelay))]
    [PositionId(2147575042L, (short) 3)]
    [VisibleInGrid]
    public int MaximumDelay { get; set; }

    #region Inputs Variables
    /// <summary>
    /// MPC variables mapping inputs parameter.
    /// </summary>
    [PositionId(2147575042L, (short) 4)]
    [DisplayNameLocalized(typeof(Strings), "CpuEventsGroupingBinding_Inputs")]
    [VisibleInGrid]
    [InputVariableVerifier]
    [MaximumElements(CpuEventsGroupingBinding.MaxElements)]
    public IEnumerable<string> Inputs
    {
      // The getter is lazy: each enumeration re-reads the slot names and the current InputCount.
      // For example, with InputCount 3 it yields the names in Input00, Input01 and Input02, even
      // if later slots still hold text.
      get { return InputsMappingVariables.Select(m => m.VariableName); }
      // Every write goes through SetInputs, which replaces all 32 slots and InputCount together
      // rather than merging with the old list.
      set { SetInputs(value); }
    }

    /// <summary>
    /// Logic to handle MPC variables mapping inputs and the DeviceObject propety sync and validation.
    /// </summary>
    public IEnumerable<IMappingVariable> InputsMappingVariables
    {
      // Take clamps the count. An InputCount of 0 or below yields nothing, and a value above 32
      // yields all 32 variables. The order comes from GetInputsMappingVariables, so position k is
      // always InputKKMappingVariable.
      get { return GetInputsMappingVariables().Take(InputCount); }
    }

    /// <summary>
    /// The count of <see cref="Inputs"/> and <see cref="InputsMappingVariables"/>.
    /// </summary>
    [ParameterBind(nameof(InputCount))]
    public int InputCount { get; set; }

    /// <summary>
    /// One flat string property per slot lets each slot be bound by name through the ParameterBind
    /// on its mapping variable. Each property only reads or writes that variable's VariableName.
    /// </summary>
    public string Input00 { get { return Input00MappingVariable.VariableName; } set { Input00MappingVariable.VariableName = value; } }
    public string Input01 { get { return Input01MappingVariable.VariableName; } set { Input01MappingVariable.VariableName = value; } }
    public string Input02 { get { return Input02MappingVariable.VariableName; } set { Input02MappingVariable.VariableName = value; } }
    public string Input03 { get { return Input03MappingVariable.VariableName; } set { Input03MappingVariable.VariableName = value; } }
    public string Input04 { get { return Input04MappingVariable.VariableName; } set { Input04MappingVariable.VariableName = value; } }
    public string Input05 { get { return Input05MappingVariable.VariableName; } set { Input05MappingVariable.VariableName = value; } }
    public string Input06 { get { return Input06MappingVariable.VariableName; } set { Input06MappingVariable.VariableName = value; } }
    public string Input07 { get { return Input07MappingVariable.VariableName; } set { Input07MappingVariable.VariableName = value; } }
    public string Input08 { get { return Input08MappingVariable.VariableName; } set { Input08MappingVariable.VariableName = value; } }
    public string Input09 { get { return Input09MappingVariable.VariableName; } set { Input09MappingVariable.VariableName = value; } }
    public string Input10 { get { return Input10MappingVariable.VariableName; } set { Input10MappingVariable.VariableName = value; } }
    public string Input11 { get { return Input11MappingVariable.VariableName; } set { Input11MappingVariable.VariableName = value; } }
    public string Input12 { get { return Input12MappingVariable.VariableName; } set { Input12MappingVariable.VariableName = value; } }
    public string Input13 { get { return Input13MappingVariable.VariableName; } set { Input13MappingVariable.VariableName = value; } }
    public string Input14 { get { return Input14MappingVariable.VariableName; } set { Input14MappingVariable.VariableName = value; } }
    public string Input15 { get { return Input15MappingVariable.VariableName; } set { Input15MappingVariable.VariableName = value; } }
    public string Input16 { get { return Input16MappingVariable.VariableName; } set { Input16MappingVariable.VariableName = value; } }
    public string Input17 { get { return Input17MappingVariable.VariableName; } set { Input17MappingVariable.VariableName = value; } }
    public string Input18 { get { return Input18MappingVariable.VariableName; } set { Input18MappingVariable.VariableName = value; } }
    public string Input19 { get { return Input19MappingVariable.VariableName; } set { Input19MappingVariable.VariableName = value; } }
    public string Input20 { get { return Input20MappingVariable.VariableName; } set { Input20MappingVariable.VariableName = value; } }
    public string Input21 { get { return Input21MappingVariable.VariableName; } set { Input21MappingVariable.VariableName = value; } }
    public string Input22 { get { return Input22MappingVariable.VariableName; } set { Input22MappingVariable.VariableName = value; } }
    public string Input23 { get { return Input23MappingVariable.VariableName; } set { Input23MappingVariable.VariableName = value; } }
    public string Input24 { get { return Input24MappingVariable.VariableName; } set { Input24MappingVariable.VariableName = value; } }
    public string Input25 { get { return Input25MappingVariable.VariableName; } set { Input25MappingVariable.VariableName = value; } }
    public string Input26 { get { return Input26MappingVariable.VariableName; } set { Input26MappingVariable.VariableName = value; } }
    public string Input27 { get { return Input27MappingVariable.VariableName; } set { Input27MappingVariable.VariableName = value; } }
    public string Input28 { get { return Input28MappingVariable.VariableName; } set { Input28MappingVariable.VariableName = value; } }
    public string Input29 { get { return Input29MappingVariable.VariableName; } set { Input29MappingVariable.VariableName = value; } }
    public string Input30 { get { return Input30MappingVariable.VariableName; } set { Input30MappingVariable.VariableName = value; } }
    public string Input31 { get { return Input31MappingVariable.VariableName; } set { Input31MappingVariable.VariableName = value; } }

    /// <summary>
    /// Each slot's mapping variable is tied by name to its InputNN string property. Renaming an
    /// InputNN property without updating the nameof here would break that pairing.
    /// </summary>
    [ParameterBind(nameof(Input00))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input00MappingVariable { get; private set; }

    [ParameterBind(nameof(Input01))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input01MappingVariable { get; private set; }

    [ParameterBind(nameof(Input02))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input02MappingVariable { get; private set; }

    [ParameterBind(nameof(Input03))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input03MappingVariable { get; private set; }

    [ParameterBind(nameof(Input04))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input04MappingVariable { get; private set; }

    [ParameterBind(nameof(Input05))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input05MappingVariable { get; private set; }

    [ParameterBind(nameof(Input06))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input06MappingVariable { get; private set; }

    [ParameterBind(nameof(Input07))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input07MappingVariable { get; private set; }

    [ParameterBind(nameof(Input08))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input08MappingVariable { get; private set; }

    [ParameterBind(nameof(Input09))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input09MappingVariable { get; private set; }

    [ParameterBind(nameof(Input10))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input10MappingVariable { get; private set; }

    [ParameterBind(nameof(Input11))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input11MappingVariable { get; private set; }

    [ParameterBind(nameof(Input12))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input12MappingVariable { get; private set; }

    [ParameterBind(nameof(Input13))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input13MappingVariable { get; private set; }

    [ParameterBind(nameof(Input14))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input14MappingVariable { get; private set; }

    [ParameterBind(nameof(Input15))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input15MappingVariable { get; private set; }

    [ParameterBind(nameof(Input16))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input16MappingVariable { get; private set; }

    [ParameterBind(nameof(Input17))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input17MappingVariable { get; private set; }

    [ParameterBind(nameof(Input18))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input18MappingVariable { get; private set; }

    [ParameterBind(nameof(Input19))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input19MappingVariable { get; private set; }

    [ParameterBind(nameof(Input20))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input20MappingVariable { get; private set; }

    [ParameterBind(nameof(Input21))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input21MappingVariable { get; private set; }

    [ParameterBind(nameof(Input22))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input22MappingVariable { get; private set; }

    [ParameterBind(nameof(Input23))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input23MappingVariable { get; private set; }

    [ParameterBind(nameof(Input24))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input24MappingVariable { get; private set; }

    [ParameterBind(nameof(Input25))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input25MappingVariable { get; private set; }

    [ParameterBind(nameof(Input26))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input26MappingVariable { get; private set; }

    [ParameterBind(nameof(Input27))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input27MappingVariable { get; private set; }

    [ParameterBind(nameof(Input28))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input28MappingVariable { get; private set; }

    [ParameterBind(nameof(Input29))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input29MappingVariable { get; private set; }

    [ParameterBind(nameof(Input30))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input30MappingVariable { get; private set; }

    [ParameterBind(nameof(Input31))]
    [MappingVariableAccessProvider]
    public IMappingVariable Input31MappingVariable { get; private set; }
    #endregion

    /// <summary>
    /// IDeviceBinding.
    /// </summary>
    public void SetDeviceBinding(IMetaObject metaObject)
    {
      // MetaObject is stored first, then handed to every mapping variable, including input slots
      // beyond InputCount, so later validation and sync can work on any slot.
      MetaObject = metaObject;
      MappingVariable.SetMetaObject(metaObject);
      QualityMappingVariable.SetMetaObject(metaObject);
      Input00MappingVariable.SetMetaObject(metaObject);
      Input01MappingVariable.SetMetaObject(metaObject);
      Input02MappingVariable.SetMetaObject(metaObject);
      Input03MappingVariable.SetMetaObject(metaObject);
      Input04MappingVariable.SetMetaObject(metaObject);
      Input05MappingVariable.SetMetaObject(metaObject);
      Input06MappingVariable.SetMetaObject(metaObject);
      Input07MappingVariable.SetMetaObject(metaObject);
      Input08MappingVariable.SetMetaObject(metaObject);
      Input09MappingVariable.SetMetaObject(metaObject);
      Input10MappingVariable.SetMetaObject(metaObject);
      Input11MappingVariable.SetMetaObject(metaObject);
      Input12MappingVariable.SetMetaObject(metaObject);
      Input13MappingVariable.SetMetaObject(metaObject);
      Input14MappingVariable.SetMetaObject(metaObject);
      Input15MappingVariable.SetMetaObject(metaObject);
      Input16MappingVariable.SetMetaObject(metaObject);
      Input17MappingVariable.SetMetaObject(metaObject);
      Input18MappingVariable.SetMetaObject(metaObject);
      Input19MappingVariable.SetMetaObject(metaObject);
      Input20MappingVariable.SetMetaObject(metaObject);
      Input21MappingVariable.SetMetaObject(metaObject);
      Input22MappingVariable.SetMetaObject(metaObject);
      Input23MappingVariable.SetMetaObject(metaObject);
      Input24MappingVariable.SetMetaObject(metaObject);
      Input25MappingVariable.SetMetaObject(metaObject);
      Input26MappingVariable.SetMetaObject(metaObject);
      Input27MappingVariable.SetMetaObject(metaObject);
      Input28MappingVariable.SetMetaObject(metaObject);
      Input29MappingVariable.SetMetaObject(metaObject);
      Input30MappingVariable.SetMetaObject(metaObject);
      Input31MappingVariable.SetMetaObject(metaObject);
    }

    /// <summary>
    /// IPropertyReload.
    /// </summary>
    public void SuspendReload()
    {
      // Suspends reload on all 34 variables, active or not. This is meant to be paired with
      // ResumeReload so that a batch of property changes, such as a full SetInputs, is not
      // reloaded one slot at a time.
      MappingVariable.SuspendPropertyReload();
      QualityMappingVariable.SuspendPropertyReload();
      Input00MappingVariable.SuspendPropertyReload();
      Input01MappingVariable.SuspendPropertyReload();
      Input02MappingVariable.SuspendPropertyReload();
      Input03MappingVariable.SuspendPropertyReload();
      Input04MappingVariable.SuspendPropertyReload();
      Input05MappingVariable.SuspendPropertyReload();
      Input06MappingVariable.SuspendPropertyReload();
      Input07MappingVariable.SuspendPropertyReload();
      Input08MappingVariable.SuspendPropertyReload();
      Input09MappingVariable.SuspendPropertyReload();
      Input10MappingVariable.SuspendPropertyReload();
      Input11MappingVariable.SuspendPropertyReload();
      Input12MappingVariable.SuspendPropertyReload();
      Input13MappingVariable.SuspendPropertyReload();
      Input14MappingVariable.SuspendPropertyReload();
      Input15MappingVariable.SuspendPropertyReload();
      Input16MappingVariable.SuspendPropertyReload();
      Input17MappingVariable.SuspendPropertyReload();
      Input18MappingVariable.SuspendPropertyReload();
      Input19MappingVariable.SuspendPropertyReload();
      Input20MappingVariable.SuspendPropertyReload();
      Input21MappingVariable.SuspendPropertyReload();
      Input22MappingVariable.SuspendPropertyReload();
      Input23MappingVariable.SuspendPropertyReload();
      Input24MappingVariable.SuspendPropertyReload();
      Input25MappingVariable.SuspendPropertyReload();
      Input26MappingVariable.SuspendPropertyReload();
      Input27MappingVariable.SuspendPropertyReload();
      Input28MappingVariable.SuspendPropertyReload();
      Input29MappingVariable.SuspendPropertyReload();
      Input30MappingVariable.SuspendPropertyReload();
      Input31MappingVariable.SuspendPropertyReload();
    }

    /// <summary>
    /// IPropertyReload.
    /// </summary>
    public void ResumeReload()
    {
      // Resumes in the same order as SuspendReload and over the same set of variables, so every
      // suspended variable is resumed once.
      MappingVariable.ResumePropertyReload();
      QualityMappingVariable.ResumePropertyReload();
      Input00MappingVariable.ResumePropertyReload();
      Input01MappingVariable.ResumePropertyReload();
      Input02MappingVariable.ResumePropertyReload();
      Input03MappingVariable.ResumePropertyReload();
      Input04MappingVariable.ResumePropertyReload();
      Input05MappingVariable.ResumePropertyReload();
      Input06MappingVariable.ResumePropertyReload();
      Input07MappingVariable.ResumePropertyReload();
      Input08MappingVariable.ResumePropertyReload();
      Input09MappingVariable.ResumePropertyReload();
      Input10MappingVariable.ResumePropertyReload();
      Input11MappingVariable.ResumePropertyReload();
      Input12MappingVariable.ResumePropertyReload();
      Input13MappingVariable.ResumePropertyReload();
      Input14MappingVariable.ResumePropertyReload();
      Input15MappingVariable.ResumePropertyReload();
      Input16MappingVariable.ResumePropertyReload();
      Input17MappingVariable.ResumePropertyReload();
      Input18MappingVariable.ResumePropertyReload();
      Input19MappingVariable.ResumePropertyReload();
      Input20MappingVariable.ResumePropertyReload();
      Input21MappingVariable.ResumePropertyReload();
      Input22MappingVariable.ResumePropertyReload();
      Input23MappingVariable.ResumePropertyReload();
      Input24MappingVariable.ResumePropertyReload();
      Input25MappingVariable.ResumePropertyReload();
      Input26MappingVariable.ResumePropertyReload();
      Input27MappingVariable.ResumePropertyReload();
      Input28MappingVariable.ResumePropertyReload();
      Input29MappingVariable.ResumePropertyReload();
      Input30MappingVariable.ResumePropertyReload();
      Input31MappingVariable.ResumePropertyReload();
    }

    #region Private IEnumerable Implementations.
    /// <summary>
    /// The yield order fixes what slot index means. InputsMappingVariables takes a prefix of this
    /// sequence and SetInputs assigns in the same order, so reordering these lines would shift
    /// which names Inputs reports.
    /// </summary>
    private IEnumerable<IMappingVariable> GetInputsMappingVariables()
    {
      yield return Input00MappingVariable;
      yield return Input01MappingVariable;
      yield return Input02MappingVariable;
      yield return Input03MappingVariable;
      yield return Input04MappingVariable;
      yield return Input05MappingVariable;
      yield return Input06MappingVariable;
      yield return Input07MappingVariable;
      yield return Input08MappingVariable;
      yield return Input09MappingVariable;
      yield return Input10MappingVariable;
      yield return Input11MappingVariable;
      yield return Input12MappingVariable;
      yield return Input13MappingVariable;
      yield return Input14MappingVariable;
      yield return Input15MappingVariable;
      yield return Input16MappingVariable;
      yield return Input17MappingVariable;
      yield return Input18MappingVariable;
      yield return Input19MappingVariable;
      yield return Input20MappingVariable;
      yield return Input21MappingVariable;
      yield return Input22MappingVariable;
      yield return Input23MappingVariable;
      yield return Input24MappingVariable;
      yield return Input25MappingVariable;
      yield return Input26MappingVariable;
      yield return Input27MappingVariable;
      yield return Input28MappingVariable;
      yield return Input29MappingVariable;
      yield return Input30MappingVariable;
      yield return Input31MappingVariable;
    }

    /// <summary>
    /// Replaces the whole input list in one step: names are placed from slot 0 onward, every
    /// remaining slot is cleared, and InputCount is set to the number of names given.
    /// </summary>
    private void SetInputs(IEnumerable<string> inputs)
    {
      // The input is enumerated once. A null argument makes ToArray throw ArgumentNullException
      // before any slot or InputCount changes.
      var array = inputs.ToArray();
      // Pre-filling with empty strings is what clears stale entries. Setting two names after five
      // leaves Input02 to Input04 as empty strings, not as the old names.
      var slots = Enumerable.Repeat(string.Empty, CpuEventsGroupingBinding.MaxElements).ToArray();

      const int InputMappingVariableIndex = 0;
      // The copy always starts at index 0 of both arrays. With more than 32 names, Array.Copy
      // throws ArgumentException because the destination is too short, and this happens before any
      // InputNN is assigned, so the previous state stays intact.
      Array.Copy(array, sourceIndex: InputMappingVariableIndex, slots, destinationIndex: InputMappingVariableIndex, length: array.Length);

      // The assignments go strictly in slot order, matching GetInputsMappingVariables, so slots[k]
      // always lands in InputKK.
      int i = 0;
      // Each InputNN setter writes straight into its mapping variable, so the slot names change
      // one by one here and not atomically.
      Input00 = slots[i++];
      Input01 = slots[i++];
      Input02 = slots[i++];
      Input03 = slots[i++];
      Input04 = slots[i++];
      Input05 = slots[i++];
      Input06 = slots[i++];
      Input07 = slots[i++];
      Input08 = slots[i++];
      Input09 = slots[i++];
      Input10 = slots[i++];
      Input11 = slots[i++];
      Input12 = slots[i++];
      Input13 = slots[i++];
      Input14 = slots[i++];
      Input15 = slots[i++];
      Input16 = slots[i++];
      Input17 = slots[i++];
      Input18 = slots[i++];
      Input19 = slots[i++];
      Input20 = slots[i++];
      Input21 = slots[i++];
      Input22 = slots[i++];
      Input23 = slots[i++];
      Input24 = slots[i++];
      Input25 = slots[i++];
      Input26 = slots[i++];
      Input27 = slots[i++];
      Input28 = slots[i++];
      Input29 = slots[i++];
      Input30 = slots[i++];
      Input31 = slots[i++];

      // The count is written last, after all slots are set. Tracing {"A","B"}: Input00 is "A",
      // Input01 is "B", Input02 to Input31 are empty, InputCount is 2, and Inputs then yields A
      // and B.
      InputCount = array.Length;
    }
    #endregion
  }
}
