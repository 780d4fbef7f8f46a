using System;
using System.Diagnostics.CodeAnalysis;

namespace Hadron
{
	/// <summary>
	/// Classe that contains common fields and methods to CPU's.
	/// </summary>
	public static class CpuCommon
	{
		///<summary>
		///Identifica o HX3040
		///</summary>
		public const string HX3040DeviceId = "074B HX3040";
		///<summary>
		///Identifica o HX3040R
		///</summary>
		public const string HX3040RDeviceId = "074B HX3040R";
		///<summary>
		///Nome da interface de conexão do HX3040
		///</summary>
		public const string HX3040ConnectorInterfaceName = "Nexto.HX3040";
		///<summary>
		///Nome do subelemento que seta o endereço de entrada, input.
		///</summary>
		public const string InputSubelement = "Input";
		///<summary>
		///Nome do subelemento que seta o endereço da entrada, Input Access Name.
		///</summary>
		public const string InputAccessNameSubelement = "InputAccessName";
		///<summary>
		///Help File.
		///</summary>
		public const string HelpFile = "Veltebex.Hadron.chm";
		///<summary>
		/// Parameter id Time Zone.
		///</summary>
		public const long TimeZoneParameterId = 2147605042L;
		///<summary>
		/// Offset to access Time Zone.
		///</summary>
		public const short TimeZoneOffset = 0;
		///<summary>
		///Parameter id IRIGB.
		///</summary>
		public const long IrigBParameterId = 2147484933;
		///<summary>
		///Subelement name IRIGB service enable disable.
		///</summary>
		public const string IrigBServiceEnableDisableSubelement = "IRIGB_SERVICE_ENABLE_DISABLE";
		///<summary>
		///Subelement name IRIGB priority.
		///</summary>
		public const string IrigBPrioritySubelement = "PRIORITY";
		///<summary>
		///Subelement name IRIGB Synchronization time out.
		///</summary>
		public const string IrigBSyncTimeOutSubelement = "IRIGB_SYNC_TIMEOUT";
		///<summary>
		///Offset to access IRIGB service enable disable.
		///</summary>
		public const short IrigBServiceEnableDisableOffset = 0;
		///<summary>
		///Offset to access IRIGB priority.
		///</summary>
		public const short IrigBPriorityOffset = 1;
		///<summary>
		///Offset to access IRIGB time out.
		///</summary>
		public const short IrigBSyncTimeOutOffset = 2;
		///<summary>
		///Parameter id Control Center Configuration.
		///</summary>
		public const long ControlCenterConfigurationParameterId = 2147484934L;
		///<summary>
		///Subelement name Control Center service enable disable.
		///</summary>
		public const string ControlCenterServiceEnableDisableSubelement = "SERVICE_ENABLE_DISABLE";
		///<summary>
		///Subelement name Control Center priority.
		///</summary>
		public const string ControlCenterPrioritySubelement = "PRIORITY";
		///<summary>
		///Offset to access Control Center service enable disable.
		///</summary>
		public const short ControlCenterServiceEnableDisableOffset = 0;
		///<summary>
		///Offset to access Control Center priority.
		///</summary>
		public const short ControlCenterPriorityOffset = 1;
		///<summary>
		///Parameter id SNTP.
		///</summary>
		public const long SntpParameterId = 2147484929;
		///<summary>
		///Subelement name Sntp TimeZone.
		///</summary>
		public const string SntpTimeZoneSubelement = "TIMEZONE";
		///<summary>
		///Subelement name Sntp service enable disable.
		///</summary>
		public const string SntpServiceEnableDisableSubelement = "SNTP_SERVICE_ENABLE_DISABLE";
		///<summary>
		///Subelement name SNTP priority.
		///</summary>
		public const string SntpPrioritySubelement = "PRIORITY";
		///<summary>
		///Subelement name SNTP Ethernet interface.
		///</summary>
		public const string SntpEthernetInterfaceSubelement = "ETHERNET_INTERFACE";
		///<summary>
		///Subelement name SNTP period for SntpSyn.
		///</summary>
		public const string SntpPeriodForSntpSynSubelement = "PERIOD_FOR_SNTP_SYNCHRONIZATION";
		///<summary>
		///Subelement name of SNTP minimum of error before clock update.
		///</summary>
		public const string SntpMinErrorBeforeClockUpdateSubelement = "MIN_ERROR_BEFORE_CLOCK_UPDATE";
		///<summary>
		///Subelement name SNTP number of retries.
		///</summary>
		public const string SntpMaxNumberRetriesSubelement = "MAX_NUMBER_OF_RETRIES";
		///<summary>
		///Subelement name SNTP IP of the first server.
		///</summary>
		public const string SntpIPFirstSntpServerSubelement = "IP_ADD_OF_FIRST_SNTP_SERVER";
		///<summary>
		///Subelement name SNTP IP of the second server.
		///</summary>
		public const string SntpIPSecondSntpServerSubelement = "IP_ADD_OF_SECOND_SNTP_SERVER";
		///<summary>
		/// Offset to access Sntp Time Zone.
		///</summary>
		public const short SntpTimeZoneOffset = 0;
		///<summary>
		///Offset to access SNTP service enable disable.
		///</summary>
		public const short SntpServiceEnableDisableOffset = 1;
		///<summary>
		///Offset to access SNTP priority.
		///</summary>
		public const short SntpPriorityOffset = 2;
		///<summary>
		///Offset to access SNTP Ethernet interface.
		///</summary>
		public const short SntpEthernetInterfaceOffset = 3;
		///<summary>
		///Offset to access SNTP Period for SntpSynchronization.
		///</summary>
		public const short SntpPeriodForSntpSynOffset = 4;
		///<summary>
		///Offset to access SNTP Minimum of error before clock update.
		///</summary>
		public const short SntpMinErrorBeforeClockUpdateOffset = 5;
		///<summary>
		///Offset to access SNTP Number of Retries.
		///</summary>
		public const short SntpMaxNumberRetriesOffset = 6;
		///<summary>
		///Offset to access SNTP IP of the first server.
		///</summary>
		public const short SntpIPFirstSntpServerOffset = 7;
		///<summary>
		///Offset to access SNTP IP of the second server.
		///</summary>
		public const short SntpIPSecondSntpServerOffset = 8;
		///<summary>
		///Parameter id PTP.
		///</summary>
		public const long PtpParameterId = 2147484935;
		///<summary>
		///Subelement name PTP service enable disable.
		///</summary>
		public const string PtpServiceEnableDisableSubelement = "PTP_SERVICE_ENABLE_DISABLE";
		///<summary>
		///Subelement name PTP priority.
		///</summary>
		public const string PtpPrioritySubelement = "PRIORITY";
		///<summary>
		///Subelement name PTP Ethernet interface.
		///</summary>
		public const string PtpEthernetInterfaceSubelement = "ETHERNET_INTERFACE";
		///<summary>
		///Offset to access PTP service enable disable.
		///</summary>
		public const short PtpServiceEnableDisableOffset = 0;
		///<summary>
		///Offset to access PTP priority.
		///</summary>
		public const short PtpPriorityOffset = 1;
		///<summary>
		///Offset to access PTP Ethernet interface.
		///</summary>
		public const short PtpEthernetInterfaceOffset = 2;
		///<summary>
		///Group id da lista de parametros de sincronismo do Hx6000.
		///</summary>
		public const int SynchronismParametersGroupId = 1;
		///<summary>
		///Parameter id start App After Watchdog.
		///</summary>
		public const long StartAppAfterWatchdogParameterId = 2147483712L;
		///<summary>
		///Parameter id hot-swap.
		///</summary>
		public const long HotSwapParameterId = 2147483744L;
		///<summary>
		///Id do grupo de parâmetros gerais da CPU
		///</summary>
		public const int GeneralParametersGroupId = 0;
		///<summary>
		///Parameter id InternalPoints ListCount.
		///</summary>
		public const long InternalPointsParameterListCountId = 2147485040L;
		///<summary>
		///Parameter id da primeira variavel.
		///</summary>
		public const long InternalPointsFirstParameterId = 2147485042L;
		/// <summary>
		/// Subelement name Variable Name.
		/// </summary>
		public const string VariableNameSubelement = "VariableName";
		/// <summary>
		/// Subelement name Access Name.
		/// </summary>
		public const string AccessNameSubelement = "AccessName";

