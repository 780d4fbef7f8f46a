namespace SafetySupport
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Reflection;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
    internal class Strings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager manager = new ResourceManager("SafetySupport.Strings", typeof(Strings).GetTypeInfo().Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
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

        internal static string DeleteSafetyObjectsImportedCommand_Description
        {
            get
            {
                return ResourceManager.GetString("DeleteSafetyObjectsImportedCommand_Description", resourceCulture);
            }
        }

        internal static string DeleteSafetyObjectsImportedCommand_Name
        {
            get
            {
                return ResourceManager.GetString("DeleteSafetyObjectsImportedCommand_Name", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_Description
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_Description", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ImportingErrorException
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ImportingErrorException", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ManyPlcToImportErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ManyPlcToImportErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ModuleOutOfMainRackErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ModuleOutOfMainRackErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ModuleOutOfRackSizeErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ModuleOutOfRackSizeErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ModulesToImportSameSlotErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ModulesToImportSameSlotErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_Name
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_Name", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_NoPlcToImportErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_NoPlcToImportErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_NoProjectException
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_NoProjectException", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_NothingImported
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_NothingImported", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ProjectNotSaveByMasterToolSafety
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ProjectNotSaveByMasterToolSafety", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ProjectSaveByMasterToolSafetyLite
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ProjectSaveByMasterToolSafetyLite", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_SameNameErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_SameNameErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_SelectSafetyProject
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_SelectSafetyProject", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_SelectSafetyProjectFilters
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_SelectSafetyProjectFilters", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_SlotInUseErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_SlotInUseErrorMessage", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_SuccessfullyImported
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_SuccessfullyImported", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ThereIsNoCpuDeviceException
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ThereIsNoCpuDeviceException", resourceCulture);
            }
        }

        internal static string ImportSafetyProjectCommand_ThereIsNoMainRackException
        {
            get
            {
                return ResourceManager.GetString("ImportSafetyProjectCommand_ThereIsNoMainRackException", resourceCulture);
            }
        }

        internal static string ObjectsImportedException_CanNotAcceptChildException
        {
            get
            {
                return ResourceManager.GetString("ObjectsImportedException_CanNotAcceptChildException", resourceCulture);
            }
        }

        internal static string ObjectsImportedException_CanNotEditedException
        {
            get
            {
                return ResourceManager.GetString("ObjectsImportedException_CanNotEditedException", resourceCulture);
            }
        }

        internal static string ObjectsImportedException_CanNotPastedException
        {
            get
            {
                return ResourceManager.GetString("ObjectsImportedException_CanNotPastedException", resourceCulture);
            }
        }

        internal static string ObjectsImportedException_CanNotRemovedException
        {
            get
            {
                return ResourceManager.GetString("ObjectsImportedException_CanNotRemovedException", resourceCulture);
            }
        }

        internal static string ObjectsImportedManager_CanNotMoveModuleErrorMessage
        {
            get
            {
                return ResourceManager.GetString("ObjectsImportedManager_CanNotMoveModuleErrorMessage", resourceCulture);
            }
        }

        internal static string ProjectConstraintsVerifier_DuplicateProfiSafeAddress
        {
            get
            {
                return ResourceManager.GetString("ProjectConstraintsVerifier_DuplicateProfiSafeAddress", resourceCulture);
            }
        }

        internal static string SafetyDevicePage_Warning
        {
            get
            {
                return ResourceManager.GetString("SafetyDevicePage_Warning", resourceCulture);
            }
        }
    }
}
