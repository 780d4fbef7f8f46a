/*
 * Represents one input-to-output entry of an event routing table, with each side held in its own
 * mapping variable. The name properties edit those variables, and the mapping variables themselves
 * are public and carry the parameter bindings, named after the sub-elements the name properties
 * declare. Devices are chosen through a match type rather than a device name, and the two name
 * columns are marked for export. SetDeviceBinding, SuspendReload and ResumeReload each forward to
 * both mapping variables, input first.
 */
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using ImportExport.Attributes;
using Hadron.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Hadron.Objects.EventConfiguration;
using CodeBaseUI.Grid;

namespace Hadron.Bindings
{
    /// <summary>
    /// Provides access to the set of properties of one event routing entry of an event routing.
    /// </summary>
    [TypeGuid("{685B553D-B376-450C-B2FC-3D69745F7D6A}")]
    [DeviceMatch(typeof(CpuEventsRoutingMatch))]
    [ParametersListHeader(0x80018C12)]
    [DeviceExportable("EventsRouting")]
    public sealed class CpuEventsRoutingBinding : ICpuEventsRoutingBinding
    {
        public CpuEventsRoutingBinding()
        {
            // Input and output are created with the same flags: array flag on, every other flag
            // off.
            InputMappingVariable = AP.Deps.MappingVariableFactory.Create(false, // isIecString
                                                                         false, // isMust
                                                                         false, // isNamedValid
                                                                         false, // isNumericConstant
                                                                         false, // isSimpleType
                                                                         false, // isDerivativeType
                                                                         true, // isArray
                                                                         false); // isStruct

            OutputMappingVariable = AP.Deps.MappingVariableFactory.Create(false, // isIecString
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
        /// The sub-element name here and the ParameterBind name on InputMappingVariable are the
        /// same string, which links this column to that mapping variable.
        /// </summary>
        [PositionId(0x80018C14, 1)]
        [PropertyDescription(ParameterSubElementName = "InputVariableName")]
        [MappingVariableNameVerifier("InputMappingVariable")]
        [EventRoutingVariableNameVerifier(true)]
        [EventRoutingDataTypeVerifier]
        [VisibleInGrid]
        [Exportable]
        public string InputVariableName
        {
            // Reads and writes the mapping variable's own name, so InputAccessName and the binding
            // always see the current value.
            get { return InputMappingVariable.VariableName; }
            set { InputMappingVariable.VariableName = value; }
        }

        /// <inheritdoc/>
        [ParameterBind("InputVariableName")]
        [MappingVariableAccessProvider]
        public IMappingVariable InputMappingVariable { get; private set; }

        /// <inheritdoc />
        public string InputAccessName
        {
            get { return InputMappingVariable.AccessName; }
            set { InputMappingVariable.AccessName = value; }
        }

        /// <summary>
        /// The output takes one extra verifier for matching types, and its name verifier receives
        /// false where the input's receives true.
        /// </summary>
        [PositionId(0x80018C14, 2)]
        [PropertyDescription(ParameterSubElementName = "OutputVariableName")]
        [MappingVariableNameVerifier("OutputMappingVariable")]
        [EventRoutingSameTypeVerifier]
        [EventRoutingVariableNameVerifier(false)]
        [EventRoutingDataTypeVerifier]
        [VisibleInGrid]
        [Exportable]
        public string OutputVariableName
        {
            get { return OutputMappingVariable.VariableName; }
            set { OutputMappingVariable.VariableName = value; }
        }

        /// <inheritdoc/>
        [ParameterBind("OutputVariableName")]
        [MappingVariableAccessProvider]
        public IMappingVariable OutputMappingVariable { get; private set; }

        /// <inheritdoc />
        public string OutputAccessName
        {
            // Passes straight through to the output mapping variable, mirroring InputAccessName.
            get { return OutputMappingVariable.AccessName; }
            set { OutputMappingVariable.AccessName = value; }
        }

        #endregion

        #region IDeviceBinding interface method implementations
        /// <summary>
        /// Both mapping variables receive the same meta object that is stored here.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            MetaObject = metaObject;
            InputMappingVariable.SetMetaObject(metaObject);
            OutputMappingVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Suspends reload on input and output; pair it with ResumeReload.
        /// </summary>
        public void SuspendReload()
        {
            InputMappingVariable.SuspendPropertyReload();
            OutputMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            InputMappingVariable.ResumePropertyReload();
            OutputMappingVariable.ResumePropertyReload();
        }
        #endregion
      }
}
