/*
 * Binds one row of a sector's signal list: a value variable, an optional quality variable, an
 * object type and an object address. Both variables live in factory-made mapping variables, and
 * the name and access-name properties read and write straight through to them, so no copies are
 * kept here. Size comes from the value variable. Range and GetMapRange derive the covered address
 * span from Size and ObjectAddress. SetDeviceBinding, SuspendReload and ResumeReload forward to
 * both mapping variables, and Equals compares the variables, index, type, address and range.
 */
namespace Iec104.Client.Bindings
{
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    using CodeBase.Mappings;
    using CodeBase.Verifiers;

    using CodeBaseUI.Grid;

    using DeviceBinding;
    using DeviceBinding.Mappings;
    using DeviceBinding.Mappings.Verifiers;

    using Iec104.Common;
    using Iec104.Common.Verifiers;
    using Iec104.Client.Bindings.Verifiers;

    using ImportExport.Attributes;

    using AP = Iec104.Client.AP;
    using Strings = Iec104.Client.Strings;

    /// <summary>
    /// Represents a mapping binding for each exchanged signal.
    /// </summary>
    [TypeGuid("{AA38CC75-B372-46A8-9BE9-887F611276CA}")]
    [DeviceBind("160E 1042", "1")]
    [ConnectorBind("Pelrito.IEC104_CONTROLLED_STATION")]
    [ParametersListHeader(10000L)]
    [Point(10002L, ValueVariableOffSet, SizeOffSet)]
    [DeviceExportable("SectorMapping")]
    public sealed class SectorMappingBinding : IIec104MappingBinding
    {
        /// <summary>
        /// The offset ID used to identify the <see cref="ValueVariable"/> parameter.
        /// </summary>
        public const short ValueVariableOffSet = 0;

        /// <summary>
        /// The offset ID used to identify the <see cref="ObjectType"/> parameter.
        /// </summary>
        public const short Iec104TypeOffSet = 1;

        /// <summary>
        /// The offset ID used to identify the <see cref="ObjectAddress"/> parameter.
        /// </summary>
        public const short Iec104IoaOffSet = 2;

        /// <summary>
        /// The offset ID used to identify the <see cref="Size"/> parameter.
        /// </summary>
        public const short SizeOffSet = 3;

        /// <summary>
        /// The offset ID used to identify the <see cref="QualityVariable"/> parameter.
        /// </summary>
        public const short QualityVariableOffSet = 4;

        /// <summary>
        /// Their metaproperty SubElementName
        /// </summary>
        private const string ValueVariableSubelement = "VariableName";

        /// <summary>
        /// Their metaproperty SubElementName
        /// </summary>
        private const string Iec104TypeSubelement = "Iec104Type";

        /// <summary>
        /// Their metaproperty SubElementName
        /// </summary>
        private const string Iec104IoaSubelement = "Iec104IOA";

        /// <summary>
        /// Their metaproperty SubElementName
        /// </summary>
        private const string QualityVariableSubelement = "QualityVariableName";

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SectorMappingBinding()
        {
           // The value variable is created with every flag false, while the quality variable sets
           // only the seventh flag, matching the diagnostic variables of the station bindings.
           MappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, false, false);
            QualityMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        /// <inheritdoc />
        public IMetaObject MetaObject { get; private set; }

        /// <inheritdoc />
        public int Index { get; set; }

        /// <inheritdoc />
        [PropertyDescription(ParameterSubElementName = ValueVariableSubelement)]
        [MappingVariableNameVerifier(nameof(MappingVariable))]
        [PositionId(10002L, ValueVariableOffSet)]
        [VisibleInGrid]
        [Exportable]
        public string ValueVariable
        {
            // The property has no backing field. The name lives in MappingVariable, so a change
            // made through either one is seen by both.
            get { return MappingVariable.VariableName; }
            set
            {
                MappingVariable.VariableName = value;
            }
        }

        /// <inheritdoc />
        [ParameterBind(ValueVariableSubelement)]
        [MappingVariableAccessProvider]
        public IMappingVariable MappingVariable { get; private set; }

        /// <inheritdoc />
        public string AccessName
        {
            // The access name is also held by the value mapping variable, separately from its
            // VariableName.
            get { return MappingVariable.AccessName; }
            set
            {
                MappingVariable.AccessName = value;
            }
        }

        /// <inheritdoc />
        [ParameterBind(Iec104TypeSubelement)]
        [PositionId(10002L, Iec104TypeOffSet)]
        [VisibleInGrid]
        [Iec104TypeVerifier]
        [Exportable]
        public int ObjectType { get; set; }

        /// <inheritdoc />
        [ParameterBind(Iec104IoaSubelement)]
        [PositionId(10002L, Iec104IoaOffSet)]
        [MaxRangeVerifier]
        [VisibleInGrid]
        [Exportable]
        public int ObjectAddress { get; set; }

