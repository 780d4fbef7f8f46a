/*
 * Exposes one alarm entry of the controller's alarm list as a property group of input variable,
 * alarm type, setpoint and alarm output. Each of the three variable names is held in its own
 * mapping variable, and the matching type, size, array-dimension and validity properties read
 * straight back from that same object, so they always reflect what it resolved for the current
 * name. SetDeviceBinding hands the meta object to all three mapping variables, so it has to run
 * before those derived values mean anything. SuspendReload and ResumeReload forward to the same
 * three objects in the same order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using Hadron.Bindings.Verifiers;
using CodeBase.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBaseUI.Grid;

namespace Hadron.Bindings
{
    /// <summary>
    /// This class is used to excpose a property group to the user,
    /// e.g. read or write its values or add a value to a device search result view. It also gives one an abstract
    /// interface to edit and write the value without taking care about the underlying structures.
    /// </summary>
    [TypeGuid("{400568BE-9C66-4741-813D-45831AA07ED9}")]
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Nexto.HX3040")]
    [ParametersListHeader(0x8000EFD0)]
    [Point(0x8000EFD2, 0, 4)]
    public sealed class CpuAlarmsBinding : ICpuAlarmsBinding
    {
        /// <summary>
        /// One mapping variable per variable-name property; the verifier attributes below refer to
        /// these fields by their name as a string, so renaming a field means updating that string
        /// too.
        /// </summary>
        private IMappingVariable _mappingAlarm;
        private IMappingVariable _mappingInput;
        private IMappingVariable _mappingSetPoint;

        [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1024:ColonsMustBeSpacedCorrectly", Justification = "TODO: Fix and remove this when possible")]
        public CpuAlarmsBinding()
        {
            // The alarm output is the only one of the three created with the IEC-string flag off;
            // apart from that, its flags match the input's.
            _mappingAlarm = AP.Deps.MappingVariableFactory.Create(false, // isIecString
                                                                  false, // isMust
                                                                  false, // isNamedValid
                                                                  false, // isNumericConstant
                                                                  false, // isSimpleType
                                                                  false, // isDerivativeType
                                                                  true, // isArray
                                                                  false); // isStruct

            _mappingInput = AP.Deps.MappingVariableFactory.Create(true, // isIecString
                                                                  false, // isMust
                                                                  false, // isNamedValid
                                                                  false, // isNumericConstant
                                                                  false, // isSimpleType
                                                                  false, // isDerivativeType
                                                                  true, // isArray
                                                                  false); // isStruct

            // Same flags as the input except that the numeric-constant flag is on, which sets the
            // setpoint apart from the other two mapping variables.
            _mappingSetPoint = AP.Deps.MappingVariableFactory.Create(true, // isIecString
                                                                     false, // isMust
                                                                     false, // isNamedValid
                                                                     true, // isNumericConstant
                                                                     false, // isSimpleType
                                                                     false, // isDerivativeType
                                                                     true, // isArray
                                                                     false); // isStruct
        }

        #region IDeviceBinding interface property implementations

        /// <inheritdoc/>
        public IMetaObject MetaObject { get; private set; }

        #endregion

        /// <inheritdoc/>
        public int Index { get; set; }

        /// <summary>
        /// The PositionId offsets used in this class run from 0 to 4 under the same parameter as
        /// the Point attribute, with Input at offset 0 and InputSize at offset 4.
        /// </summary>
        [ParameterBind("Input")]
        [PositionId(0x8000EFD2, 0)]
        [VariableNameVerifier("_mappingInput", false)]
        [AlarmsInputTypeVerifier]
        [VariableNameAccessProvider]
        [VisibleInGrid]
        public string Input
        {
            // Both accessors go through the mapping variable, so assigning a name here also
            // changes what InputDataType, InputSize and InputArrayDimensions return.
            get { return _mappingInput.VariableName; }
            set { _mappingInput.VariableName = value; }
        }

        /// <inheritdoc/>
        public string InputDataType
        {
            get { return _mappingInput.VariableType; }
        }

        /// <summary>
        /// Read-only and taken from the mapping variable, yet it carries its own position, offset
        /// 4, after the four editable columns.
        /// </summary>
        [PositionId(0x8000EFD2, 4)]
        public int InputSize
        {
            get { return _mappingInput.Size; }
        }

        /// <inheritdoc/>
        public bool IsInputValid
        {
            // Valid exactly when the mapping variable reports no error text; both null and an
            // empty string count as valid.
            get { return string.IsNullOrEmpty(_mappingInput.ErrorText); }
        }

        /// <inheritdoc/>
        public IReadOnlyList<IArrayDimension> InputArrayDimensions
        {
            get { return _mappingInput.ArrayDimensions; }
        }

        /// <summary>
        /// Plain stored value with no mapping variable and no verifier, unlike the three
        /// variable-name columns.
        /// </summary>
        [ParameterBind("AlarmType")]
        [PositionId(0x8000EFD2, 1)]
        [VisibleInGrid]
        public AlarmTypeEnum AlarmType { get; set; }

        [ParameterBind("Setpoint")]
        [PositionId(0x8000EFD2, 2)]
        [VariableNameVerifier("_mappingSetPoint", false)]
        [AlarmsSetpointVerifier]
        [VariableNameAccessProvider]
        [VisibleInGrid]
        public string Setpoint
        {
            get { return _mappingSetPoint.VariableName; }
            set { _mappingSetPoint.VariableName = value; }
        }

        /// <inheritdoc/>
        public string SetpointDataType
        {
            get { return _mappingSetPoint.VariableType; }
        }

        /// <summary>
        /// Unlike InputSize, neither the size nor the dimension of the setpoint carries a
        /// PositionId; both only read the mapping variable.
        /// </summary>
        public int SetpointSize
        {
            get { return _mappingSetPoint.Size; }
        }

        public int SetpointDimension
        {
            get { return _mappingSetPoint.Dimension; }
        }

        /// <inheritdoc/>
        public bool IsSetpointValid
        {
            get { return string.IsNullOrEmpty(_mappingSetPoint.ErrorText); }
        }

        /// <inheritdoc/>
        public IReadOnlyList<IArrayDimension> SetpointArrayDimensions
        {
            get { return _mappingSetPoint.ArrayDimensions; }
        }

        /// <inheritdoc/>
        public bool IsSetpointNumericConstant { get; set; }

        /// <summary>
        /// Offset 3 is the last editable column; it follows the same pattern as Input and Setpoint
        /// but uses its own verifier.
        /// </summary>
        [ParameterBind("Alarm")]
        [PositionId(0x8000EFD2, 3)]
        [VariableNameVerifier("_mappingAlarm", false)]
        [AlarmsAlarmVerifier]
        [VariableNameAccessProvider]
        [VisibleInGrid]
        public string Alarm
        {
            get { return _mappingAlarm.VariableName; }
            set { _mappingAlarm.VariableName = value; }
        }

        /// <inheritdoc/>
        public string AlarmDataType
        {
            get { return _mappingAlarm.VariableType; }
        }

        /// <inheritdoc/>
        public int AlarmSize
        {
            get { return _mappingAlarm.Size; }
        }

        /// <inheritdoc/>
        public bool IsAlarmValid
        {
            get { return string.IsNullOrEmpty(_mappingAlarm.ErrorText); }
        }

        /// <inheritdoc/>
        public IReadOnlyList<IArrayDimension> AlarmArrayDimensions
        {
            get { return _mappingAlarm.ArrayDimensions; }
        }

        #region IDeviceBinding interface method implementations

        /// <summary>
        /// The same meta object is stored here and passed to every mapping variable, keeping all
        /// three bound to one device object.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;

            _mappingInput.SetMetaObject(metaObject);
            _mappingSetPoint.SetMetaObject(metaObject);
            _mappingAlarm.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Suspends property reload on all three mapping variables; pair it with ResumeReload so
        /// none of them stays suspended.
        /// </summary>
        public void SuspendReload()
        {
            _mappingInput.SuspendPropertyReload();
            _mappingSetPoint.SuspendPropertyReload();
            _mappingAlarm.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            _mappingInput.ResumePropertyReload();
            _mappingSetPoint.ResumePropertyReload();
            _mappingAlarm.ResumePropertyReload();
        }

        #endregion IDeviceBinding interface method implementations
    }
}
