/*
 * Binds one IED report row in an indexed grid. The row holds a Report path and two mapping
 * variables, one for the value and one for diagnostics, both created in the constructor.
 * VariableName, DiagnosticVariableName and AccessName read and write through those variables
 * rather than holding state of their own. SetDeviceBinding, SuspendReload and ResumeReload apply
 * each operation to both variables in turn, and GetMapRange turns the row Index into a one-entry
 * range.
 */
using PELTELOR.ElreVia.Core.Components;
using CmmsDevice;
using CodeBase.Helper;
using CodeBase.Mappings;
using CodeBaseUI.Controls;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using DeviceBinding.Verifiers;
using ImportExport.Attributes;
using MMS.Client.Bindings;
using MMS.Client.IEDs.Verifiers;
using MMS.Client.SCLs;
using System;
using System.Globalization;

namespace MMS.Client.IEDs.Bindings
{
    [TypeGuid("{4697626A-0C9C-4C39-91AD-892C03D19666}")]
    [DeviceBind(43512, "160E 1851", "")]
    [ConnectorBind(43512)]
    [ParametersListHeader(6010000L)]
    [DeviceExportable("IEDReport")]
    public class IedReportsBinding : IDeviceBinding, IDeviceIndexed,
        IHasMappingVariable, IPropertyReload, CodeBase.Mappings.IMapRangeable
    {
        public IedReportsBinding()
        {
            MappingVariable = AP.Deps.MappingVariableFactory.Create();
            DiagnosticVariable = AP.Deps.MappingVariableFactory.Create();
        }

        /// <summary>
        /// The ReportsVerifier attribute adds an error when this value is empty or when the
        /// service's node path lookup for it fails.
        /// </summary>
        [CustomButton]
        [ReportsVerifier]
        [ParameterBind("Report")]
        [PositionId(6010002L, (short)OutputParametersIndex.ReportParameter)]
        [VisibleInGrid]
        [Exportable]
        public string Report { get; set; }

        [PropertyDescription(ParameterSubElementName = "VariableName")]
        [MappingVariableNameVerifier(nameof(MappingVariable))]
        [PositionId(6010002L, (short)OutputParametersIndex.VarMappingParameter)]
        [VisibleInGrid]
        [Exportable]
        public string VariableName
        {
            get => MappingVariable.VariableName;
            set => MappingVariable.VariableName = value;
        }

        /// <summary>
        /// Variaveis de diagnostico
        /// </summary>
        [PropertyDescription(ParameterSubElementName = "Diagnostic")]
        [MappingVariableNameVerifier(nameof(DiagnosticVariable), AcceptEmptyValue = true)]
        [PositionId(6010002L, (short)OutputParametersIndex.VarDiagnosticMappingParameter)]
        [VisibleInGrid]
        [Exportable]
        public string DiagnosticVariableName
        {
            get => DiagnosticVariable.VariableName;
            set => DiagnosticVariable.VariableName = value;
        }

        [ParameterBind("Diagnostic")]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticVariable { get; private set; }

        /// <summary>
        /// Only the value variable's access name is exposed; the diagnostic variable's access name
        /// is not reachable through this property.
        /// </summary>
        public string AccessName
        {
            get => MappingVariable.AccessName;
            set => MappingVariable.AccessName = value;
        }

        [ParameterBind("VariableName")]
        [MappingVariableAccessProvider]
        public IMappingVariable MappingVariable { get; private set; }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; private set; }

        public int Index { get; set; }

        public void SetDeviceBinding(PELTELOR.ElreVia.Core.Objects.IMetaObject metaObject)
        {
            MetaObject = metaObject;
            MappingVariable.SetMetaObject(metaObject);
            DiagnosticVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Both variables are suspended together and resumed together, so the two calls belong in
        /// pairs around a batch of property changes.
        /// </summary>
        public void SuspendReload()
        {
            MappingVariable.SuspendPropertyReload();
            DiagnosticVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            MappingVariable.ResumePropertyReload();
            DiagnosticVariable.ResumePropertyReload();
        }

        public MapRange GetMapRange()
        {
            // The row Index is used twice, as a number and as invariant-culture text, with 0 and 1
            // as the other arguments; Index 7 gives the text "7" whatever the current culture is.
            return new MapRange(this, 0, Index, 1,
                Index.ToString(CultureInfo.InvariantCulture));
        }
    }
}