        /// <inheritdoc />
        [DisplayNameLocalized(typeof(Strings), nameof(Strings.Iec104ServerMapping_Size))]
        [PositionId(10002L, SizeOffSet)]
        [VisibleInGrid]
        [ReadOnlyProperty]
        [Exportable]
        public int Size
        {
            get
            {
                // Size is whatever the value mapping variable reports. The binding has no setter
                // for it.
                var size = MappingVariable.Size;

                return size;
            }
        }

        /// <inheritdoc/>
        [DisplayNameLocalized(typeof(Strings), nameof(Strings.Iec104ServerMapping_Range))]
        [VisibleInGrid]
        [ReadOnlyProperty]
        [Exportable]
        public string Range
        {
            get
            {
                // A zero or negative size means there is no address span. In that case the range
                // is shown as a dash, and Equals and GetMapRange carry that dash too.
                if (Size <= 0)
                {
                    return "-";
                }

                // The span is inclusive: ObjectAddress 100 with Size 4 gives "100..103", and Size
                // 1 gives "100..100". Invariant culture keeps the numbers free of locale-specific
                // formatting.
                string range = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}..{1}",
                    ObjectAddress,
                    ObjectAddress + Size - 1);

                return range;
            }
        }

        /// <inheritdoc />
        [PropertyDescription(ParameterSubElementName = QualityVariableSubelement)]
        [MappingVariableNameVerifier(nameof(QualityMappingVariable), AcceptEmptyValue = true)]
        [PositionId(10002L, QualityVariableOffSet)]
        [QualityVerifier]
        [ReadOnlyQualityVariableVerifier(QualityVariableOffSet)]
        [VisibleInGrid]
        [Exportable]
        public string QualityVariable
        {
            get
            {
                // The quality name is read from QualityMappingVariable. Its name verifier accepts
                // an empty value.
                return QualityMappingVariable.VariableName;
            }

            set
            {
                // This writes through to the quality mapping variable, the same way ValueVariable
                // does.
                QualityMappingVariable.VariableName = value;
            }
        }

        /// <inheritdoc/>
        [ParameterBind(QualityVariableSubelement)]
        [MappingVariableAccessProvider]
        public IMappingVariable QualityMappingVariable { get; private set; }


        /// <inheritdoc />
        public string QualityAccessName
        {
            // The quality access name belongs to the quality mapping variable, not to the value
            // variable.
            get { return QualityMappingVariable.AccessName; }
            set
            {
                QualityMappingVariable.AccessName = value;
            }
        }

        /// <inheritdoc/>
        public string MappingVariableType
        {
            // Only the value variable's type is exposed. The quality variable's type has no
            // counterpart property.
            get { return MappingVariable.VariableType; }
        }

        /// <inheritdoc/>
        public MapRange GetMapRange()
        {
            // A new map range is built on every call, so it reflects the current ObjectAddress and
            // the value variable's current size. For a non-positive size it carries the "-" range.
            return new MapRange(this, 1, this.ObjectAddress, this.Size, this.Range);
        }

        /// <inheritdoc />
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            // MetaObject is stored first and then given to both mapping variables. Before this
            // call, MetaObject is null.
            MetaObject = metaObject;
            MappingVariable.SetMetaObject(metaObject);
            QualityMappingVariable.SetMetaObject(metaObject);
        }

        /// <inheritdoc />
        public void SuspendReload()
        {
            // Reload is suspended on the value variable first and then on the quality variable. It
            // stays suspended until ResumeReload is called.
            MappingVariable.SuspendPropertyReload();
            QualityMappingVariable.SuspendPropertyReload();
        }

        /// <inheritdoc />
        public void ResumeReload()
        {
            // The resume order mirrors SuspendReload, so both variables leave the suspended state
            // together.
            MappingVariable.ResumePropertyReload();
            QualityMappingVariable.ResumePropertyReload();
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public override bool Equals(object obj)
        {
            // A null argument is unequal. The as-cast below would also yield null for it, so this
            // check only returns early.
            if (obj == null)
            {
                return false;
            }

            // Any object that is not a SectorMappingBinding casts to null here and is treated as
            // unequal.
            var o = obj as SectorMappingBinding;

            // Check if the object is not of the same type.
            if (o == null)
            {
                return false;
            }

            // Mapping variables are compared through their own Equals, so that type decides what
            // counts as the same variable.
            if (!MappingVariable.Equals(o.MappingVariable))
            {
                return false;
            }

            if (!QualityMappingVariable.Equals(o.QualityMappingVariable))
            {
                return false;
            }

            // Index takes part in the comparison, so two rows with identical content at different
            // positions are unequal.
            if (!Index.Equals(o.Index))
            {
                return false;
            }

            if (!ObjectType.Equals(o.ObjectType))
            {
                return false;
            }

            if (!ObjectAddress.Equals(o.ObjectAddress))
            {
                return false;
            }

            // Size is compared only through Range. With equal addresses, Sizes 2 and 3 give "5..6"
            // and "5..7" and differ, while any two non-positive sizes both give "-" and match.
            if (!Range.Equals(o.Range))
            {
                return false;
            }

            // The method reaches this line only when every compared member matched.
            return true;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
