using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using Dnp3.Server.Bindings.Verifiers;
using CodeBase.Mappings;
using ImportExport.Attributes;
using CodeBase.Verifiers;

namespace Dnp3.Server.Bindings {
    /// <summary>
    /// This binding is for the ClientConnected Mapping Object in ElreVia IEC
    /// </summary>    
    [TypeGuid("{7F3E8656-614C-4949-8AFD-AD9994EEB3C8}")]
    [DeviceBind("1026 8001", "0")]
    [ConnectorBind("Nexto.DNP3_SERVER")]
    [ParametersListHeader(10000)]
    [Point(10002, 0, 7)]
    [DeviceExportable("DnpServerClientMapping")]
    public sealed class ClientConnectedMappingBinding : IDeviceBinding, IDeviceIndexed, IHasMappingVariable, IMapRangeable, IPropertyReload {
        #region Constructor
        /// <summary>
        /// Only the value variable sets the third factory flag; both variables set the seventh.
        /// </summary>
        public ClientConnectedMappingBinding()
            : base() {
            MappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, true, false, false, false, true, false);
            DeadBandMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the MetaObject of this Device
        /// </summary>
        public IMetaObject MetaObject { get; private set; }
        #endregion

        #region Bound Properties
        /// <inheritdoc />
        public int Index { get; set; }

        /// <summary>
        /// String containing the variable name that holds the value.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [MappingVariableNameVerifier("MappingVariable")]
        [PositionId(10002, 0)]
        [VisibleInGrid]
        [Verifiers.ConstantVerifier]
        [Exportable]
        public string ValueVariable {
            // Reads and writes go straight to MappingVariable, which also defines Size and the
            // constant check.
            get { return MappingVariable.VariableName; }
            set { MappingVariable.VariableName = value; }
        }

        /// <summary>
        /// The mapping variable of this device.
        /// </summary>
        [ParameterBind("VariableName")]
        [MappingVariableAccessProvider]
        public IMappingVariable MappingVariable { get; private set; }

        /// <summary>
        /// Gets the portion of the value variable used by this entry.
        /// </summary>
        public string AccessName {
            // Kept on the mapping variable so the part of the variable in use travels with its
            // name.
            get { return MappingVariable.AccessName; }
            set { MappingVariable.AccessName = value; }
        }

        /// <summary>
        /// Gets the default variation of this entry.
        /// </summary>
        [ParameterBind("StaticGroupDefaultVariation")]
        [PositionId(10002, StaticGroupDefaultVariationOffSet)]
        [VisibleInGrid]
        [StaticObjectVerifier]
        [Exportable]
        public int StaticGroupDefaultVariation { get; set; }

        /// <summary>
        /// Gets the default variation of this entry.
        /// </summary>
        [ParameterBind("EventGroupDefaultVariation")]
        [PositionId(10002, EventGroupDefaultVariationOffSet)]
        [VisibleInGrid]
        [EventObjectVerifier]
        [Exportable]
        public int EventGroupDefaultVariation { get; set; }

        /// <summary>
        /// Gets the EventClass number according to DNPSets definitions:
        /// Class 1 All Change - Event Data
        /// Class 2 Some Change - Event Data
        /// Class 3 No change - Event Data
        /// Class 4 Read a some value (for extends functions)
        /// </summary>
        [ParameterBind("EventClass")]
        [PositionId(10002, EventClassOffSet)]
        [VisibleInGrid]
        [EventClassVerifier]
        [Exportable]
        public Dnp3EventClass EventClass { get; set; }

        /// <summary>
        /// The first index of the point range; Range and GetMapRange extend it by Size, and the
        /// class level overlap check compares these indices.
        /// </summary>
        [ParameterBind("DnpIndex")]
        [PositionId(10002, DnpIndexOffSet)]
        [VisibleInGrid]
        [MaxRangeVerifier]
        [Exportable]
        public int DnpIndex { get; set; }

        /// <summary>
        /// Gets the size of this DNP point.
        /// </summary>
        [DisplayNameLocalized(typeof(Strings), "DnpServerMapping_Size")]
        [PositionId(10002, 7)]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public int Size {
            // Reported by the mapping variable; zero or less means the variable did not resolve.
            get { return MappingVariable.Size; }
        }

        /// <summary>
        /// Gets the range of this DNP point.
        /// </summary>
        [DisplayNameLocalized(typeof(Strings), "DnpServerMapping_Range")]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public string Range {
            get {
                // Without a resolved size the range cannot be computed, so a dash is shown.
                if (Size <= 0) {
                    return "-";
                }
                // Last index is inclusive: DnpIndex 10 with Size 4 gives "10..13".
                return string.Format(CultureInfo.InvariantCulture, "{0}..{1}", DnpIndex, DnpIndex + Size - 1);
            }
        }

