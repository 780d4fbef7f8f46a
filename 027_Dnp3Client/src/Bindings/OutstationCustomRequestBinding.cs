/*
 * Binds one custom request row of an outstation (grid header 40000): object variation, qualifier,
 * start, stop or count, polling period and a diagnostic variable. The parameter named "Qualifier"
 * is bound to QualifierDD, a width-specific form computed from Qualifier and the numeric fields.
 * Qualifier is the grid value that users edit. Verifiers on Start, Stop and Count are keyed by
 * sub-indices 3, 4 and 5 and respond to the selected Qualifier. Reload of the diagnostic variable
 * can be suspended and resumed through IPropertyReload.
 */
using System;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using ImportExport.Attributes;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Dnp3.Client.Bindings.Verifiers;
using CodeBase.Verifiers;

namespace Dnp3.Client.Bindings
{
    [TypeGuid("{4C4ECA62-AD0B-4896-8641-E9186DAF54BE}")]
    [DeviceBind("1026 8002", "0")]
    [ConnectorBind("Pelrito.DNP3_CLIENT")]
    [ParametersListHeader(40000L)]
    [DeviceExportable("DnpClientOutstationCustomRequest")]
    public sealed class OutstationCustomRequestBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
    {
        /// <summary>
        /// The largest value that fits the 8-bit qualifier forms, which is 255.
        /// </summary>
        private const int Max8BitsIntValue = byte.MaxValue;
        public OutstationCustomRequestBinding()
        {
            this.DiagnosticMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
        }

        public IMetaObject MetaObject { get; private set; }
        public int Index { get; set; }

        [ParameterBind("ObjectVariation")]
        [VisibleInGrid]
        [PositionId(40002L, 1)]
        [Exportable]
        public int ObjectVariation { get; set; }

        [ParameterBind("Qualifier")]
        public Dnp3QualifierDD QualifierDD
        {
            // Picks the width from the current values. Range is 8-bit only when both Start and
            // Stop are at most 255, and Count is 8-bit when Count is at most 255. Any other
            // Qualifier yields All. Example: Range with Start 10 and Stop 300 gives Range16Bits,
            // and Count 200 gives Count8Bits.
            get
            {
                var val = Dnp3QualifierDD.All;
				if (this.Qualifier == Dnp3Qualifier.Range)
				{
					if (this.Start <= Max8BitsIntValue && this.Stop <= Max8BitsIntValue)
						val = Dnp3QualifierDD.Range8Bits;
					else
						val = Dnp3QualifierDD.Range16Bits;
				}
				if (this.Qualifier == Dnp3Qualifier.Count)
				{
					if (this.Count <= Max8BitsIntValue)
						val = Dnp3QualifierDD.Count8Bits;
					else
						val = Dnp3QualifierDD.Count16Bits;
				}
                return val;
            }
            // Collapses the width back into Qualifier. The width itself is not stored, so the next
            // read recomputes it from Start, Stop and Count. A value that matches none of the
            // three checks leaves Qualifier unchanged.
            set
            {
				if (value == Dnp3QualifierDD.All)
					this.Qualifier = Dnp3Qualifier.All;
				if (value == Dnp3QualifierDD.Range8Bits || value == Dnp3QualifierDD.Range16Bits)
					this.Qualifier = Dnp3Qualifier.Range;
				if (value == Dnp3QualifierDD.Count8Bits || value == Dnp3QualifierDD.Count16Bits)
					this.Qualifier = Dnp3Qualifier.Count;
            }
        }

        [PositionId(40002L, 2)]
        [PropertyDescription(ParameterSubElementName = "Qualifier")]
        [VisibleInGrid]
        [QualifierVerifier]	
        [Exportable]
        public Dnp3Qualifier Qualifier { get; set; }

        [ParameterBind("Start")]
        [VisibleInGrid]
        [ObfuscatedPropertyVerifier(3)]
        [ReadOnlyPropertyVerifier(3)]
        [PositionId(40002L, 3)]
        [Exportable]
        public int Start { get; set; }

        [ParameterBind("Stop")]
        [VisibleInGrid]
        [RangeStopVerifier]
        [ObfuscatedPropertyVerifier(4)]
        [ReadOnlyPropertyVerifier(4)]
        [PositionId(40002L, 4)]
        [Exportable]
        public int Stop { get; set; }

        [ParameterBind("Count")]
        [VisibleInGrid]
        [ObfuscatedPropertyVerifier(5)]
        [ReadOnlyPropertyVerifier(5)]
        [PositionId(40002L, 5)]
        [Exportable]
        public int Count { get; set; }

        [ParameterBind("Period")]
        [VisibleInGrid]
        [PositionId(40002L, 6)]
        [Exportable]
        public int Polling { get; set; }

        [PropertyDescription(ParameterSubElementName = "Diagnostic")]
        [MappingVariableNameVerifier("DiagnosticMappingVariable", AcceptEmptyValue = true)]
        [DiagnosticsVerifier(40002L, 7)]
        [PositionId(40002L, 7)]
        [VisibleInGrid]
        [Exportable]
        public string DiagnosticVariable
        {
            get
            {
                return this.DiagnosticMappingVariable.VariableName;
            }

            set
            {
                this.DiagnosticMappingVariable.VariableName = value;
            }
        }

        public string DiagnosticAccessName
        {
            get
            {
                return this.DiagnosticMappingVariable.AccessName;
            }

            set
            {
                this.DiagnosticMappingVariable.AccessName = value;
            }
        }

        [ParameterBind("Diagnostic")]
        [MappingVariableAccessProvider]
        public IMappingVariable DiagnosticMappingVariable { get; private set; }

        /// <summary>
        /// Attaches the meta object to the diagnostic variable that the constructor created.
        /// </summary>
        public void SetDeviceBinding(IMetaObject metaObject)
        {
            this.MetaObject = metaObject;
            this.DiagnosticMappingVariable.SetMetaObject(metaObject);
        }

        /// <summary>
        /// Suspend and resume only forward to the diagnostic variable, which is the only mapping
        /// variable in this class.
        /// </summary>
        public void SuspendReload()
        {
            this.DiagnosticMappingVariable.SuspendPropertyReload();
        }

        public void ResumeReload()
        {
            this.DiagnosticMappingVariable.ResumePropertyReload();
        }
    }
}
