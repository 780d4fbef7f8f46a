namespace Hadron
{
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente usando a classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Hadron.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AlarmsAlarmVerifier_ShouldBeArray {
            get {
                return ResourceManager.GetString("AlarmsAlarmVerifier_ShouldBeArray", resourceCulture);
            }
        }
        
        internal static string AlarmsAlarmVerifier_ShouldBeSingleVar {
            get {
                return ResourceManager.GetString("AlarmsAlarmVerifier_ShouldBeSingleVar", resourceCulture);
            }
        }
        
        internal static string AlarmsAlarmVerifier_SizeMessage {
            get {
                return ResourceManager.GetString("AlarmsAlarmVerifier_SizeMessage", resourceCulture);
            }
        }
        
        internal static string AlarmsAlarmVerifier_TypeMessage {
            get {
                return ResourceManager.GetString("AlarmsAlarmVerifier_TypeMessage", resourceCulture);
            }
        }
        
        internal static string AlarmsInputVerifier_TypeMessage {
            get {
                return ResourceManager.GetString("AlarmsInputVerifier_TypeMessage", resourceCulture);
            }
        }
        
        internal static string AlarmsSetpointVerifier_NumericLimitsMessage {
            get {
                return ResourceManager.GetString("AlarmsSetpointVerifier_NumericLimitsMessage", resourceCulture);
            }
        }
        
        internal static string AlarmsSetpointVerifier_SizeMessage {
            get {
                return ResourceManager.GetString("AlarmsSetpointVerifier_SizeMessage", resourceCulture);
            }
        }
        
        internal static string AlarmsSetpointVerifier_TypesMessage {
            get {
                return ResourceManager.GetString("AlarmsSetpointVerifier_TypesMessage", resourceCulture);
            }
        }
        
        internal static string AlarmTypeEnum_GreaterThan {
            get {
                return ResourceManager.GetString("AlarmTypeEnum_GreaterThan", resourceCulture);
            }
        }
        
        internal static string AlarmTypeEnum_LessThan {
            get {
                return ResourceManager.GetString("AlarmTypeEnum_LessThan", resourceCulture);
            }
        }
        
        internal static string Cpu_Alarms {
            get {
                return ResourceManager.GetString("Cpu_Alarms", resourceCulture);
            }
        }
        
        internal static string Cpu_GeneralParameters {
            get {
                return ResourceManager.GetString("Cpu_GeneralParameters", resourceCulture);
            }
        }
        
        internal static string Cpu_InternalPoints {
            get {
                return ResourceManager.GetString("Cpu_InternalPoints", resourceCulture);
            }
        }
        
        internal static string Cpu_Synchronism {
            get {
                return ResourceManager.GetString("Cpu_Synchronism", resourceCulture);
            }
        }
        
        internal static string CpuEngineering_PageName {
            get {
                return ResourceManager.GetString("CpuEngineering_PageName", resourceCulture);
            }
        }
        
        internal static string CpuEventsGroupAlarmNeedVariable_Message {
            get {
                return ResourceManager.GetString("CpuEventsGroupAlarmNeedVariable_Message", resourceCulture);
            }
        }
        
        internal static string CpuEventsGrouping_PageName {
            get {
                return ResourceManager.GetString("CpuEventsGrouping_PageName", resourceCulture);
            }
        }
        
        internal static string CpuEventsGroupingBinding_Inputs {
            get {
                return ResourceManager.GetString("CpuEventsGroupingBinding_Inputs", resourceCulture);
            }
        }
        
        internal static string CpuEventsRouting_PageName {
            get {
                return ResourceManager.GetString("CpuEventsRouting_PageName", resourceCulture);
            }
        }
        
        internal static string DataTypeVerifier_Message {
            get {
                return ResourceManager.GetString("DataTypeVerifier_Message", resourceCulture);
            }
        }
        
        internal static string DeviceCategory_Dnp3 {
            get {
                return ResourceManager.GetString("DeviceCategory_Dnp3", resourceCulture);
            }
        }
        
        internal static string DeviceCategory_Dnp3Ethernet {
            get {
                return ResourceManager.GetString("DeviceCategory_Dnp3Ethernet", resourceCulture);
            }
        }
        
        internal static string DeviceCategory_Dnp3EthernetClient {
            get {
                return ResourceManager.GetString("DeviceCategory_Dnp3EthernetClient", resourceCulture);
            }
        }
        
        internal static string DeviceCategory_Dnp3EthernetServer {
            get {
                return ResourceManager.GetString("DeviceCategory_Dnp3EthernetServer", resourceCulture);
            }
        }
        
        internal static string DeviceCategory_Iec61850 {
            get {
                return ResourceManager.GetString("DeviceCategory_Iec61850", resourceCulture);
            }
        }
        
        internal static string DoublePointVerifier_ElementOff {
            get {
                return ResourceManager.GetString("DoublePointVerifier_ElementOff", resourceCulture);
            }
        }
        
        internal static string DoublePointVerifier_ElementOnInput {
            get {
                return ResourceManager.GetString("DoublePointVerifier_ElementOnInput", resourceCulture);
            }
        }
        
        internal static string DoublePointVerifier_ElementOnOutput {
            get {
                return ResourceManager.GetString("DoublePointVerifier_ElementOnOutput", resourceCulture);
            }
        }
        
        internal static string DoublePointVerifier_ExpectedMapping {
            get {
                return ResourceManager.GetString("DoublePointVerifier_ExpectedMapping", resourceCulture);
            }
        }
        
        internal static string DuplicatedLogicalNodeIndex {
            get {
                return ResourceManager.GetString("DuplicatedLogicalNodeIndex", resourceCulture);
            }
        }
        
        internal static string EngeneeringVerifier_ShouldBeArray {
            get {
                return ResourceManager.GetString("EngeneeringVerifier_ShouldBeArray", resourceCulture);
            }
        }
        
        internal static string EngeneeringVerifier_ShouldBeSingleVar {
            get {
                return ResourceManager.GetString("EngeneeringVerifier_ShouldBeSingleVar", resourceCulture);
            }
        }
        
        internal static string EngineeringDataSizeVerifier_Message {
            get {
                return ResourceManager.GetString("EngineeringDataSizeVerifier_Message", resourceCulture);
            }
        }
        
        internal static string EngineeringDataTypeVerifier_Message {
            get {
                return ResourceManager.GetString("EngineeringDataTypeVerifier_Message", resourceCulture);
            }
        }
        
        internal static string EngMinVerifierAttribute_Message {
            get {
                return ResourceManager.GetString("EngMinVerifierAttribute_Message", resourceCulture);
            }
        }
        
        internal static string EventRountingCrossSettingVerifier_ErrorMessageDiffVariableName {
            get {
                return ResourceManager.GetString("EventRountingCrossSettingVerifier_ErrorMessageDiffVariableName", resourceCulture);
            }
        }
        
        internal static string EventRountingCrossSettingVerifier_ErrorMessageSameVariableName {
            get {
                return ResourceManager.GetString("EventRountingCrossSettingVerifier_ErrorMessageSameVariableName", resourceCulture);
            }
        }
        
        internal static string EventRoutingSameTypeVerifierAttribute_Message {
            get {
                return ResourceManager.GetString("EventRoutingSameTypeVerifierAttribute_Message", resourceCulture);
            }
        }
        
        internal static string EventRoutingVariableNameVerifierAttribute_Message {
            get {
                return ResourceManager.GetString("EventRoutingVariableNameVerifierAttribute_Message", resourceCulture);
            }
        }
        
        internal static string GetPouGroups_ProtGroup {
            get {
                return ResourceManager.GetString("GetPouGroups_ProtGroup", resourceCulture);
            }
        }
        
        internal static string GetPouGroups_ProtGroupInfo {
            get {
                return ResourceManager.GetString("GetPouGroups_ProtGroupInfo", resourceCulture);
            }
        }
        
        internal static string HotSwapVerifier_Message {
            get {
                return ResourceManager.GetString("HotSwapVerifier_Message", resourceCulture);
            }
        }
        
        internal static string Iec61850GenerateCode_CannotRename {
            get {
                return ResourceManager.GetString("Iec61850GenerateCode_CannotRename", resourceCulture);
            }
        }
        
        internal static string Iec61850MappingNotArrayVerifierAttribute_CanNotBeArray {
            get {
                return ResourceManager.GetString("Iec61850MappingNotArrayVerifierAttribute_CanNotBeArray", resourceCulture);
            }
        }
        
        internal static string Iec61850Server_MappingPageName {
            get {
                return ResourceManager.GetString("Iec61850Server_MappingPageName", resourceCulture);
            }
        }
        
        internal static string Iec61850ServerMappingBinding_IecVariable {
            get {
                return ResourceManager.GetString("Iec61850ServerMappingBinding_IecVariable", resourceCulture);
            }
        }
        
        internal static string Iec61850ServerMappingBinding_SourceVariable {
            get {
                return ResourceManager.GetString("Iec61850ServerMappingBinding_SourceVariable", resourceCulture);
            }
        }
        
        internal static string Iec61850VariableVerifier_MustBeIec61850VariableMessage {
            get {
                return ResourceManager.GetString("Iec61850VariableVerifier_MustBeIec61850VariableMessage", resourceCulture);
            }
        }
        
        internal static string InputDataTypeVerifierAttribute_Message {
            get {
                return ResourceManager.GetString("InputDataTypeVerifierAttribute_Message", resourceCulture);
            }
        }
        
        internal static string InputMinVerifierAttribute_Message {
            get {
                return ResourceManager.GetString("InputMinVerifierAttribute_Message", resourceCulture);
            }
        }
        
        internal static string InputVerifier_DataType {
            get {
                return ResourceManager.GetString("InputVerifier_DataType", resourceCulture);
            }
        }
        
        internal static string InputVerifier_Empty {
            get {
                return ResourceManager.GetString("InputVerifier_Empty", resourceCulture);
            }
        }
        
        internal static string InputVerifier_InvalidVariable_FullMessage {
            get {
                return ResourceManager.GetString("InputVerifier_InvalidVariable_FullMessage", resourceCulture);
            }
        }
        
        internal static string InputVerifier_InvalidVariable_ShortMessage {
            get {
                return ResourceManager.GetString("InputVerifier_InvalidVariable_ShortMessage", resourceCulture);
            }
        }
        
        internal static string InputVerifier_MultiDataType {
            get {
                return ResourceManager.GetString("InputVerifier_MultiDataType", resourceCulture);
            }
        }
        
        internal static string IPAddressSntpServerVerifier_SntpServersSameIpAddress {
            get {
                return ResourceManager.GetString("IPAddressSntpServerVerifier_SntpServersSameIpAddress", resourceCulture);
            }
        }
        
        internal static string LimitNextoRack_Message {
            get {
                return ResourceManager.GetString("LimitNextoRack_Message", resourceCulture);
            }
        }
        
        internal static string MappingsVerifier_InvalidAttributeMessage {
            get {
                return ResourceManager.GetString("MappingsVerifier_InvalidAttributeMessage", resourceCulture);
            }
        }
        
        internal static string MappingsVerifier_MustBeIec61850 {
            get {
                return ResourceManager.GetString("MappingsVerifier_MustBeIec61850", resourceCulture);
            }
        }
        
        internal static string MappingsVerifier_NotRepeatIec61850 {
            get {
                return ResourceManager.GetString("MappingsVerifier_NotRepeatIec61850", resourceCulture);
            }
        }
        
        internal static string MappingVerifier_IncompatibleType {
            get {
                return ResourceManager.GetString("MappingVerifier_IncompatibleType", resourceCulture);
            }
        }
        
        internal static string MappingVerifier_OriginTypeInvalid {
            get {
                return ResourceManager.GetString("MappingVerifier_OriginTypeInvalid", resourceCulture);
            }
        }
        
        internal static string MessageIndexZeroNotAllowed {
            get {
                return ResourceManager.GetString("MessageIndexZeroNotAllowed", resourceCulture);
            }
        }
        
        internal static string MissingLogicalDeviceMessage {
            get {
                return ResourceManager.GetString("MissingLogicalDeviceMessage", resourceCulture);
            }
        }
        
        internal static string PriorityVerifier_SynchronismSourcesSamePriority {
            get {
                return ResourceManager.GetString("PriorityVerifier_SynchronismSourcesSamePriority", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_BusExpensionNotAllowed {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_BusExpensionNotAllowed", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_ConfigurationBetween {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_ConfigurationBetween", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_ConfigurationEquals {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_ConfigurationEquals", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_ConfigurationGreaterEqual {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_ConfigurationGreaterEqual", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Dnp3ClientNotAllowed {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Dnp3ClientNotAllowed", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Dnp3ServerNotAllowed {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Dnp3ServerNotAllowed", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_FastGoose {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_FastGoose", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Iec61850ServerNotAllowed {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Iec61850ServerNotAllowed", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Interval {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Interval", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_MillisecondsUnit {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_MillisecondsUnit", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_MmsClientNotAllowed {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_MmsClientNotAllowed", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Priority {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Priority", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyEthernetInterfaceOverLiteVersion", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyObjectInNonRedundantProject", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_RedundancyProjectRequiresPowerSupplyRedundancy", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Sensitivity {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Sensitivity", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_TaskNotFound {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_TaskNotFound", resourceCulture);
            }
        }
        
        internal static string ProjectConstraintsVerifier_Watchdog {
            get {
                return ResourceManager.GetString("ProjectConstraintsVerifier_Watchdog", resourceCulture);
            }
        }
        
        internal static string ProjectWizardHadron_CreateProtTask {
            get {
                return ResourceManager.GetString("ProjectWizardHadron_CreateProtTask", resourceCulture);
            }
        }
        
        internal static string RedundancyConfiguration_UnregisteredGvl {
            get {
                return ResourceManager.GetString("RedundancyConfiguration_UnregisteredGvl", resourceCulture);
            }
        }
        
        internal static string RedundancyConfiguration_UnregisteredPou {
            get {
                return ResourceManager.GetString("RedundancyConfiguration_UnregisteredPou", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_EventsQueue {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_EventsQueue", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_ExceededError {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_ExceededError", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_InputOutputVariables {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_InputOutputVariables", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_MaximumOverhead {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_MaximumOverhead", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_MaximumOverheadError {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_MaximumOverheadError", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_SymbolicVariables {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_SymbolicVariables", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_TotalUsed {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_TotalUsed", resourceCulture);
            }
        }
        
        internal static string RedundantMemoryUtils_VarTempNotAccepted {
            get {
                return ResourceManager.GetString("RedundantMemoryUtils_VarTempNotAccepted", resourceCulture);
            }
        }
        
        internal static string RepeatedInputVariableVerifier_Message {
            get {
                return ResourceManager.GetString("RepeatedInputVariableVerifier_Message", resourceCulture);
            }
        }
        
        internal static string SntpEthernetInterfaceVerifier_Message {
            get {
                return ResourceManager.GetString("SntpEthernetInterfaceVerifier_Message", resourceCulture);
            }
        }
        
        internal static string Wizard_ProjectAlreadyExists {
            get {
                return ResourceManager.GetString("Wizard_ProjectAlreadyExists", resourceCulture);
            }
        }
    }
}
