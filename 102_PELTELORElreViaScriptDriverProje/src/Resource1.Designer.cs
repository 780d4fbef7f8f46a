namespace PELTELOR.ElreVia.ScriptDriverProjects {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource1 {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource1() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ScriptDriverProjects.Resource1", typeof(Resource1).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        
        /// <summary>
        ///   Looks up a localized string similar to All exported objects must be from the same project..
        /// </summary>
        internal static string AllExportedObjectsMustBeFromTheSameProject {
            get {
                return ResourceManager.GetString("AllExportedObjectsMustBeFromTheSameProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clean all is not possible while an application is logged in..
        /// </summary>
        internal static string CannotCleanAllWhileLoggedIn {
            get {
                return ResourceManager.GetString("CannotCleanAllWhileLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The permission checker is not available..
        /// </summary>
        internal static string CheckerNotAvailable {
            get {
                return ResourceManager.GetString("CheckerNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The command manager of the engine is not available..
        /// </summary>
        internal static string CommandManager4NotAvailable {
            get {
                return ResourceManager.GetString("CommandManager4NotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The command {0} is not enabled..
        /// </summary>
        internal static string CommandX0IsNotEnabled {
            get {
                return ResourceManager.GetString("CommandX0IsNotEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The directory {0} was not found..
        /// </summary>
        internal static string DirectoryX0NotFound {
            get {
                return ResourceManager.GetString("DirectoryX0NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dongle licensing needs a firm code and a product code..
        /// </summary>
        internal static string DongleActivationInconsistency {
            get {
                return ResourceManager.GetString("DongleActivationInconsistency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file {0} already exists..
        /// </summary>
        internal static string FileX0AlreadyExists {
            get {
                return ResourceManager.GetString("FileX0AlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file {0} was not found..
        /// </summary>
        internal static string FileX0NotFound {
            get {
                return ResourceManager.GetString("FileX0NotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exporting or importing the folder structure needs a newer PLCopenXML service..
        /// </summary>
        internal static string FolderExportNeedsPlcOpenXmlExportService2 {
            get {
                return ResourceManager.GetString("FolderExportNeedsPlcOpenXmlExportService2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The native export needs a newer script project..
        /// </summary>
        internal static string NativeExportNeedsIScriptProject2 {
            get {
                return ResourceManager.GetString("NativeExportNeedsIScriptProject2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No compile context was found for the application {0}..
        /// </summary>
        internal static string NoCompileContextFoundForAppX0 {
            get {
                return ResourceManager.GetString("NoCompileContextFoundForAppX0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No compile context was found for the pool objects of {0}..
        /// </summary>
        internal static string NoCompileContextFoundForPoolObjects {
            get {
                return ResourceManager.GetString("NoCompileContextFoundForPoolObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No compiled signature was found for {0}..
        /// </summary>
        internal static string NoCompiledSignatureFound {
            get {
                return ResourceManager.GetString("NoCompiledSignatureFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No converter factory was found with the guid {0}..
        /// </summary>
        internal static string NoConverterFactoryFoundWithGuidX0 {
            get {
                return ResourceManager.GetString("NoConverterFactoryFoundWithGuidX0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No CRC attribute was found..
        /// </summary>
        internal static string NoCrcAttributeFound {
            get {
                return ResourceManager.GetString("NoCrcAttributeFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no objects that can be imported..
        /// </summary>
        internal static string NoImportableObjects {
            get {
                return ResourceManager.GetString("NoImportableObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No matching converter was found for the file {0}..
        /// </summary>
        internal static string NoMatchingConverterFoundForFileX0 {
            get {
                return ResourceManager.GetString("NoMatchingConverterFoundForFileX0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no POU with the given id..
        /// </summary>
        internal static string NoPOUObjectWithTheSpecifiedId {
            get {
                return ResourceManager.GetString("NoPOUObjectWithTheSpecifiedId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no POU with the given name..
        /// </summary>
        internal static string NoPOUObjectWithTheSpecifiedName {
            get {
                return ResourceManager.GetString("NoPOUObjectWithTheSpecifiedName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No task configuration factory was found in this installation..
        /// </summary>
        internal static string NoTaskConfigObjectFactoryFoundInTheCurrentInstallation {
            get {
                return ResourceManager.GetString("NoTaskConfigObjectFactoryFoundInTheCurrentInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project has no user authentication..
        /// </summary>
        internal static string NoUserAuthenticationForProject {
            get {
                return ResourceManager.GetString("NoUserAuthenticationForProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The object {0} is not valid or not accepted by its parent..
        /// </summary>
        internal static string ObjectInvalidOrNotAcceptedByParent {
            get {
                return ResourceManager.GetString("ObjectInvalidOrNotAcceptedByParent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The object type {0} is not available..
        /// </summary>
        internal static string ObjectTypeNotAvailable {
            get {
                return ResourceManager.GetString("ObjectTypeNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The parent object does not accept a task configuration..
        /// </summary>
        internal static string ParentObjectDoesNotAcceptTaskConfigObject {
            get {
                return ResourceManager.GetString("ParentObjectDoesNotAcceptTaskConfigObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exporting declarations as plain text needs a newer PLCopenXML service..
        /// </summary>
        internal static string PlainTextExportNeedsPlcOpenXmlExportService3 {
            get {
                return ResourceManager.GetString("PlainTextExportNeedsPlcOpenXmlExportService3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Library categories cannot be changed directly..
        /// </summary>
        internal static string PreventDirectLibCatAccess {
            get {
                return ResourceManager.GetString("PreventDirectLibCatAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This works only for the primary project..
        /// </summary>
        internal static string PrimaryProjectRequired {
            get {
                return ResourceManager.GetString("PrimaryProjectRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Printing is not supported without a user interface..
        /// </summary>
        internal static string PrintingNotSupportedInNoUIMode {
            get {
                return ResourceManager.GetString("PrintingNotSupportedInNoUIMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The code is out of range..
        /// </summary>
        internal static string ProductFirmCodeRange {
            get {
                return ResourceManager.GetString("ProductFirmCodeRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project archive category {0} is not available..
        /// </summary>
        internal static string ProjectArchiveCategoryWithGuidNotAvailableError {
            get {
                return ResourceManager.GetString("ProjectArchiveCategoryWithGuidNotAvailableError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project archive category {0} is not available..
        /// </summary>
        internal static string ProjectArchiveCategoryWithNameNotAvailableError {
            get {
                return ResourceManager.GetString("ProjectArchiveCategoryWithNameNotAvailableError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project compare service is not present..
        /// </summary>
        internal static string ProjectDiffServiceNotPresent {
            get {
                return ResourceManager.GetString("ProjectDiffServiceNotPresent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Script objects need a guid that is not empty..
        /// </summary>
        internal static string ScriptObjectsNeedANonEmptyGuid {
            get {
                return ResourceManager.GetString("ScriptObjectsNeedANonEmptyGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The source download timing is out of range..
        /// </summary>
        internal static string SetSourcedownloadTimingError {
            get {
                return ResourceManager.GetString("SetSourcedownloadTimingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A value of type {0} cannot be converted to a version..
        /// </summary>
        internal static string VersionConversionError {
            get {
                return ResourceManager.GetString("VersionConversionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A version has two to four numbers..
        /// </summary>
        internal static string VersionTupleElementError {
            get {
                return ResourceManager.GetString("VersionTupleElementError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The archive category {0} is not available and is skipped..
        /// </summary>
        internal static string WarningPassedCategoryNotAvailable {
            get {
                return ResourceManager.GetString("WarningPassedCategoryNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is no application object..
        /// </summary>
        internal static string X0IsNoApplicationObject {
            get {
                return ResourceManager.GetString("X0IsNoApplicationObject", resourceCulture);
            }
        }
    }
}
