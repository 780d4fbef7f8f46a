using PELTELOR.ElreVia.IniFiles;
using System;
using System.IO;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// The identity of a device as read from the [Device] section of its EDS.
    /// </summary>
    public class CipDevice
    {
        public string stFilename;
        public string stVendName;
        public string stProdName;
        public string stCatalog;
        public string stIconFile;
        public string stIconContents;
        public uint uiVendCode;
        public uint uiProdType;
        public uint uiProdCode;
        public uint uiMajRev;
        public uint uiMinRev;
        public EDSType eType;

        /// <summary>
        /// Production inhibit times in milliseconds are supported by every CIP connection; those in
        /// microseconds are not.
        /// </summary>
        public bool InhibitTimePitMs = true;
        public bool InhibitTimePitUsec = false;

        public readonly CipModular Modular = new CipModular();

        /// <summary>
        /// Throws when the [Device] section or one of its identity numbers is missing or invalid.
        /// </summary>
        public CipDevice(string streamName, IniFile iniFile)
        {
            stFilename = streamName;
            var section = iniFile.Find(CipImporter.DEVICE_SECTION);
            if (section == null)
                throw new FormatException("EDS without [" + CipImporter.DEVICE_SECTION + "] section");
            stVendName = GetString(section, "VendName");
            stProdName = GetString(section, "ProdName");
            stCatalog = GetString(section, "Catalog");
            stIconFile = GetString(section, "Icon");
            stIconContents = GetString(section, "IconContents");
            uiVendCode = GetNumber(section, "VendCode");
            uiProdType = GetNumber(section, "ProdType");
            uiProdCode = GetNumber(section, "ProdCode");
            uiMajRev = GetNumber(section, "MajRev");
            uiMinRev = GetNumber(section, "MinRev");
        }

        private static string GetString(IniSection section, string key)
        {
            var entry = section.GetSectionEntry(key);
            return entry != null ? EnipHelper.Unquote(entry.GetValue()) : String.Empty;
        }

        private static uint GetNumber(IniSection section, string key)
        {
            var entry = section.GetSectionEntry(key);
            if (entry == null)
                throw new FormatException("EDS without " + key);
            return EnipHelper.ParseUInt(entry.GetValue());
        }

        /// <summary>
        /// Vendor code, product type and product code in hexadecimal, e.g. "0001_000C_0064".
        /// </summary>
        public string GetDeviceIdString()
        {
            return String.Format("{0:X4}_{1:X4}_{2:X4}", uiVendCode, uiProdType, uiProdCode);
        }

        /// <summary>
        /// Writes the Base64 icon embedded in the EDS to a file in the temporary folder and points
        /// stIconFile at it. Returns false when the content is not valid Base64.
        /// </summary>
        public bool ReadIconContent()
        {
            byte[] data;
            try
            {
                data = Convert.FromBase64String(stIconContents);
            }
            catch (FormatException)
            {
                return false;
            }
            var name = stIconFile != String.Empty ? Path.GetFileName(stIconFile) : Path.GetFileNameWithoutExtension(stFilename) + ".ico";
            stIconFile = Path.Combine(Path.GetTempPath(), name);
            File.WriteAllBytes(stIconFile, data);
            return true;
        }
    }
}
