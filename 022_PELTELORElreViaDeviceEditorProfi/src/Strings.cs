/*
 * Gives typed, read-only access to the editor's localized texts and to one embedded image. Each
 * text property looks up the key of the same name through one shared ResourceManager, using the
 * Culture set here. The lookup happens on every read, so a change of Culture takes effect on the
 * next access. The image property opens an embedded resource stream and returns a new Bitmap each
 * time.
 */
namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    /// <summary>
    /// The editor's texts, from Strings.resx, and the Profibus logo image.
    /// </summary>
    internal class Strings
    {
        /// <summary>
        /// Null until the first access to ResourceManager, then reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name points at the Strings resources embedded in this assembly; the
                    // same assembly also holds the image read below.
                    resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.DeviceEditorProfibus.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// While this is null, ResourceManager.GetString uses the current UI culture of the calling
        /// thread.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// The logo on the DP slave page: a blank placeholder image.
        /// </summary>
        internal static global::System.Drawing.Bitmap profibuslogo
        {
            // Each call creates a new Bitmap that the caller owns. The stream is left open, which
            // a Bitmap built from a stream needs for its whole lifetime. A missing resource name
            // yields a null stream, which the Bitmap constructor rejects.
            get { return new global::System.Drawing.Bitmap(typeof(Strings).Assembly.GetManifestResourceStream("PELTELOR.ElreVia.DeviceEditorProfibus.Resources.profibuslogo.png")); }
        }

        internal static string ComfirmBusInit
        {
            // The key is the property name exactly as written here. GetString returns null when no
            // culture, including the neutral one, holds the key.
            get { return ResourceManager.GetString("ComfirmBusInit", Culture); }
        }

        internal static string ConfirmBusInit_ConfigChanged
        {
            get { return ResourceManager.GetString("ConfirmBusInit_ConfigChanged", Culture); }
        }

        /// <summary>
        /// The unit texts are plain lookups; which one goes with which parameter is decided by the
        /// callers.
        /// </summary>
        internal static string DPMaster100micro_Unit
        {
            get { return ResourceManager.GetString("DPMaster100micro_Unit", Culture); }
        }

        internal static string DPMaster10milli_Unit
        {
            get { return ResourceManager.GetString("DPMaster10milli_Unit", Culture); }
        }

        internal static string DPMaster1milli_Unit
        {
            get { return ResourceManager.GetString("DPMaster1milli_Unit", Culture); }
        }

        /// <summary>
        /// The _Name and _Desc texts of one parameter are looked up independently, so one of them
        /// can be missing while the other is present.
        /// </summary>
        internal static string DPMasterData_Desc
        {
            get { return ResourceManager.GetString("DPMasterData_Desc", Culture); }
        }

        internal static string DPMasterData_Name
        {
            get { return ResourceManager.GetString("DPMasterData_Name", Culture); }
        }

        internal static string DPMasterGap_Desc
        {
            get { return ResourceManager.GetString("DPMasterGap_Desc", Culture); }
        }

        internal static string DPMasterGap_Name
        {
            get { return ResourceManager.GetString("DPMasterGap_Name", Culture); }
        }

        internal static string DPMasterMaxTsdr_Desc
        {
            get { return ResourceManager.GetString("DPMasterMaxTsdr_Desc", Culture); }
        }

        internal static string DPMasterMaxTsdr_Name
        {
            get { return ResourceManager.GetString("DPMasterMaxTsdr_Name", Culture); }
        }

        internal static string DPMasterMinTsdr_Desc
        {
            get { return ResourceManager.GetString("DPMasterMinTsdr_Desc", Culture); }
        }

        internal static string DPMasterMinTsdr_Name
        {
            get { return ResourceManager.GetString("DPMasterMinTsdr_Name", Culture); }
        }

        /// <summary>
        /// The column headers are fetched on each read, so headers built after a Culture change
        /// show the new language.
        /// </summary>
        internal static string DPMasterParametersPage_DescColumn
        {
            get { return ResourceManager.GetString("DPMasterParametersPage_DescColumn", Culture); }
        }

        internal static string DPMasterParametersPage_ParameterColumn
        {
            get { return ResourceManager.GetString("DPMasterParametersPage_ParameterColumn", Culture); }
        }

        internal static string DPMasterParametersPage_UnitColumn
        {
            get { return ResourceManager.GetString("DPMasterParametersPage_UnitColumn", Culture); }
        }

        internal static string DPMasterParametersPage_ValueColumn
        {
            get { return ResourceManager.GetString("DPMasterParametersPage_ValueColumn", Culture); }
        }

        internal static string DPMasterPoll_Desc
        {
            get { return ResourceManager.GetString("DPMasterPoll_Desc", Culture); }
        }

        internal static string DPMasterPoll_Name
        {
            get { return ResourceManager.GetString("DPMasterPoll_Name", Culture); }
        }

        internal static string DPMasterRetry_Desc
        {
            get { return ResourceManager.GetString("DPMasterRetry_Desc", Culture); }
        }

        internal static string DPMasterRetry_Name
        {
            get { return ResourceManager.GetString("DPMasterRetry_Name", Culture); }
        }

        internal static string DPMasterSlaveInterval_Desc
        {
            get { return ResourceManager.GetString("DPMasterSlaveInterval_Desc", Culture); }
        }

        internal static string DPMasterSlaveInterval_Name
        {
            get { return ResourceManager.GetString("DPMasterSlaveInterval_Name", Culture); }
        }

        /// <summary>
        /// A missing text comes back as null, not as an empty string, so callers that concatenate
        /// or measure it must expect null.
        /// </summary>
        internal static string DPMasterTBit_Unit
        {
            get { return ResourceManager.GetString("DPMasterTBit_Unit", Culture); }
        }

        internal static string DPMasterTSlot_Desc
        {
            get { return ResourceManager.GetString("DPMasterTSlot_Desc", Culture); }
        }

        internal static string DPMasterTSlot_Name
        {
            get { return ResourceManager.GetString("DPMasterTSlot_Name", Culture); }
        }

        internal static string DPMasterTqui_Desc
        {
            get { return ResourceManager.GetString("DPMasterTqui_Desc", Culture); }
        }

        internal static string DPMasterTqui_Name
        {
            get { return ResourceManager.GetString("DPMasterTqui_Name", Culture); }
        }

        internal static string DPMasterTset_Desc
        {
            get { return ResourceManager.GetString("DPMasterTset_Desc", Culture); }
        }

        internal static string DPMasterTset_Name
        {
            get { return ResourceManager.GetString("DPMasterTset_Name", Culture); }
        }

        internal static string DPMasterTtr_Desc
        {
            get { return ResourceManager.GetString("DPMasterTtr_Desc", Culture); }
        }

        internal static string DPMasterTtr_Name
        {
            get { return ResourceManager.GetString("DPMasterTtr_Name", Culture); }
        }

        /// <summary>
        /// Like every property here, this returns the stored text unchanged and fills in nothing.
        /// </summary>
        internal static string DPModuleFIO_Desc
        {
            get { return ResourceManager.GetString("DPModuleFIO_Desc", Culture); }
        }

        internal static string DPModule_Length_Format
        {
            // Returned as stored; the placeholders in it are filled by whoever formats it, and
            // they must match the arguments that caller passes.
            get { return ResourceManager.GetString("DPModule_Length_Format", Culture); }
        }

        internal static string DPParametersPage_Name
        {
            get { return ResourceManager.GetString("DPParametersPage_Name", Culture); }
        }

        /// <summary>
        /// The user parameter texts follow the same lookup and fall back along the culture chain,
        /// then to the neutral resources.
        /// </summary>
        internal static string DPSlaveUsrPrm_Byte
        {
            get { return ResourceManager.GetString("DPSlaveUsrPrm_Byte", Culture); }
        }

        internal static string DPSlaveUsrPrm_ParameterColumn
        {
            get { return ResourceManager.GetString("DPSlaveUsrPrm_ParameterColumn", Culture); }
        }

        internal static string DPSlaveUsrPrm_ValueColumn
        {
            get { return ResourceManager.GetString("DPSlaveUsrPrm_ValueColumn", Culture); }
        }

        internal static string DPSlaveUsrPrm_ValueRangeByte
        {
            get { return ResourceManager.GetString("DPSlaveUsrPrm_ValueRangeByte", Culture); }
        }

        internal static string DPSlaveUsrPrm_ValueRangeColumn
        {
            get { return ResourceManager.GetString("DPSlaveUsrPrm_ValueRangeColumn", Culture); }
        }

        /// <summary>
        /// The lock and unlock texts are separate keys, so each can be translated on its own.
        /// </summary>
        internal static string DPSlave_Lock
        {
            get { return ResourceManager.GetString("DPSlave_Lock", Culture); }
        }

        internal static string DPSlave_TSDRUnlock
        {
            get { return ResourceManager.GetString("DPSlave_TSDRUnlock", Culture); }
        }

        internal static string DPSlave_Unlock
        {
            get { return ResourceManager.GetString("DPSlave_Unlock", Culture); }
        }

        internal static string DPSlave_WillBeUnlocked
        {
            get { return ResourceManager.GetString("DPSlave_WillBeUnlocked", Culture); }
        }

        internal static string ErrorBaudrateNotSupported
        {
            // The error texts are returned raw; any placeholders in them are filled by the code
            // that reports the error.
            get { return ResourceManager.GetString("ErrorBaudrateNotSupported", Culture); }
        }

        internal static string ErrorDeviceConnection
        {
            get { return ResourceManager.GetString("ErrorDeviceConnection", Culture); }
        }

        internal static string ErrorMasterDataLen
        {
            get { return ResourceManager.GetString("ErrorMasterDataLen", Culture); }
        }

        internal static string ErrorMasterMaxInputs
        {
            get { return ResourceManager.GetString("ErrorMasterMaxInputs", Culture); }
        }

        internal static string ErrorMasterMaxOutputs
        {
            get { return ResourceManager.GetString("ErrorMasterMaxOutputs", Culture); }
        }

        internal static string ErrorMasterMaxTSDR_gt_TSL
        {
            get { return ResourceManager.GetString("ErrorMasterMaxTSDR_gt_TSL", Culture); }
        }

        internal static string ErrorMaxCfgData
        {
            get { return ResourceManager.GetString("ErrorMaxCfgData", Culture); }
        }

        internal static string ErrorMaxInputs
        {
            get { return ResourceManager.GetString("ErrorMaxInputs", Culture); }
        }

        internal static string ErrorMaxOutputs
        {
            get { return ResourceManager.GetString("ErrorMaxOutputs", Culture); }
        }

        internal static string ErrorMaxUsrPrmData
        {
            get { return ResourceManager.GetString("ErrorMaxUsrPrmData", Culture); }
        }

        internal static string ErrorSlaveDataLen
        {
            get { return ResourceManager.GetString("ErrorSlaveDataLen", Culture); }
        }

        internal static string ErrorSlaveMaxInputs
        {
            get { return ResourceManager.GetString("ErrorSlaveMaxInputs", Culture); }
        }

        internal static string ErrorSlaveMaxOutputs
        {
            get { return ResourceManager.GetString("ErrorSlaveMaxOutputs", Culture); }
        }

        internal static string ErrorSlaveMaxTSDR
        {
            get { return ResourceManager.GetString("ErrorSlaveMaxTSDR", Culture); }
        }

        internal static string ErrorSlaveMinTSDR
        {
            get { return ResourceManager.GetString("ErrorSlaveMinTSDR", Culture); }
        }

        internal static string Error_Double_Address
        {
            // Looked up with the current Culture like all other texts here, so it appears in the
            // language active when the error is shown.
            get { return ResourceManager.GetString("Error_Double_Address", Culture); }
        }

        internal static string FParametersPage_Name
        {
            get { return ResourceManager.GetString("FParametersPage_Name", Culture); }
        }

        internal static string InvalidGSD
        {
            get { return ResourceManager.GetString("InvalidGSD", Culture); }
        }

        internal static string MessageIsMaster
        {
            get { return ResourceManager.GetString("MessageIsMaster", Culture); }
        }

        internal static string UnexpectedError
        {
            // Kept as an ordinary resource text, so it can be translated like every other message.
            get { return ResourceManager.GetString("UnexpectedError", Culture); }
        }
    }
}
