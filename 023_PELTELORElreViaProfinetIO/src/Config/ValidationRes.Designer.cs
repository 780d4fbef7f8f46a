namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ValidationRes
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ValidationRes()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.Config.ValidationRes", typeof(ValidationRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ErrorDuplicateIP
        {
            get
            {
                return ResourceManager.GetString("ErrorDuplicateIP", resourceCulture);
            }
        }

        internal static string ErrorDuplicateStationName
        {
            get
            {
                return ResourceManager.GetString("ErrorDuplicateStationName", resourceCulture);
            }
        }

        internal static string ErrorDuplicateStationNameR
        {
            get
            {
                return ResourceManager.GetString("ErrorDuplicateStationNameR", resourceCulture);
            }
        }

        internal static string ErrorFSUandMRP
        {
            get
            {
                return ResourceManager.GetString("ErrorFSUandMRP", resourceCulture);
            }
        }

        internal static string ErrorInvalidBusCycleTime
        {
            get
            {
                return ResourceManager.GetString("ErrorInvalidBusCycleTime", resourceCulture);
            }
        }

        internal static string ErrorInvalidPhase
        {
            get
            {
                return ResourceManager.GetString("ErrorInvalidPhase", resourceCulture);
            }
        }

        internal static string ErrorInvalidWatchdog
        {
            get
            {
                return ResourceManager.GetString("ErrorInvalidWatchdog", resourceCulture);
            }
        }

        internal static string ErrorMaxInputLength
        {
            get
            {
                return ResourceManager.GetString("ErrorMaxInputLength", resourceCulture);
            }
        }

        internal static string ErrorMaxIODataLength
        {
            get
            {
                return ResourceManager.GetString("ErrorMaxIODataLength", resourceCulture);
            }
        }

        internal static string ErrorMaxNumberOfSubmodules
        {
            get
            {
                return ResourceManager.GetString("ErrorMaxNumberOfSubmodules", resourceCulture);
            }
        }

        internal static string ErrorMaxOutputLength
        {
            get
            {
                return ResourceManager.GetString("ErrorMaxOutputLength", resourceCulture);
            }
        }

        internal static string ErrorNetXDPMSize
        {
            get
            {
                return ResourceManager.GetString("ErrorNetXDPMSize", resourceCulture);
            }
        }

        internal static string ErrorNoEthernetInterfaceR
        {
            get
            {
                return ResourceManager.GetString("ErrorNoEthernetInterfaceR", resourceCulture);
            }
        }

        internal static string ErrorPhaseBusCycle
        {
            get
            {
                return ResourceManager.GetString("ErrorPhaseBusCycle", resourceCulture);
            }
        }

        internal static string ErrorSendClock
        {
            get
            {
                return ResourceManager.GetString("ErrorSendClock", resourceCulture);
            }
        }

        internal static string ErrorSendCycle
        {
            get
            {
                return ResourceManager.GetString("ErrorSendCycle", resourceCulture);
            }
        }

        internal static string ErrorSendIntervalController
        {
            get
            {
                return ResourceManager.GetString("ErrorSendIntervalController", resourceCulture);
            }
        }

        internal static string ErrorSlaveIPNotInRange
        {
            get
            {
                return ResourceManager.GetString("ErrorSlaveIPNotInRange", resourceCulture);
            }
        }

        internal static string ErrorSubmoduleMissing
        {
            get
            {
                return ResourceManager.GetString("ErrorSubmoduleMissing", resourceCulture);
            }
        }

        internal static string ErrorUnsuppReduction
        {
            get
            {
                return ResourceManager.GetString("ErrorUnsuppReduction", resourceCulture);
            }
        }

        internal static string ErrorUnsuppRTClass
        {
            get
            {
                return ResourceManager.GetString("ErrorUnsuppRTClass", resourceCulture);
            }
        }

        internal static string ErrorUnsuppRTClassController
        {
            get
            {
                return ResourceManager.GetString("ErrorUnsuppRTClassController", resourceCulture);
            }
        }

        internal static string ErrorUnsuppSendClock
        {
            get
            {
                return ResourceManager.GetString("ErrorUnsuppSendClock", resourceCulture);
            }
        }

        internal static string ErrorUnsuppSendClockController
        {
            get
            {
                return ResourceManager.GetString("ErrorUnsuppSendClockController", resourceCulture);
            }
        }

        internal static string WarningCriticalBusCycleTimeCIFX
        {
            get
            {
                return ResourceManager.GetString("WarningCriticalBusCycleTimeCIFX", resourceCulture);
            }
        }
    }
}