		/// <summary>
		/// Offset to access Variable Name.
		/// </summary>
		public const short InternalPointsVariableNameOffSet = 0;
		/// <summary>
		/// Offset to access the quality byte..
		/// </summary>
		public const short InternalPointsQualityOffSet = 2;
		/// <summary>
		/// Offset to access the InternalPoints size.
		/// </summary>
		public const short InternalPointsSizeOffSet = 1;
    /// <summary>
    /// Subelement name Quality Variable Name.
    /// </summary>
    public const string QualityVariableNameSubelement = "QualityVariableName";
    /// <summary>
		/// Offset to access alarms Input.
		/// </summary>
		public const short AlarmsInputOffSet = 0;
		/// <summary>
		/// Offset to access the alarms type.
		/// </summary>
		public const short AlarmsTypeOffSet = 1;
		/// <summary>
		/// Offset to access the alarms setpoint.
		/// </summary>
		public const short AlarmsSetpointOffSet = 2;
		/// <summary>
		/// Offset to access the alarms alarm.
		/// </summary>
		public const short AlarmsAlarmOffSet = 3;
		/// <summary>
		/// Offset to access the alarms size.
		/// </summary>
		public const short AlarmsInputSizeOffSet = 4;
		///<summary>
		///Parameter id Alarms ListCount.
		///</summary>
		public const long AlarmsParameterListCountId = 2147545040L;
		///<summary>
		///Parameter id da primeira variavel.
		///</summary>
		public const long AlarmsFirstParameterId = AlarmsParameterListCountId + 2;
		///<summary>
		/// Subelement name Alarm.
		///</summary>
		public const string AlarmSubelement = "Alarm";
		/// <summary>
		/// Subelement name Alarm Type.
		/// </summary>
		public const string TypeSubelement = "AlarmType";
		/// <summary>
		/// Subelement name Alarm Setpoint.
		/// </summary>
		public const string SetpointSubelement = "Setpoint";
		/// <summary>
		/// Subelement name Alarm SetpointAccessName.
		/// </summary>
		public const string SetpointAccessNameSubelement = "SetpointAccessName";

