using System.Diagnostics.CodeAnalysis;

namespace Hadron
{
	/// <summary>
	/// Contains common fields and methods to IO Module's
	/// </summary>
	public static class IOCommon
	{
		/// <summary>
		/// Class that contains common fields and methods to HX1100
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX1100
		{
			///<summary>
			///Identifica o HX1100
			///</summary>
			public const string DeviceId = "074B HX1100";
			///<summary>
			///Parameter id input event mask.
			///</summary>
			public const long InputEventMaskParametersParameterId = 1627394064;
			///<summary>
			///Parameter id filter mask.
			///</summary>
			public const long InputFilterMaskParametersParameterId = 1627394065;
			///<summary>
			///Parameter id digital filter.
			///</summary>
			public const long InputFilterTimeConstantParametersParameterId = 1627394066;
			///<summary>
			/// Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 33554434L;
			///<summary>
			/// Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 4;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX1120
		/// </summary>
		public static class HX1120
		{
			///<summary>
			///Identifica o HX1120
			///</summary>
			public const string DeviceId = "074B HX1120";
			///<summary>
			///Parameter id input event mask.
			///</summary>
			public const long InputEventMaskParametersParameterId = 1627394064;
			///<summary>
			///Parameter id filter mask.
			///</summary>
			public const long InputFilterMaskParametersParameterId = 1627394065;
			///<summary>
			///Parameter id digital filter.
			///</summary>
			public const long InputFilterTimeConstantParametersParameterId = 1627394066;
			///<summary>
			/// Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 33554434L;
			///<summary>
			/// Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 4;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX2200
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX2200
		{
			///<summary>
			///Identifica o HX2200
			///</summary>
			public const string DeviceId = "074B HX2200";
			///<summary>
			///Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 16777218L;
			///<summary>
			///Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 2;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX2300
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX2300
		{
			///<summary>
			///Identifica o HX2300
			///</summary>
			public const string DeviceId = "074B HX2300";
			///<summary>
			///Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 16777218L;
			///<summary>
			///Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 2;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX2320
		/// </summary>
		public static class HX2320
		{
			///<summary>
			///Identifica o HX2320
			///</summary>
			public const string DeviceId = "074B HX2320";
			///<summary>
			///Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 16777218L;
			///<summary>
			///Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 2;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX6000
		/// </summary>
		public static class HX6000
		{
			///<summary>
			///Identifica o HX6000
			///</summary>
			public const string DeviceId = "074B HX6000";
			///<summary>
			///Parameter id noise suppression filter.
			///</summary>
			public const long NoiseSuppressionFilterParameterId = 1627394048;
			///<summary>
			///Offset to access the inputs parameters.
			///</summary>
			public const long ParametersInputOfset = 10;
			///<summary>
			///Parameter id input_00_type.
			///</summary>
			public const long Input00TypeParameterId = 1627394049;
			///<summary>
			///Parameter id input_00_min_value.
			///</summary>
			public const long Input00MinValueParameterId = 1627394050;
			///<summary>
			///Parameter id input_00_max_value.
			///</summary>
			public const long Input00MaxValueParameterId = 1627394051;
			///<summary>
			///Parameter id input_00_digital_filter.
			///</summary>
			public const long Input00DigitalFilterParameterId = 1627394052;
			///<summary>
			///Parameter id input_00_open_loop_value.
			///</summary>
			public const long Input00OpenLoopValueParameterId = 1627394053;
			///<summary>
			///Parameter id input_00_alarms_enabled.
			///</summary>
			public const long Input00AlarmsEnabledParameterId = 1627394054;
			///<summary>
			///Parameter id input_00_alarms_high_high.
			///</summary>
			public const long Input00AlarmsHighHighParameterId = 1627394055;
			///<summary>
			///Parameter id input_00_alarms_high.
			///</summary>
			public const long Input00AlarmHighParameterId = 1627394056;
			///<summary>
			///Parameter id input_00_alarms_low.
			///</summary>
			public const long Input00AlarmLowParameterId = 1627394057;
			///<summary>
			///Parameter id input_00_alarms_low_low.
			///</summary>
			public const long Input00AlarmLowLowParameterId = 1627394058;
			///<summary>
			///Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 33554434L;
			///<summary>
			///Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 32;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX6020
		/// </summary>
		public static class HX6020
		{
			///<summary>
			///Identifica o HX6020
			///</summary>
			public const string DeviceId = "074B HX6020";
			///<summary>
			///Parameter id noise suppression filter.
			///</summary>
			public const long NoiseSuppressionFilterParameterId = 1627394048;
			///<summary>
			///Parameter id temperature unit.
			///</summary>
			public const long TemperatureUnitParameterId = 1627394049;
			///<summary>
			///Offset to access the inputs parameters.
			///</summary>
			public const long ParametersInputOfset = 8;
			///<summary>
			///Parameter id input_00_type.
			///</summary>
			public const long Input00TypeParameterId = 1627394050;
			///<summary>
			///Parameter id input_00_wire_config.
			///</summary>
			public const long Input00WireConfigParameterId = 1627394051;
			///<summary>
			///Parameter id input_00_digital_filter.
			///</summary>
			public const long Input00DigitalFilterParameterId = 1627394052;
			///<summary>
			///Parameter id input_00_alarms_enabled.
			///</summary>
			public const long Input00AlarmsEnabledParameterId = 1627394053;
			///<summary>
			///Parameter id input_00_alarms_high_high.
			///</summary>
			public const long Input00AlarmsHighHighParameterId = 1627394054;
			///<summary>
			///Parameter id input_00_alarms_high.
			///</summary>
			public const long Input00AlarmHighParameterId = 1627394055;
			///<summary>
			///Parameter id input_00_alarms_low.
			///</summary>
			public const long Input00AlarmLowParameterId = 1627394056;
			///<summary>
			///Parameter id input_00_alarms_low_low.
			///</summary>
			public const long Input00AlarmLowLowParameterId = 1627394057;
			///<summary>
			///Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 33554434L;
			///<summary>
			///Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 8;
		}

		/// <summary>
		/// Class that contains common fields and methods to HX6065
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX6065
		{
			///<summary>
			///Identifica o HX6065
			///</summary>
			public const string DeviceId = "074B HX6065";
			///<summary>
			///Parameter id wire configuration.
			///</summary>
			public const long WireConfigurationParameterId = 1627394048;
			///<summary>
			///Parameter id calculation window for control voltage.
			///</summary>
			public const long CalculationWindowForControlVoltageParameterId = 1627394049;
			///<summary>
			///Parameter id number of cycles of the calculation window.
			///</summary>
			public const long CyclesOfCalculationWindowParameterId = 1627394050;
			///<summary>
			///Parameter id transient sampling frequency.
			///</summary>
			public const long TransientsSamplingFrequencyParameterId = 1627394051;
			///<summary>
			///Parameter id period of transients before event.
			///</summary>
			public const long PeriodTransientsBeforeEventParameterId = 1627394052;
			///<summary>
			///Parameter id cycles of transients after event.
			///</summary>
			public const long CyclesTransientsAfterEventParameterId = 1627394053;
			///<summary>
			///Offset to access the inputs parameters.
			///</summary>
			public const long ParametersInputOffset = 4;
			///<summary>
			///Parameter id input_00_type.
			///</summary>
			public const long Input00TypeParameterId = 1627394054;
			///<summary>
			///Parameter id input_00_transformer_ratio.
			///</summary>
			public const long Input00TransformerRatioParameterId = 1627394055;
			///<summary>
			///Parameter id input_00_detection_registering_transients.
			///</summary>
			public const long Input00DetectionRegisteringTransientsParameterId = 1627394056;
			///<summary>
			///Parameter id input_00_transients_detection_threshold.
			///</summary>
			public const long Input00TransientsDetectionThresholdParameterId = 1627394057;
			///<summary>
			///Offset to access the outputs parameters.
			///</summary>
			public const long ParametersOutputOffset = 1;
			///<summary>
			///Parameter id output_10_type.
			///</summary>
			public const long Output10TypeParameterId = 1627394086;
			///<summary>
			///Id do primeiro parametro dos mapeamentos.
			///</summary>
			public const long FirstMappingId = 16777218L;
			///<summary>
			///Intervalo de ids dos mapeamentos.
			///</summary>
			public const long MappingIdRange = 16777217 + 54;
		}

		/// <summary>
		/// HX8300 Output Module Common fields.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX8300
		{
			///<summary>
			///Device Id.
			///</summary>
			public const string DeviceId = "074B HX8300";
			///<summary>
			///FirstMappingId.
			///</summary>
			public const long FirstMappingId = 0x2000002;
			///<summary>
			///MappingIdRange.
			///</summary>
			public const long MappingIdRange = 1;
		}

		/// <summary>
		/// HX8305 Output Module Common fields.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX8305
		{
			///<summary>
			///Device Id.
			///</summary>
			public const string DeviceId = "074B HX8305";
			///<summary>
			///FirstMappingId.
			///</summary>
			public const long FirstMappingId = 0x2000002L;
			///<summary>
			///MappingIdRange.
			///</summary>
			public const long MappingIdRange = 1;
		}

		/// <summary>
		/// HX8320 Output Module Common fields.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX8320
		{
			///<summary>
			///Device Id.
			///</summary>
			public const string DeviceId = "074B HX8320";
			///<summary>
			///FirstMappingId.
			///</summary>
			public const long FirstMappingId = 33554434L;
			///<summary>
			///MappingIdRange.
			///</summary>
			public const long MappingIdRange = 1;
		}

		/// <summary>
		/// HX8325 Output Module Common fields.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible", Justification = "This implementation is appropriate for us here.")]
		public static class HX8325
		{
			///<summary>
			///Device Id.
			///</summary>
			public const string DeviceId = "074B HX8325";
			///<summary>
			///FirstMappingId.
			///</summary>
			public const long FirstMappingId = 33554434;
			///<summary>
			///MappingIdRange.
			///</summary>
			public const long MappingIdRange = 1;
		}
	}
}
