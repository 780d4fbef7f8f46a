/*
 * Holds the details of an extra library and a function block, read from one INI section.
 * Identifier, name, vendor, version and block type name are required; the init method, instance
 * name and placeholder are optional. IsValid becomes true only after all five required entries
 * have been read without an exception.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.LibraryManagement;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class AdditionalLibrary
    {
        private readonly string _stFbInstanceName = string.Empty;
        internal string LibPlaceholder { get; } = string.Empty;
        internal string FbInitMethod { get; } = string.Empty;

        public AdditionalLibrary(IniSection toolssection)
        {
            // With a null section, the three optional strings stay empty, the required ones stay
            // null and IsValid stays false.
            if (toolssection != null)
            {
                try
                {
                    LibIdentifier = toolssection.GetSectionEntry("AutoLibIdentifier").GetValue();
                    LibName = toolssection.GetSectionEntry("AutoLibName").GetValue();
                    LibVendor = toolssection.GetSectionEntry("AutoLibVendor").GetValue();
                    LibVersion = toolssection.GetSectionEntry("AutoLibVersion").GetValue();
                    FbName = toolssection.GetSectionEntry("AutoMapTypeName").GetValue();
                    IsValid = true;
                    IniSectionEntry entry = toolssection.GetSectionEntry("AutoMapTypeInitMethod");
                    if (entry != null)
                        FbInitMethod = entry.GetValue();

                    entry = toolssection.GetSectionEntry("AutoMapTypeInstanceName");
                    if (entry != null)
                        _stFbInstanceName = entry.GetValue();

                    entry = toolssection.GetSectionEntry("AutoLibPlaceholder");
                    if (entry != null)
                        LibPlaceholder = entry.GetValue();
                }
                catch
                {
                    // Any exception while reading ends construction here. If a required read
                    // throws, for example GetValue on a null lookup result, IsValid stays false;
                    // optional values read before the exception are kept.
                    return;
                }
            }
        }

        internal string LibIdentifier { get; }
        internal string LibName { get; }
        internal string LibVendor { get; }
        internal string LibVersion { get; }
        internal string FbName { get; }
        internal string FbInstanceName => _stFbInstanceName;
        internal bool IsValid { get; }
    }
}