		///<summary>
		///Parameter id Engineering.
		///</summary>
		public const long EngineeringParameterListHeaderId = 2147515040L;
		///<summary>
		///Parameter id da primeira variavel.
		///</summary>
		public const long EngineeringFirstMappingParameterId = 2147515042L;
		/// <summary>
		/// Offset to access engineering Input.
		/// </summary>
		public const short EngInputOffSet = 1;
		/// <summary>
		/// Subelement name Engineering.
		/// </summary>
		public const string EngineeringSubelement = "Engineering";
		/// <summary>
		/// Offset to access engineering engineering.
		/// </summary>
		public const short EngineeringOffSet = 2;
		/// <summary>
		/// Subelement name Engineering Access Name.
		/// </summary>
		public const string EngineeringAccessNameSubelement = "EngineeringAccessName";
		/// <summary>
		/// Offset to access engineering InputMin.
		/// </summary>
		public const short InputMinOffSet = 3;
		/// <summary>
		/// Subelement name InputMin.
		/// </summary>
		public const string InputMinSubelement = "InputMin";
		/// <summary>
		/// Offset to access engineering InputMax.
		/// </summary>
		public const short InputMaxOffSet = 4;
		/// <summary>
		/// Subelement name InputMax.
		/// </summary>
		public const string InputMaxSubelement = "InputMax";
		/// <summary>
		/// Offset to access the EngMin's value.
		/// </summary>
		public const short EngMinOffSet = 5;
		/// <summary>
		/// Subelement name to EngMin..
		/// </summary>
		public const string EngMinSubelement = "EngMin";
		/// <summary>
		/// Offset to access the EngMax's value.
		/// </summary>
		public const short EngMaxOffSet = 6;
		/// <summary>
		/// Subelement name to EngMax.
		/// </summary>
		public const string EngMaxSubelement = "EngMax";
		/// <summary>
		/// Offset to access the Engineering size.
		/// </summary>
		public const short EngineeringInputSizeOffSet = 7;

		/// <summary>
		/// Identificador da lista de parâmetros de roteamento de eventos
		/// </summary>
		public const long EventsRoutingParameterListHeaderId = 2147585042L;

