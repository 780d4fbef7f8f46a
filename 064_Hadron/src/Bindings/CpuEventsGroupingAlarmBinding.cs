/*
 * Binds one grouping-alarm parameter to a single mapping variable that holds the name of the alarm
 * variable. The string property edits that name, while the mapping variable itself is also exposed
 * publicly and carries the parameter binding. The type, size, access-name and validity properties
 * all read from it, and SetDeviceBinding attaches it to the device's meta object.
 */
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CodeBase.Verifiers;
using CodeBaseUI.Grid;

namespace Hadron.Bindings
{
    /// <summary>
    /// Represents a property group for Hardware / Grouping Alarm
    /// </summary> 
    [TypeGuid("{0D572816-2EA8-45C4-8BFC-AD576E533153}")]
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Nexto.HX3040")]
    [Point(0x8001DA30)]
    public sealed class CpuEventsGroupingAlarmBinding : IDeviceBinding, IPropertyReload
    {
        public CpuEventsGroupingAlarmBinding()
        {
            // Created in the constructor so that every property below can use it without a null
            // check; its private setter means it is never replaced afterwards.
            AlarmExcessiveMappingVariable = AP.Deps.MappingVariableFactory.Create(false, // isIecString
                                                                                  false, // isMust
                                                                                  false, // isNamedValid
                                                                                  false, // isNumericConstant
                                                                                  false, // isSimpleType
                                                                                  false, // isDerivativeType
                                                                                  true, // isArray
                                                                                  false); // isStruct
        }

        /// <inheritdoc/>
        public IMetaObject MetaObject { get; private set; }

        /// <summary>
        /// The verifier locates the mapping variable through the property name passed as a string,
        /// and AcceptEmptyValue is set for this parameter.
        /// </summary>
        [PositionId(0x8001DA30)]
        [PropertyDescription(ParameterId = 0x8001DA30, BaseType = "STRING(255)")]
        [MappingVariableNameVerifier("AlarmExcessiveMappingVariable", AcceptEmptyValue = true)]
        [AlarmDataTypeVerifier]
        public string AlarmExcessiveDelay
        {
            get { return AlarmExcessiveMappingVariable.VariableName; }
            set { AlarmExcessiveMappingVariable.VariableName = value; }
        }

        /// <summary>
        /// The parameter binding sits on the mapping variable object itself, while the string
        /// property above only carries the position and description.
        /// </summary>
        [ParameterBind(0x8001DA30)]
        [MappingVariableAccessProvider]
        public IMappingVariable AlarmExcessiveMappingVariable { get; private set; }

        /// <summary>
        /// Gives access to the mapping variable's access name separately from the variable name.
        /// </summary>
        public string AlarmExcessiveDelayAccessName
       {
            get { return AlarmExcessiveMappingVariable.AccessName; }
            set { AlarmExcessiveMappingVariable.AccessName = value; }
        }

        public string VariableDataType
        {
            get { return AlarmExcessiveMappingVariable.VariableType; }
        }

        public int VariableSize
        {
            get { return AlarmExcessiveMappingVariable.Size; }
        }


        /// <summary>
        /// Valid when the mapping variable holds no error text, whether that text is null or empty.
        /// </summary>
        public bool IsValidVariable
        {
            get { return string.IsNullOrEmpty(AlarmExcessiveMappingVariable.ErrorText); }
        }

        #region IDeviceBinding interface method implementations

        /// <summary>
        /// The meta object has to be set here before the mapping variable can resolve its type and
        /// size.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            AlarmExcessiveMappingVariable.SetMetaObject(metaObject);
        }

        public void SuspendReload()
        {
            AlarmExcessiveMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            AlarmExcessiveMappingVariable.ResumePropertyReload();
        }

        #endregion IDeviceBinding interface method implementations
    }
}
