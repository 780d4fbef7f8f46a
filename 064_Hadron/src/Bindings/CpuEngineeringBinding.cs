/*
 * Holds one entry of a scaling table that maps a raw input variable onto an engineering variable,
 * together with the input and engineering ranges used for the conversion. The two variable names
 * live in mapping variables, and the data type, size, array-dimension and validity properties read
 * back from those objects. The four range limits, by contrast, are plain stored numbers.
 * SetDeviceBinding binds both mapping variables to the device's meta object, and SuspendReload and
 * ResumeReload forward to both of them.
 */
using System;
using System.Collections.Generic;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using CodeBase.Verifiers;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBaseUI.Grid;

namespace Hadron.Bindings
{
    /// <summary>
    /// This class is used to exposes a property group to the user,
    /// e.g. read or write its values or add a value to a device search result view. It also gives one an abstract
    /// interface to edit and write the value without taking care about the underlying structures.
    /// </summary>
    [TypeGuid("{BDF7EDDD-BF61-4A3C-BCE4-DB4F5AA00AE0}")]
    [DeviceBind("074B HX3040", "")]
    [ConnectorBind("Nexto.HX3040")]
    [ParametersListHeader(0x80007AA0)]
    [Point(0x80007AA2, 1, 7)]
    public sealed class CpuEngineeringBinding : ICpuEngineeringBinding
    {
        /// <summary>
        /// The verifier attributes refer to these fields through their name as a string, so
        /// renaming a field has to be matched there.
        /// </summary>
        private IMappingVariable _inputVariable;
        private IMappingVariable _engineeringVariable;

        public CpuEngineeringBinding()
        {
            // Both variables are created with identical flags: not IEC strings and not numeric
            // constants, but with the array flag set.
            _inputVariable = AP.Deps.MappingVariableFactory.Create(false, // isIecString
                                                                   false, // isMust
                                                                   false, // isNamedValid
                                                                   false, // isNumericConstant
                                                                   false, // isSimpleType
                                                                   false, // isDerivativeType
                                                                   true, // isArray
                                                                   false); // isStruct
            _engineeringVariable = AP.Deps.MappingVariableFactory.Create(false, // isIecString
                                                                         false, // isMust
                                                                         false, // isNamedValid
                                                                         false, // isNumericConstant
                                                                         false, // isSimpleType
                                                                         false, // isDerivativeType
                                                                         true, // isArray
                                                                         false); // isStruct
        }


        #region IDeviceBinding - Interface property implementations

        /// <inheritdoc/>
        public IMetaObject MetaObject { get; private set; }

        #endregion

        /// <inheritdoc/>
        public int Index { get; set; }

        #region Parameters
        /// <summary>
        /// The offsets in this class run from 1 to 7 under the same parameter as the Point
        /// attribute, with the two variable names at 1 and 2 and InputSize at 7.
        /// </summary>
        [ParameterBind("Input")]
        [PositionId(0x80007AA2, 1)]
        [VisibleInGrid]
        [VariableNameVerifier("_inputVariable", false)]
        [VariableNameAccessProvider]
        [InputDataTypeVerifier]
        public string Input
        {
            get { return _inputVariable.VariableName; }
            set { _inputVariable.VariableName = value; }
        }

        [ParameterBind("Engineering")]
        [PositionId(0x80007AA2, 2)]
        [VisibleInGrid]
        [VariableNameVerifier("_engineeringVariable", false)]
        [VariableNameAccessProvider]
        [EngineeringVerifier]
        public string Engineering
        {
            get { return _engineeringVariable.VariableName; }
            set { _engineeringVariable.VariableName = value; }
        }

        /// <summary>
        /// Raw input range stored as 64-bit integers; only the minimum carries a verifier, so a
        /// check that involves both limits would be attached here.
        /// </summary>
        [ParameterBind("InputMin")]
        [PositionId(0x80007AA2, 3)]
        [InputMinVerifier]
        [VisibleInGrid]
        public Int64 InputMin { get; set; }

        [ParameterBind("InputMax")]
        [PositionId(0x80007AA2, 4)]
        [VisibleInGrid]
        public Int64 InputMax { get; set; }

        /// <summary>
        /// Engineering range stored as floats, which lets scaled values be fractional while the raw
        /// range stays integral; as with the input range, only the minimum has a verifier.
        /// </summary>
        [ParameterBind("EngMin")]
        [PositionId(0x80007AA2, 5)]
        [EngMinVerifier]
        [VisibleInGrid]
        public float EngMin { get; set; }

        [ParameterBind("EngMax")]
        [PositionId(0x80007AA2, 6)]
        [VisibleInGrid]
        public float EngMax { get; set; }
        #endregion
        #region IEngineeringScalingBinding interface implementations
        /// <inheritdoc/>
        public string InputDataType
        {
            get { return _inputVariable.VariableType; }
        }

        /// <summary>
        /// The only read-only member with its own position, offset 7; it reports the size that the
        /// mapping variable resolved for the input name.
        /// </summary>
        [PositionId(0x80007AA2, 7)]
        public int InputSize
        {
            get { return _inputVariable.Size; }
        }

         /// <inheritdoc/>
        public string EngDataType
        {
            get { return _engineeringVariable.VariableType; }
        }

        /// <inheritdoc/>
        public int EngSize
        {
            get { return _engineeringVariable.Size; }
        }

        /// <inheritdoc/>
        public bool IsInputValid
        {
            // Valid exactly when the mapping variable holds no error text; null and an empty
            // string both count as valid.
            get { return string.IsNullOrEmpty(_inputVariable.ErrorText); }
        }

        /// <inheritdoc/>
        public bool IsEngValid
        {
            get { return string.IsNullOrEmpty(_engineeringVariable.ErrorText); }
        }

        /// <inheritdoc/>
        public IReadOnlyList<IArrayDimension> EngArrayDimensions
        {
            get { return _engineeringVariable.ArrayDimensions; }
        }

        /// <inheritdoc/>
        public IReadOnlyList<IArrayDimension> InputArrayDimensions
        {
            get { return _inputVariable.ArrayDimensions; }
        }
        #endregion

        #region IDeviceBinding interface method implementations
        /// <summary>
        /// Stores the meta object and passes it to both mapping variables, so that their resolved
        /// types and sizes refer to this device.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;

            _inputVariable.SetMetaObject(metaObject);
            _engineeringVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Suspends property reload on both variables; call ResumeReload afterwards to resume it
        /// for each of them.
        /// </summary>
        public void SuspendReload()
        {
            _inputVariable.SuspendPropertyReload();
            _engineeringVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            _inputVariable.ResumePropertyReload();
            _engineeringVariable.ResumePropertyReload();
        }
        #endregion
    }
}
