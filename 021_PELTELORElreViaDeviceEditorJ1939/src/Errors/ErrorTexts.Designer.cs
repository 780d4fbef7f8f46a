//------------------------------------------------------------------------------
// The resource class of the J1939 configuration check's texts (ErrorTexts.resx), as the resource designer writes it.
//------------------------------------------------------------------------------
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Errors
{
    internal class ErrorTexts
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal ErrorTexts()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorJ1939.Errors.ErrorTexts", typeof(ErrorTexts).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string DuplicateAddress
        {
            get { return ResourceManager.GetString("DuplicateAddress", resourceCulture); }
        }

        internal static string IncompatibleConfigVersionDowngradeDevice
        {
            get { return ResourceManager.GetString("IncompatibleConfigVersionDowngradeDevice", resourceCulture); }
        }

        internal static string IncompatibleConfigVersionUpgradeDevice
        {
            get { return ResourceManager.GetString("IncompatibleConfigVersionUpgradeDevice", resourceCulture); }
        }

        internal static string MultipleOverlappingSignals
        {
            get { return ResourceManager.GetString("MultipleOverlappingSignals", resourceCulture); }
        }

        internal static string MultipleOverlappingSignalsTooltip
        {
            get { return ResourceManager.GetString("MultipleOverlappingSignalsTooltip", resourceCulture); }
        }

        internal static string MultiplePGNDefinition
        {
            get { return ResourceManager.GetString("MultiplePGNDefinition", resourceCulture); }
        }

        internal static string MultiplePGNDefinitionTooltip
        {
            get { return ResourceManager.GetString("MultiplePGNDefinitionTooltip", resourceCulture); }
        }

        internal static string OverlappingSignals
        {
            get { return ResourceManager.GetString("OverlappingSignals", resourceCulture); }
        }

        internal static string OverlappingSignalsTooltip
        {
            get { return ResourceManager.GetString("OverlappingSignalsTooltip", resourceCulture); }
        }

        internal static string PgWithSignalErrorsTooltip
        {
            get { return ResourceManager.GetString("PgWithSignalErrorsTooltip", resourceCulture); }
        }

        internal static string SignalDoesNotFitIntoPg
        {
            get { return ResourceManager.GetString("SignalDoesNotFitIntoPg", resourceCulture); }
        }

        internal static string SignalDoesNotFitIntoPgTooltip
        {
            get { return ResourceManager.GetString("SignalDoesNotFitIntoPgTooltip", resourceCulture); }
        }
    }
}
