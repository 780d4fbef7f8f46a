/*
 * Plain data classes that BootAppReader fills from a boot project file. BootAppDataModel displays
 * them by reflecting over their public fields.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    /// <summary>
    /// A position inside a memory area, given by area number and byte offset.
    /// </summary>
    public class LocationInfo
    {
        public Int16 Area;
        public int Offset;
    }

    /// <summary>
    /// The location is created up front so the reader can set Area and Offset directly. Code stays
    /// null until a PouCode tag arrives.
    /// </summary>
    public class PouInfo
    {
        public LocationInfo Location = new LocationInfo();
        public byte[] Code;
    }

    public class BootAppInfo
    {
        public string ApplicationName;
        public uint PSVersion;
        public uint TargetSettingsVersion;
        public string ProjectName;
        public string Version;
        public DateTime LastModification;
        public string Author;
        public string Description;
        public string Profile;
        public string CompilerVersion;
        public Guid guidCode;
        public Guid guidData;
        public LList<PouInfo> POUs = new LList<PouInfo>();
        public LList<AreaInfo> Areas = new LList<AreaInfo>();
        /// <summary>
        /// Stays null unless a Finish/ApplicationInfo tag is read. In that case ReadAppContent
        /// looks up the POU at this location.
        /// </summary>
        public LocationInfo ApplicationInfoLocation;
        public IApplicationContent ApplicationContent;
    }

    public class AreaInfo
    {
        public int Size;
        public ushort Index;
        public DataSegmentFlags Flags;
        public uint Checksum;
    }
}
