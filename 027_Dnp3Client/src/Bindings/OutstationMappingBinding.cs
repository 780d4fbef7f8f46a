/*
 * Binds one point mapping row of an outstation (grid header 10000), linking a value variable and
 * an optional quality variable to a DNP static group and a starting DNP index. The row spans Size
 * consecutive indices, with Size taken from the value variable. That span is shown as Range and
 * passed on through GetMapRange. The constructor creates both variables, and their names and
 * access names are read and written through to them. SetDeviceBinding and the reload pair forward
 * to both variables.
 */
using System;
using System.Globalization;
using CodeBase.Mappings;
using CodeBase.Verifiers;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.AccessProviders;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Dnp3.Client.Bindings.Verifiers;

namespace Dnp3.Client.Bindings
{
    [TypeGuid("{2AF9DADC-F3DC-4227-B580-04D15BA70C5B}")]
    [DeviceBind("1026 8002", "0")]
    [ConnectorBind("Pelrito.DNP3_CLIENT")]
    [ParametersListHeader(10000L)]
    [PointAttribute(10002L, 0, 4)]
    [DeviceExportable("DnpClientOutstationMapping")]
    public sealed class OutstationMappingBinding : IDeviceBinding, IDeviceIndexed, DeviceBinding.Mappings.IHasMappingVariable, IMapRangeable, IPropertyReload
    {
        public OutstationMappingBinding()
        {
            this.MappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, false, false);
            // The quality variable differs from the value variable only in the seventh flag. It
            // matches the flags used for the diagnostic variables in this namespace.
            this.QualityMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        #region Properties
        public IMetaObject MetaObject { get; private set; }
        public int Index { get; set; }

        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [PositionId(10002L, 0)]
        [VisibleInGrid]
        [MappingVariableNameVerifier("MappingVariable")]
        [Exportable]
        public string ValueVariable
        {
            get { return MappingVariable.VariableName; }
            set { MappingVariable.VariableName = value; }
        }

        [ParameterBind("VariableName")]
        [MappingVariableAccessProvider]
        public IMappingVariable MappingVariable { get; private set; }

        public string AccessName
        {
            get { return MappingVariable.AccessName; }
            set { MappingVariable.AccessName = value; }
        }

        private const short StaticGroupOffSet = 2;
        [ParameterBind("StaticGroup")]
        [VisibleInGrid]
        [PositionId(10002L, StaticGroupOffSet)]
        [Exportable]
        [StaticObjectVerifier]
        public int StaticGroup { get; set; }

		/// <summary>
		/// This is the sub-index of DnpIndex in the 10002 position list. In the same list, 0 is the
		/// value variable, 1 the quality variable, 2 the static group and 4 the size.
		/// </summary>
		internal const short DnpIndexOffSet = 3;
        [ParameterBind("DnpIndex")]
        [VisibleInGrid]
        [PositionId(10002L, DnpIndexOffSet)]
        [Exportable]
        [MaxRangeVerifier]
        public int DnpIndex { get; set; }

        [DisplayNameLocalized(typeof(Strings), nameof(Strings.OutstationMappingBinding_Size))]
        [PositionId(10002L, 4)]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public int Size
        {
            get { return MappingVariable.Size; }
        }

        [DisplayNameLocalized(typeof(Strings), nameof(Strings.OutstationMappingBinding_Range))]
        [VisibleInGrid]
        [ReadOnlyProperty]
        public string Range
        {
            // A size of 0 or below shows "-". Otherwise the last index is DnpIndex + Size - 1, so
            // DnpIndex 10 with Size 4 gives "10..13". The numbers are formatted with the invariant
            // culture.
            get
            {
                if (this.Size <= 0) return "-";
                return string.Format(CultureInfo.InvariantCulture, "{0}..{1}", DnpIndex, DnpIndex + Size - 1);
            }
        }

        [PropertyDescription(ParameterSubElementName = "QualityVariableName")]
        [PositionId(10002L, 1)]
        [VisibleInGrid]
        [QualityVerifier]
        [MappingVariableNameVerifier(nameof(QualityMappingVariable), AcceptEmptyValue = true)]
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

        public string MappingVariableType
        {
            get
            {
                return MappingVariable.VariableType;
            }
        }

        #endregion

        /// <summary>
        /// Packs this row, its static group, start index, size and display range into the MapRange
        /// that IMapRangeable asks for. A Size of 0 still passes through, with Range set to "-".
        /// </summary>
        public MapRange GetMapRange()
        {
            return new MapRange(this, this.StaticGroup, this.DnpIndex, this.Size, this.Range);
        }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            this.MappingVariable.SetMetaObject(metaObject);
            this.QualityMappingVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Suspends the value variable before the quality variable, and ResumeReload resumes them
        /// in the same order.
        /// </summary>
        public void SuspendReload()
        {
            MappingVariable.SuspendPropertyReload();
            QualityMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            MappingVariable.ResumePropertyReload();
            QualityMappingVariable.ResumePropertyReload();
        }
    }
}