		/// <summary>
		/// Identificador do primeiro mapeamento na lista de roteamento de eventos
		/// </summary>
		public const long EventsRoutingFirstMappingParameterId = 2147585044L;

		/// <summary>
		/// Identificador da lista de parâmetros de grupamento de eventos
		/// </summary>
		public const long EventsGroupingParameterListHeaderId = 2147575040L;

		/// <summary>
		/// Identificador da lista do primeiro mapeamento na lista de grupamento de eventos
		/// </summary>
		public const long EventsGroupingFirstMappingParameterId = 2147575042L;

		/// <summary>
		/// Identificador do parâmetro do alarme de grupamento de eventos
		/// </summary>
		public const long EventsGroupingAlarmParameterId = 2147605040L;

		/// <summary>
		/// Identificador do parâmetro do access name do alarme de grupamento de eventos
		/// </summary>
		public const long EventsGroupingAlarmAccessNameParameterId = 2147605041L;

		/// <summary>
		/// Nome do subelemento que contém o nome do nome da variável.
		/// </summary>
		public const string EventsGroupingVariableNameSubelement = "VariableName";

		/// <summary>
		/// Nome do subelemento que contém o nome do access name da variável.
		/// </summary>
		public const string EventsGroupingVariableAccessNameSubelement = "VariableAccessName";

		/// <summary>
		/// Nome do subelemento que contém o valor da qualidade na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingQualitySubelement = "Quality";

		/// <summary>
		/// Nome do subelemento que contém o valor do tipo de operador na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingQualityGroupingLogicSubelement = "QualityGroupingLogic";

		/// <summary>
		/// Nome do subelemento que contém o nome do access name do campo de qualidade de evento na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingQualityAccessNameSubelement = "QualityAccessName";

		/// <summary>
		/// Nome do subelemento que contém o valor do delay na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingMaximumDelaySubelement = "MaximumDelay";

		/// <summary>
		/// Nome do subelemento que contém o valor da entrada na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingInputSubelement = "Input";

		/// <summary>
		/// Nome do subelemento que contém o nome do access name da entrada na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingInputAccessNameSubelement = "InputAccessName";

		/// <summary>
		/// Nome do subelemento que contém a quantidade de entradas na lista de grupamento de eventos.
		/// </summary>
		public const string EventsGroupingInputCountSubelement = "InputCount";

		/// <summary>
		/// Deslocamento em bytes para o nome da variável na lista de grupamento de eventos.
		/// </summary>
		public const short EventGroupingVariableNameOffSet = 1;

		/// <summary>
		/// Deslocamento em bytes para a qualidade na lista de grupamento de eventos.
		/// </summary>
		public const short EventGroupingQualityOffSet = 2;

		/// <summary>
		/// Deslocamento em bytes para o delay de espera na lista de grupamento de eventos.
		/// </summary>
		public const short EventGroupingMaximumDelayOffSet = 3;

		/// <summary>
		/// Deslocamento em bytes para a entrada na lista de grupamento de eventos.
		/// </summary>
		public const short EventGroupingInputOffSet = 4;

		/// <summary>
		/// Deslocamento em bytes para o tamanho do grupo de variaveis de evento na lista de grupamento de eventos.
		/// </summary>
		public const short EventGroupingSizeOffSet = 4;

		/// <summary>
		/// Deslocamento em bytes para  operador na lista de grupamento de eventos.
		/// </summary>
		public const short EventGroupingsQualityGroupingLogicOffSet = 37;

		/// <summary>
		/// Deslocamentos para as variáveis de entrada do evento na lista de roteamento de eventos.
		/// </summary>
		public const short EventRoutingInputVariableNameOffSet = 1;

		/// <summary>
		/// Deslocamentos para as variáveis de saída do evento na lista de roteamento de eventos.
		/// </summary>
		public const short EventRoutingOutputVariableNameOffSet = 2;

		/// <summary>
		/// Nome do subelemento que contém o nome da variável de entrada do evento.
		/// </summary>
		public const string EventsRoutingInputVariableNameSubelement = "InputVariableName";

		/// <summary>
		/// Nome do subelemento que contém o nome da variável de saída do evento.
		/// </summary>
		public const string EventsRoutingOutputVariableNameSubelement = "OutputVariableName";
	}
}
