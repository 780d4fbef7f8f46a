#pragma warning disable 1591

namespace ImportExport {
    using System;
    
    
    /// <summary>
    ///   Una classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quali ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file buildProcess.project di ResX e quindi rieseguire ResGen
    // con l'opzione /str oppure ricompilare il progetto di VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ImportExport.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a There is a device in the configuration and you need to select it before running the &quot;Import from File&quot; process.
        ///Do you want to select automatically?.
        /// </summary>
        public static string CreateDevice_DeviceRequiredToImportProcessMessage {
            get {
                return ResourceManager.GetString("CreateDevice_DeviceRequiredToImportProcessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Operation failed. Invalid data detected..
        /// </summary>
        public static string ExportableExtraParameter_InvalidDataException {
            get {
                return ResourceManager.GetString("ExportableExtraParameter_InvalidDataException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Operation canceled in the object {0} in the device(s):
        ///
        ///{1}.
        /// </summary>
        public static string ExportCommand_GvlCanceled {
            get {
                return ResourceManager.GetString("ExportCommand_GvlCanceled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a The language {0} is not a supported language in the export command. The supported languages are Structured Text and Function Block Diagram..
        /// </summary>
        public static string ExportCommand_LanguageNotSupported {
            get {
                return ResourceManager.GetString("ExportCommand_LanguageNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ImportExportTitle.
        /// </summary>
        public static string ExportCommand_Name {
            get {
                return ResourceManager.GetString("ExportCommand_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No content to export..
        /// </summary>
        public static string ExportCommand_NoContentToExport {
            get {
                return ResourceManager.GetString("ExportCommand_NoContentToExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Not able to read object..
        /// </summary>
        public static string ImportCommand_BrokenObject {
            get {
                return ResourceManager.GetString("ImportCommand_BrokenObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Headers were not found..
        /// </summary>
        public static string ImportCommand_ColumnsNotFound {
            get {
                return ResourceManager.GetString("ImportCommand_ColumnsNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Connection not permitted for pararameters..
        /// </summary>
        public static string ImportCommand_ConnectionNotAllowed {
            get {
                return ResourceManager.GetString("ImportCommand_ConnectionNotAllowed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Communication Channel &apos;{2}&apos; was not found..
        /// </summary>
        public static string ImportCommand_ConnectorNotDeclared {
            get {
                return ResourceManager.GetString("ImportCommand_ConnectorNotDeclared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Communication Channel &apos;{2}&apos; was not found..
        /// </summary>
        public static string ImportCommand_ConnectorNotFound {
            get {
                return ResourceManager.GetString("ImportCommand_ConnectorNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No device selected in the project..
        /// </summary>
        public static string ImportCommand_DeviceNotSpecified {
            get {
                return ResourceManager.GetString("ImportCommand_DeviceNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a There are at least two devices with the same name &apos;{0}&apos; in the project. Rename them before trying to use the Import command..
        /// </summary>
        public static string ImportCommand_DeviceSameNameConflict {
            get {
                return ResourceManager.GetString("ImportCommand_DeviceSameNameConflict", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. GVL &apos;{2}&apos; was not found..
        /// </summary>
        public static string ImportCommand_GvlNotFound {
            get {
                return ResourceManager.GetString("ImportCommand_GvlNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a It is not possible to edit settings directly in import file. These settings must be edited in the ElreVia IDE..
        /// </summary>
        public static string ImportCommand_IncorrectEditing {
            get {
                return ResourceManager.GetString("ImportCommand_IncorrectEditing", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a The language {0} is not a supported language in the Import command. The supported languages are Structured Text and Function Block Diagram..
        /// </summary>
        public static string ImportCommand_LanguageNotSupported {
            get {
                return ResourceManager.GetString("ImportCommand_LanguageNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Devices count exceeded maximum value..
        /// </summary>
        public static string ImportCommand_MaxNumberDevices {
            get {
                return ResourceManager.GetString("ImportCommand_MaxNumberDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error: The maximum number of devices was exceeded in line {0}. Note that this project file has one device already configured. Only adding mapping variables is allowed on this device. Please refer to user guide documentation for further information..
        /// </summary>
        public static string ImportCommand_MaxNumberDevicesExplicitConnector {
            get {
                return ResourceManager.GetString("ImportCommand_MaxNumberDevicesExplicitConnector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Exceeded the maximum number of mappings declared on this device..
        /// </summary>
        public static string ImportCommand_MaxNumberMappings {
            get {
                return ResourceManager.GetString("ImportCommand_MaxNumberMappings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. At least two columns are required: Name, Address..
        /// </summary>
        public static string ImportCommand_MustHaveColumn {
            get {
                return ResourceManager.GetString("ImportCommand_MustHaveColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ImportExportTitle.
        /// </summary>
        public static string ImportCommand_Name {
            get {
                return ResourceManager.GetString("ImportCommand_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No content to import..
        /// </summary>
        public static string ImportCommand_NoContentToImport {
            get {
                return ResourceManager.GetString("ImportCommand_NoContentToImport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a  Continue anyway?.
        /// </summary>
        public static string ImportCommand_NoContentToImportByConnector {
            get {
                return ResourceManager.GetString("ImportCommand_NoContentToImportByConnector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No content to import..
        /// </summary>
        public static string ImportCommand_NoContentToImportByDevice {
            get {
                return ResourceManager.GetString("ImportCommand_NoContentToImportByDevice", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a  Continue anyway?.
        /// </summary>
        public static string ImportCommand_NoContentToImportByObject {
            get {
                return ResourceManager.GetString("ImportCommand_NoContentToImportByObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Object &apos;{2}&apos; was not found..
        /// </summary>
        public static string ImportCommand_ObjectNotFound {
            get {
                return ResourceManager.GetString("ImportCommand_ObjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Number of columns in the header don&apos;t match number of columns for value..
        /// </summary>
        public static string ImportCommand_RowAndColumnNotMatch {
            get {
                return ResourceManager.GetString("ImportCommand_RowAndColumnNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Value &apos;{2}&apos; cannot be assigned to &apos;{3}&apos; variable..
        /// </summary>
        public static string ImportCommand_ValueCannotAssigned {
            get {
                return ResourceManager.GetString("ImportCommand_ValueCannotAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Number of values doesn&apos;t correspond to number of parameters. It&apos;s not possible to import..
        /// </summary>
        public static string ImportCommand_ValueNotMatch {
            get {
                return ResourceManager.GetString("ImportCommand_ValueNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Object &apos;{2}&apos; exists but cannot be referenced..
        /// </summary>
        public static string ImportCommand_WrongObject {
            get {
                return ResourceManager.GetString("ImportCommand_WrongObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error when reading object &apos;{0}&apos; line {1}. Object &apos;{2}&apos; was not found..
        /// </summary>
        public static string ImportCommand_WrongType {
            get {
                return ResourceManager.GetString("ImportCommand_WrongType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Exporting devices.
        /// </summary>
        public static string ProgressBar_ExportingDevice {
            get {
                return ResourceManager.GetString("ProgressBar_ExportingDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Finishing import process.
        /// </summary>
        public static string ProgressBar_FinishingImportProcess {
            get {
                return ResourceManager.GetString("ProgressBar_FinishingImportProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importing the device.
        /// </summary>
        public static string ProgressBar_ImportingDevice {
            get {
                return ResourceManager.GetString("ProgressBar_ImportingDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importing the device mapping.
        /// </summary>
        public static string ProgressBar_ImportingMapping {
            get {
                return ResourceManager.GetString("ProgressBar_ImportingMapping", resourceCulture);
            }
        }

        /// <summary>
        ///   Cerca una stringa localizzata simile a Reading the device.
        /// </summary>
        public static string ProgressBar_ReadingDevice {
            get {
                return ResourceManager.GetString("ProgressBar_ReadingDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reading the files.
        /// </summary>
        public static string ProgressBar_ReadingFile {
            get {
                return ResourceManager.GetString("ProgressBar_ReadingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reading the line.
        /// </summary>
        public static string ProgressBar_ReadingLine {
            get {
                return ResourceManager.GetString("ProgressBar_ReadingLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Reverting modification.
        /// </summary>
        public static string ProgressBar_Reverting {
            get {
                return ResourceManager.GetString("ProgressBar_Reverting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Excel Files|*.xlsx;.
        /// </summary>
        public static string SaveFileDialog_Filter {
            get {
                return ResourceManager.GetString("SaveFileDialog_Filter", resourceCulture);
            }
        }
    }
}
