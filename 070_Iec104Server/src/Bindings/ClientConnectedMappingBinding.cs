/*
 * Describes one IEC 104 point that a connected client exposes: an object type and information
 * object address, plus a value variable and optional counter and dead-band variables, each held in
 * its own mapping variable. The string properties for those variables read and write the mapping
 * variables directly. SetDeviceBinding forwards the meta object to all three, so it must run
 * before they are used against a project. Range and GetMapRange derive the address span from
 * ObjectAddress and the value variable's size. The nested MappingProvider gives the constant
 * verifier a view of the binding once its own SetDeviceBinding has received it.
 */
namespace Iec104.Server.Bindings
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Linq;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using CodeBase.Mappings;
	using CodeBase.Verifiers;
	using CodeBaseUI.Grid;
	using DeviceBinding;
	using DeviceBinding.Mappings;
	using DeviceBinding.Mappings.Verifiers;
	using PELTELOR.ElreVia.DeviceObject;
	using Iec104.Common;
	using Iec104.Common.Verifiers;
	using ImportExport.Attributes;
	using Iec104.Server.Bindings.Verifiers;
	using Strings = Iec104.Server.Strings;
	using AP = Iec104.Server.AP;

	/// <summary>
	/// A IEC104 mapping binding that defines a driver variable.
	/// </summary>
	[TypeGuid("{17539061-B50C-4E70-A40F-963091B6A800}")]
	[DeviceBind(Iec104ServerCommon.DeviceId, Iec104ServerCommon.ConnectedClientModuleId)]
	[ConnectorBind(Iec104ServerCommon.ConnectorInterfaceName)]
	[ParametersListHeader(Iec104ServerCommon.ConnectedClientParameterListCountId)]
	[Point(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientValueVariableOffSet, Iec104ServerCommon.ConnectedClientSizeOffSet)]
	[DeviceExportable("Iec104ServerClientMapping")]
	public sealed class ClientConnectedMappingBinding : IIec104MappingBinding, IMapRangeable, IHasMappingVariable, IPropertyReload
	{
		#region private fields & properties --------------------------------


		/// <summary>
		/// Private Class to define a constant for a mapping.
		/// </summary>
		private class MappingProvider : IConstantMappingFacade
		{
			/// <summary>
			/// Null until SetDeviceBinding runs, so every member that reads through it needs that
			/// call first.
			/// </summary>
			private ClientConnectedMappingBinding _mapping;
			/// <summary>
			/// Object types for which IsAcceptConstant returns true; membership is checked with a
			/// linear Contains.
			/// </summary>
			private static readonly int[] AcceptedObjectTypes = {
				Iec104Types.SinglePointInformation,
				Iec104Types.DoublePointInformation,
				Iec104Types.MeasuredValueNormalized,
				Iec104Types.IntegratedTotals,
				Iec104Types.MeasuredValueScaled,
				Iec104Types.MeasuredValueFloat
			};

			#region IConstantMappingFacade implementation

			public string ValueVariable { get { return _mapping.ValueVariable; } }

			public string ObjectType { get; private set; }

			public string ObjectTypeName { get { return Strings.MappingProvider_ObjectTypeName; } }

			public IMappingVariable MappingVariable { get { return _mapping.MappingVariable; } }

			public bool IsAcceptConstant
			{
				// Returns false for any ObjectType outside the six listed ones.
				get { return AcceptedObjectTypes.Contains(_mapping.ObjectType); }
			}

			public void SetDeviceBinding(IDeviceBinding deviceBinding)
			{
				// The cast throws InvalidCastException if another binding type is passed in.
				_mapping = (ClientConnectedMappingBinding) deviceBinding;
				IEnumerationValue[] values = AP.Deps.DeviceAdapterFactory.Create(_mapping.GetType()).GetPropertyDescription(deviceBinding, "ObjectType").EnumerationValues;
				// The numeric ObjectType is used as an index into the ObjectType property's
				// enumeration values, so it must lie inside that array or this throws; the entry's
				// text becomes the ObjectType shown here.
				ObjectType = values[_mapping.ObjectType].ToString();
			}

			#endregion
		}


		#endregion


		#region IIec104MappingBinding implementation

		/// <summary>
		/// All three mapping variables are created here and never replaced, since their setters are
		/// private; the value variable's flags differ from the counter and dead-band ones only in
		/// the third argument.
		/// </summary>
		public ClientConnectedMappingBinding()
		{
			MappingVariable = AP.Deps.MappingVariableFactory.Create(
				false,
				false,
				true,
				false,
				false,
				false,
				true,
				false
			);

			CounterMappingVariable = AP.Deps.MappingVariableFactory.Create(
				false,
				false,
				false,
				false,
				false,
				false,
				true,
				false
			);

			DeadBandMappingVariable = AP.Deps.MappingVariableFactory.Create(
				false,
				false,
				false,
				false,
				false,
				false,
				true,
				false
			);
		}


		#region IDeviceBinding implementation

		public IMetaObject MetaObject { get; private set; }

		#endregion


		#region IDeviceIndexed implementation

		public int Index { get; set; }

		#endregion


		#region IMappingBinding implementation

		[PropertyDescription(ParameterSubElementName = "VariableName")]
		[MappingVariableNameVerifier("MappingVariable")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientValueVariableOffSet)]
		[ConstantVerifier(typeof(MappingProvider))]
		[VisibleInGrid]
		[Exportable]
		public String ValueVariable
		{
			get { return MappingVariable.VariableName; }
			set { MappingVariable.VariableName = value; }
		}

		[ParameterBind("VariableName")]
		[MappingVariableAccessProvider]
		public IMappingVariable MappingVariable { get; private set; }

		public String AccessName
		{
			// The access name also lives on the value mapping variable, not on the binding.
			get { return MappingVariable.AccessName; }
			set { MappingVariable.AccessName = value; }
		}

		#endregion


		#region IIec104MappingBinding implementation

		[ParameterBind("Iec104Type")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientIec104TypeOffSet)]
		[VisibleInGrid]
		[Iec104TypeVerifier]
		[Exportable]
		public int ObjectType { get; set; }

		[ParameterBind("Iec104IOA")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientIec104IoaOffSet)]
		[VisibleInGrid]
		[MaxRangeVerifier]
		[Exportable]
		public int ObjectAddress { get; set; }

		[DisplayNameLocalized(typeof(Strings), "Iec104ServerMapping_Size")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientSizeOffSet)]
		[VisibleInGrid]
		[ReadOnlyProperty]
		public int Size { get { return MappingVariable.Size; } }


		[DisplayNameLocalized(typeof(Strings), "Iec104ServerMapping_Range")]
		[VisibleInGrid]
		[ReadOnlyProperty]
		public string Range
		{
			// Inclusive span: ObjectAddress 100 with Size 4 gives "100..103"; a Size of 0 or less
			// gives "-".
			get { return Size > 0 ? string.Format(CultureInfo.InvariantCulture, "{0}..{1}", ObjectAddress, ObjectAddress + Size - 1) : "-"; }
		}

		[PropertyDescription(ParameterSubElementName = "CounterVariableName")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientCounterVariableNameOffSet)]
		[MappingVariableNameVerifier("CounterMappingVariable", AcceptEmptyValue = true)]
		[VisibleInGrid]
		[CounterVerifier]
		[Exportable]
		public String CounterVariable
		{
			get { return CounterMappingVariable.VariableName; }
			set { CounterMappingVariable.VariableName = value; }
		}

		[ParameterBind("CounterVariableName")]
		[MappingVariableAccessProvider]
		public IMappingVariable CounterMappingVariable { get; private set; }

		/// <summary>
		/// Mirrors AccessName for the counter variable, as DeadBandAccessName does for the
		/// dead-band variable.
		/// </summary>
		public String CounterAccessName
		{
			get { return CounterMappingVariable.AccessName; }
			set { CounterMappingVariable.AccessName = value; }
		}

		[PropertyDescription(ParameterSubElementName = "DeadBandVariableName")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientDeadBandVariableNameOffSet)]
		[MappingVariableNameVerifier("DeadBandMappingVariable", AcceptEmptyValue = true)]
		[VisibleInGrid]
		[DeadBandVerifier]
		[Exportable]
		public String DeadBandVariable
		{
			get { return DeadBandMappingVariable.VariableName; }
			set { DeadBandMappingVariable.VariableName = value; }
		}

		[ParameterBind("DeadBandVariableName")]
		[MappingVariableAccessProvider]
		public IMappingVariable DeadBandMappingVariable { get; private set; }

		public String DeadBandAccessName
		{
			get { return DeadBandMappingVariable.AccessName; }
			set { DeadBandMappingVariable.AccessName = value; }
		}

		[ParameterBind("DeadBandType")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientDeadBandTypeOffSet)]
		[VisibleInGrid]
		[DeadBandTypeVerifier]
		[Exportable]
		public Iec104DeadBandType DeadBandType { get; set; }

		[ParameterBind("SelectRequired")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientSelectRequiredOffSet)]
		[VisibleInGrid]
        [ReadOnlyPropertyVerifier(6)]
        [ObfuscatedPropertyVerifier(6)]
		[Exportable]
		public Iec104SelectRequiredOption SelectRequired { get; set; }

		[ParameterBind("ShortPulse")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientShortPulseOffSet)]
		[VisibleInGrid]
        [ReadOnlyPropertyVerifier(7)]
        [ObfuscatedPropertyVerifier(7)]
		[Exportable]
		public int ShortPulse { get; set; }

		[ParameterBind("LongPulse")]
		[PositionId(Iec104ServerCommon.ConnectedClientFirstParameterId, Iec104ServerCommon.ConnectedClientLongPulseOffSet)]
		[VisibleInGrid]
        [ReadOnlyPropertyVerifier(8)]
        [ObfuscatedPropertyVerifier(8)]
		[LongPulseVerifier]
		[Exportable]
		public int LongPulse { get; set; }

		#endregion


		#endregion


		#region public properties -------------------------------------------

		public string MappingVariableType { get { return MappingVariable.VariableType; } }
		public string DeadBandVariableType { get { return DeadBandMappingVariable.VariableType; } }
		public string CounterVariableType { get { return CounterMappingVariable.VariableType; } }
		/// <summary>
		/// Sizes of the secondary variables, visible only inside this assembly.
		/// </summary>
		internal int DeadBandSize { get { return DeadBandMappingVariable.Size; } }
		internal int CounterSize { get { return CounterMappingVariable.Size; } }

		#endregion


		#region public methods ----------------------------------------------

		#region IMapRangeable Members

		public MapRange GetMapRange()
		{
			// The start address is ObjectAddress, the length is Size, and the Range text is the
			// label, so a zero-size mapping is labelled "-".
			return new MapRange(this, 1, ObjectAddress, Size, Range);
		}

		#endregion

		#region IDeviceBinding Members

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			// Stores the meta object and passes it to each of the three mapping variables, which
			// the other members read through.
			MetaObject = metaObject;
			MappingVariable.SetMetaObject(metaObject);
			CounterMappingVariable.SetMetaObject(metaObject);
			DeadBandMappingVariable.SetMetaObject(metaObject);
		}

		#endregion
		#region IPropertyReload

		public void SuspendReload()
		{
			// Suspends reloading on all three variables; ResumeReload resumes them in the same
			// order, so the two calls should be paired.
			MappingVariable.SuspendPropertyReload();
			CounterMappingVariable.SuspendPropertyReload();
			DeadBandMappingVariable.SuspendPropertyReload();
		}

		public void ResumeReload()
		{
			MappingVariable.ResumePropertyReload();
			CounterMappingVariable.ResumePropertyReload();
			DeadBandMappingVariable.ResumePropertyReload();
		}

		#endregion


		[SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
		public override bool Equals(object obj)
		{
			// Compares the three mapping variables first, then the scalar settings; MetaObject is
			// not compared, and Size counts only through Range.
			if (obj == null)
			{
				return false;
			}

			ClientConnectedMappingBinding other = obj as ClientConnectedMappingBinding;
			if (other == null)
			{
				return false;
			}

			if (!MappingVariable.Equals(other.MappingVariable))
			{
				return false;
			}

			if (!DeadBandMappingVariable.Equals(other.DeadBandMappingVariable))
			{
				return false;
			}

			if (!CounterMappingVariable.Equals(other.CounterMappingVariable))
			{
				return false;
			}

			if (!Index.Equals(other.Index))
			{
				return false;
			}

			if (!ObjectType.Equals(other.ObjectType))
			{
				return false;
			}

			if (!ObjectAddress.Equals(other.ObjectAddress))
			{
				return false;
			}

			// Range folds Size in: address 10 with sizes 2 and 4 gives "10..11" and "10..13", so
			// the two bindings differ.
			if (!Range.Equals(other.Range))
			{
				return false;
			}

			if (!DeadBandType.Equals(other.DeadBandType))
			{
				return false;
			}

			if (!SelectRequired.Equals(other.SelectRequired))
			{
				return false;
			}

			if (!ShortPulse.Equals(other.ShortPulse))
			{
				return false;
			}

			if (!LongPulse.Equals(other.LongPulse))
			{
				return false;
			}

			return true;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion
	}
}