        /// <summary>
        /// String containing the variable name that holds the deadband value.
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "DeadBandVariableName")]
        [PositionId(10002, DeadBandVariableNameOffSet)]
        [MappingVariableNameVerifier("DeadBandMappingVariable", AcceptEmptyValue = true)]
        [DeadBandVerifier]
        [VisibleInGrid]
        [Exportable]
        public string DeadBandVariable {
            // An empty deadband name is accepted by its name verifier, so the deadband is
            // optional.
            get { return DeadBandMappingVariable.VariableName; }
            set { DeadBandMappingVariable.VariableName = value; }
        }

        /// <summary>
        /// The mapping variable of the dead band of this device.
        /// </summary>
        [ParameterBind("DeadBandVariableName")]
        [MappingVariableAccessProvider]
        public IMappingVariable DeadBandMappingVariable { get; private set; }

        /// <summary>
        /// Gets the portion of the value variable used by dead band in this entry.
        /// </summary>
        public string DeadBandAccessName {
            get { return DeadBandMappingVariable.AccessName; }
            set { DeadBandMappingVariable.AccessName = value; }
        }

        /// <summary>
        /// Checked by DeadBandTypeVerifier against the group of StaticGroupDefaultVariation.
        /// </summary>
        [ParameterBind("DeadBandType")]
        [PositionId(10002, DeadBandTypeOffSet)]
        [VisibleInGrid]
        [DeadBandTypeVerifier]
        [Exportable]
        public Dnp3DeadBandType DeadBandType { get; set; }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the type of the variable specified in <see cref="ValueVariable"/>.
        /// </summary>
        /// <remarks>
        /// Return an empty string if the variable is not found.
        /// </remarks>
        public string MappingVariableType {
            get { return MappingVariable.VariableType; }
        }

        /// <summary>
        /// Gets the type of the variable specified in <see cref="DeadBandVariable"/>.
        /// </summary>
        /// <remarks>
        /// Return an empty string if the variable is not found.
        /// </remarks>
        public string DeadBandVariableType {
            get { return DeadBandMappingVariable.VariableType; }
        }

        /// <summary>
        /// Gets the size of the variable specified in <see cref="DeadBandVariable"/>.
        /// </summary>
        /// <remarks>
        /// Return 0 if the variable is not found.
        /// </remarks>
        internal int DeadBandSize {
            get { return DeadBandMappingVariable.Size; }
        }

        /// <summary>
        /// Gets the array dimensions of the variable specified in <see cref="ValueVariable"/>.
        /// </summary>
        /// <remarks>
        /// Return null if the variable is not found or there are no dimensions.
        /// </remarks>
        internal ReadOnlyCollection<IArrayDimension> MappingVariableArrayDimensions {
            get { return MappingVariable.ArrayDimensions; }
        }

        /// <summary>
        /// Gets the array dimensions of the variable specified in <see cref="DeadBandVariable"/>.
        /// </summary>
        /// <remarks>
        /// Return null if the variable is not found or there are no dimensions.
        /// </remarks>
        internal ReadOnlyCollection<IArrayDimension> DeadBandVariableArrayDimensions {
            get { return DeadBandMappingVariable.ArrayDimensions; }
        }
        #endregion

        /// <summary>
        /// Offsets are the column positions under PositionId 10002; Size takes 7, the last slot
        /// declared in the Point attribute.
        /// </summary>
        internal const short DnpIndexOffSet = 3;
        private const short StaticGroupDefaultVariationOffSet = 1;
        private const short EventGroupDefaultVariationOffSet = 2;
        private const short EventClassOffSet = 4;
        private const short DeadBandVariableNameOffSet = 5;
        private const short DeadBandTypeOffSet = 6;

        #region IMapRangeable Members
        public MapRange GetMapRange() {
            // The group passed is the hundreds part of the static variation, so overlap is checked
            // per group.
            return new MapRange(this, StaticGroupDefaultVariation / 100, DnpIndex, Size, Range);
        }
        #endregion

        #region IDeviceBinding Members
        /// <summary>
        /// Implementation of the IDeviceBinding.SetDeviceBinding method
        /// </summary>
        /// <param name="metaObject">MetaObject</param>
        public void SetDeviceBinding(IMetaObject metaObject) {
            MetaObject = metaObject;
            // Both mapping variables need the meta object before their names, types or sizes can
            // be resolved.
            MappingVariable.SetMetaObject(metaObject);
            DeadBandMappingVariable.SetMetaObject(metaObject);
        }
        #endregion

        #region IPropertyReload Members
        public void SuspendReload() {
            // Suspend and resume act on both variables together so neither reloads while the other
            // is held.
            MappingVariable.SuspendPropertyReload();
            DeadBandMappingVariable.SuspendPropertyReload();
        }
        
        public void ResumeReload() {
            MappingVariable.ResumePropertyReload();
            DeadBandMappingVariable.ResumePropertyReload();
        }
        #endregion

        #region Object Members
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj) {
            if (obj == null) {
                return false;
            }

            var epr = obj as ClientConnectedMappingBinding;
            if (epr == null) {
                return false;
            }

            // Equality compares the mapping variables first, then every bound field and the
            // computed Range.
            if (!MappingVariable.Equals(epr.MappingVariable)) {
                return false;
            }

            if (!DeadBandMappingVariable.Equals(epr.DeadBandMappingVariable)) {
                return false;
            }

            if (!Index.Equals(epr.Index)) {
                return false;
            }

            if (!StaticGroupDefaultVariation.Equals(epr.StaticGroupDefaultVariation)) {
                return false;
            }
            if (!EventGroupDefaultVariation.Equals(epr.EventGroupDefaultVariation)) {
                return false;
            }
            if (!DnpIndex.Equals(epr.DnpIndex)) {
                return false;
            }
            // Range is derived from DnpIndex and Size, so this also compares the resolved sizes.
            if (!Range.Equals(epr.Range)) {
                return false;
            }
            if (!EventClass.Equals(epr.EventClass)) {
                return false;
            }
            if (!DeadBandType.Equals(epr.DeadBandType)) {
                return false;
            }

            return true;
        }

        public override int GetHashCode() {
            // Uses reference hashing, so equal instances can hash differently.
            return base.GetHashCode();
        }
        #endregion
    }
}
