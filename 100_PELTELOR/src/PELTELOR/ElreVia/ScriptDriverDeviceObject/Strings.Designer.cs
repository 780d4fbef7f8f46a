namespace PELTELOR.ElreVia.ScriptDriverDeviceObject {
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ScriptDriverDeviceObject.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AddressGivenWithEmptyGateway {
            get {
                return ResourceManager.GetString("AddressGivenWithEmptyGateway", resourceCulture);
            }
        }
        
        internal static string AlwaysMappingDisabledMessage {
            get {
                return ResourceManager.GetString("AlwaysMappingDisabledMessage", resourceCulture);
            }
        }
        
        internal static string AmbigousGatewayNameX0 {
            get {
                return ResourceManager.GetString("AmbigousGatewayNameX0", resourceCulture);
            }
        }
        
        internal static string CheckOfNewBusCycleTaskFailedBecauseTheIOApplicationDoesNotExistInThePrimaryProject {
            get {
                return ResourceManager.GetString("CheckOfNewBusCycleTaskFailedBecauseTheIOApplicationDoesNotExistInThePrimaryP" +
                        "roject", resourceCulture);
            }
        }
        
        internal static string DeviceID0 {
            get {
                return ResourceManager.GetString("DeviceID0", resourceCulture);
            }
        }
        
        internal static string DeviceType0 {
            get {
                return ResourceManager.GetString("DeviceType0", resourceCulture);
            }
        }
        
        internal static string DeviceVersion0 {
            get {
                return ResourceManager.GetString("DeviceVersion0", resourceCulture);
            }
        }
        
        internal static string DiagnosisCanNotBeEnabledDisabled {
            get {
                return ResourceManager.GetString("DiagnosisCanNotBeEnabledDisabled", resourceCulture);
            }
        }
        
        internal static string ExceptionWasRaisedX0 {
            get {
                return ResourceManager.GetString("ExceptionWasRaisedX0", resourceCulture);
            }
        }
        
        internal static string GateWayDriverCouldNotConvert {
            get {
                return ResourceManager.GetString("GateWayDriverCouldNotConvert", resourceCulture);
            }
        }
        
        internal static string GatewayGivenWithEmptyAddress {
            get {
                return ResourceManager.GetString("GatewayGivenWithEmptyAddress", resourceCulture);
            }
        }
        
        internal static string GatewayX0NotFound {
            get {
                return ResourceManager.GetString("GatewayX0NotFound", resourceCulture);
            }
        }
        
        internal static string GivenApplicationIsNotInTheDevice {
            get {
                return ResourceManager.GetString("GivenApplicationIsNotInTheDevice", resourceCulture);
            }
        }
        
        internal static string GivenObjectIsNoApplicationObject {
            get {
                return ResourceManager.GetString("GivenObjectIsNoApplicationObject", resourceCulture);
            }
        }
        
        internal static string GivenObjectIsNotATaskObject {
            get {
                return ResourceManager.GetString("GivenObjectIsNotATaskObject", resourceCulture);
            }
        }
        
        internal static string GivenTaskIsNotInTheIOApplication {
            get {
                return ResourceManager.GetString("GivenTaskIsNotInTheIOApplication", resourceCulture);
            }
        }
        
        internal static string InvalidAddressChannelTypeX0RequiresAddressTypeX1 {
            get {
                return ResourceManager.GetString("InvalidAddressChannelTypeX0RequiresAddressTypeX1", resourceCulture);
            }
        }
        
        internal static string InvalidAddressGenericParserMessage {
            get {
                return ResourceManager.GetString("InvalidAddressGenericParserMessage", resourceCulture);
            }
        }
        
        internal static string InvalidAddressLocationX0DoesNotMatchX1 {
            get {
                return ResourceManager.GetString("InvalidAddressLocationX0DoesNotMatchX1", resourceCulture);
            }
        }
        
        internal static string InvalidAddressNumberOfComponentsX0DoesNotMatchX1 {
            get {
                return ResourceManager.GetString("InvalidAddressNumberOfComponentsX0DoesNotMatchX1", resourceCulture);
            }
        }
        
        internal static string InvalidAddressOldAddressIsInvalid {
            get {
                return ResourceManager.GetString("InvalidAddressOldAddressIsInvalid", resourceCulture);
            }
        }
        
        internal static string InvalidAddressOverflow {
            get {
                return ResourceManager.GetString("InvalidAddressOverflow", resourceCulture);
            }
        }
        
        internal static string InvalidAddressSizeX0DoesNotMatchX1 {
            get {
                return ResourceManager.GetString("InvalidAddressSizeX0DoesNotMatchX1", resourceCulture);
            }
        }
        
        internal static string InvalidIpAddressPortString {
            get {
                return ResourceManager.GetString("InvalidIpAddressPortString", resourceCulture);
            }
        }
        
        internal static string InvalidVariableName0AfterIdentifierFound {
            get {
                return ResourceManager.GetString("InvalidVariableName0AfterIdentifierFound", resourceCulture);
            }
        }
        
        internal static string InvalidVariableNameIdentifierExpected {
            get {
                return ResourceManager.GetString("InvalidVariableNameIdentifierExpected", resourceCulture);
            }
        }
        
        internal static string InvalidVariableNameInvalidIdentifierX0 {
            get {
                return ResourceManager.GetString("InvalidVariableNameInvalidIdentifierX0", resourceCulture);
            }
        }
        
        internal static string IOApplicationCanNotBeSet {
            get {
                return ResourceManager.GetString("IOApplicationCanNotBeSet", resourceCulture);
            }
        }
        
        internal static string ModuleID0 {
            get {
                return ResourceManager.GetString("ModuleID0", resourceCulture);
            }
        }
        
        internal static string Newest {
            get {
                return ResourceManager.GetString("Newest", resourceCulture);
            }
        }
        
        internal static string NoApplicationWithTheGivenObjectGuidIsInTheDevice {
            get {
                return ResourceManager.GetString("NoApplicationWithTheGivenObjectGuidIsInTheDevice", resourceCulture);
            }
        }
        
        internal static string NoDeviceDescriptionWasFoundBecauseTheFollowingConfiguration {
            get {
                return ResourceManager.GetString("NoDeviceDescriptionWasFoundBecauseTheFollowingConfiguration", resourceCulture);
            }
        }
        
        internal static string NoDeviceWithTheFollowingIdentificationFound {
            get {
                return ResourceManager.GetString("NoDeviceWithTheFollowingIdentificationFound", resourceCulture);
            }
        }
        
        internal static string NoRepositorySourceWithTheSpecifiedName {
            get {
                return ResourceManager.GetString("NoRepositorySourceWithTheSpecifiedName", resourceCulture);
            }
        }
        
        internal static string NoSuitableParentFoundToCallUnplug {
            get {
                return ResourceManager.GetString("NoSuitableParentFoundToCallUnplug", resourceCulture);
            }
        }
        
        internal static string NoTaskWithTheGivenNameInTheIOApplication {
            get {
                return ResourceManager.GetString("NoTaskWithTheGivenNameInTheIOApplication", resourceCulture);
            }
        }
        
        internal static string NoTaskWithTheGivenObjectGuidInTheIOApplication {
            get {
                return ResourceManager.GetString("NoTaskWithTheGivenObjectGuidInTheIOApplication", resourceCulture);
            }
        }

        internal static string ScriptDriverProjectsPluginIsNotInstalled {
            get {
                return ResourceManager.GetString("ScriptDriverProjectsPluginIsNotInstalled", resourceCulture);
            }
        }
        
        internal static string TheType0IsNoKnownImplementationOf1 {
            get {
                return ResourceManager.GetString("TheType0IsNoKnownImplementationOf1", resourceCulture);
            }
        }
        
        internal static string ThisOperationNeedsAtLeastICommunicationSettings6 {
            get {
                return ResourceManager.GetString("ThisOperationNeedsAtLeastICommunicationSettings6", resourceCulture);
            }
        }
        
        internal static string ThisOperationNeedsAtLeastIDeviceObject15 {
            get {
                return ResourceManager.GetString("ThisOperationNeedsAtLeastIDeviceObject15", resourceCulture);
            }
        }
        
        internal static string UnknownModeForAlwaysUpdateVariablesMode {
            get {
                return ResourceManager.GetString("UnknownModeForAlwaysUpdateVariablesMode", resourceCulture);
            }
        }
        
        internal static string UnknownModeForDiagnosisCheckboxEnum {
            get {
                return ResourceManager.GetString("UnknownModeForDiagnosisCheckboxEnum", resourceCulture);
            }
        }
        
        internal static string UnknownModeForPlcAlwaysMappingMode {
            get {
                return ResourceManager.GetString("UnknownModeForPlcAlwaysMappingMode", resourceCulture);
            }
        }
    }
}
