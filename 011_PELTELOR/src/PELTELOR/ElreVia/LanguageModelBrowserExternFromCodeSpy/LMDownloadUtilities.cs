/*
 * Gives names to the numeric tags used to read application info, create a boot project and
 * download an application. Some values repeat across enums, and in DownloadTags some values repeat
 * within the enum. Enum.ToString therefore returns only one of the names that share a value.
 */
namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    internal enum AppReadInfoTags : uint
    {
        ApplicationDesc = 0x81,
        Info = 0x87,
        /// <summary>
        /// This is the only value in the file that does not fit in one byte, and the uint base type
        /// allows it.
        /// </summary>
        Error = 0xFF7F,
        ApplicationName = 0x10,
        ProjectName = 0x01,
        Version = 0x02,
        LastModification = 0x03,
        Author = 0x04,
        Description = 0x05,
        Profile = 0x06,
        CompilerVersion = 0x08,
    }

    internal enum CreateBootProjectTags : uint
    {
        /// <summary>
        /// It shares 0x81 with AppReadInfoTags.ApplicationDesc, and PouInfo below has the same
        /// value as DownloadTags.PouInfo.
        /// </summary>
        BootApplications = 0x81,
        Application = 0x11,
        PouInfo = 0x21,
    }

    internal enum DownloadTags : uint
    {
        AppSessionId = 0x00,
        Toc = 0x01,
        Code = 0x82,
        Pou = 0xA0,
        PouInfo = 0x21,
        PouCode = 0x22,
        Tasks = 0x83,
        TaskPeriodic = 0x30,
        RefIOs = 0x04,
        ExternalRefs = 0x85,
        ExternalRef = 0x50,
        ExternalRef2 = 0x80,
        ExternalRef2Header = 0x01,
        ExternalRef2Name = 0x02,
        SystemRefAppName = 0x03,
        Finish = 0x86,
        CodeInit = 0x60,
        GlobalInit = 0x61,
        Reloc = 0x62,
        DownloadPOU = 0x63,
        GlobalExit = 0x64,
        TargetInfo = 0x65,
        PSVersion = 0x66,
        TargetSettingsVersion = 0x67,
        TargetSystemFunctionsReferences = 0x69,
        DownloadStream = 0x6A,
        MemorySegmentInfo = 0x6B,
        OnlineChange1Concurrent = 0x6C,
        OnlineChange2Repeatable = 0x6D,
        ApplicationFlags = 0x6E,
        ApplicationInfo = 0x6F,
        OnlineChangeConcurrentAfter = 0x70,
        CodeLocationInfo = 0x71,
        IecRefs = 0x88,
        CustomDownloadTags = 0x89,
        CustomDownloadTagReply = 0x07,
        /// <summary>
        /// The values from here on reuse numbers already taken above. For example, FunctionInfo and
        /// ExternalRefError use Toc's 0x01, and DLSettings uses CustomDownloadTagReply's 0x07.
        /// </summary>
        FunctionInfo = 0x01,
        FunctionName = 0x02,
        ExternalRefError = 0x01,
        SysAppLinkError = 0x03,
        EndDLReply = 0x06,
        ApplicationNotCreatedError = 0x75,
        DLSettings = 0x07,
        EncryptionInfo = 0x08,
        DynamicModule = 0xB0,
        DynamicModuleInfo = 0x01,
        DynamicModuleCode = 0x02,
    }
}
