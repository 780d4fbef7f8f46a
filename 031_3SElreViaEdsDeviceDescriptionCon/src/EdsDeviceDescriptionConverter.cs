/*
 * Wraps a CipImporter that does the conversion work and, before every import or re-import, scans
 * the EDS for the networks it targets. Import and ReImport first call ReadEdsTypes on the stream.
 * That call rewinds the stream, parses the [Device Classification] section and refills
 * CurrentEdsTypes. Only then is the same stream handed to the importer, which holds a reference to
 * this converter. All other members forward directly to the importer.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// Converter for CIP EDS files. It reads the networks named in the [Device Classification]
    /// section and lets the CipImporter build one description per network.
    /// </summary>
    [TypeGuid("{0C6E3B7A-58D2-4F1E-A4B9-2D7E61C08F35}")]
    public class EdsDeviceDescriptionConverter : IDeviceDescriptionConverter3, IDeviceDescriptionConverterMessages
    {
        private readonly CipImporter _importer;
        /// <summary>
        /// Refilled by every ReadEdsTypes call and exposed through CurrentEdsTypes; each network
        /// appears at most once, in the order first found.
        /// </summary>
        private readonly List<EDSType> _currentEdsTypes = new List<EDSType>();

        public EdsDeviceDescriptionConverter()
        {
            _importer = new CipImporter(this);
        }

        /// <summary>
        /// The networks of the EDS being imported. An EDS without [Device Classification] is a
        /// DeviceNet EDS, written before that section existed.
        /// </summary>
        public IEnumerable<EDSType> CurrentEdsTypes
        {
            get { return _currentEdsTypes; }
        }

        private void ReadEdsTypes(Stream stream)
        {
            _currentEdsTypes.Clear();
            // The scan starts at the beginning whatever position the caller left, so the stream
            // must support seeking.
            stream.Position = 0;
            // The StreamReader is not disposed, which leaves the underlying stream open for the
            // importer.
            var section = EnipHelper.LoadCIPEDS(new StreamReader(stream)).Find(CipImporter.DEVICECLASSIFICATION_SECTION);
            if (section == null)
            {
                // With the section missing, the list is exactly DEVICENET.
                _currentEdsTypes.Add(EDSType.DEVICENET);
                return;
            }
            foreach (var entry in section.Entries)
            {
                // Only keys beginning with Class, in any case, name networks; other keys are
                // skipped.
                if (!entry.Name.StartsWith("Class", StringComparison.OrdinalIgnoreCase))
                    continue;
                // The network name is the first comma-separated field, unquoted. Example: Class1 =
                // "EtherNetIP",... and Class2 = "DeviceNet",... give ETHERNETIP then DEVICENET. A
                // section naming only other networks leaves the list empty.
                var network = EnipHelper.Unquote(entry.GetValue().Split(',')[0]);
                if (network.Equals("EtherNetIP", StringComparison.OrdinalIgnoreCase) && !_currentEdsTypes.Contains(EDSType.ETHERNETIP))
                    _currentEdsTypes.Add(EDSType.ETHERNETIP);
                else if (network.Equals("DeviceNet", StringComparison.OrdinalIgnoreCase) && !_currentEdsTypes.Contains(EDSType.DEVICENET))
                    _currentEdsTypes.Add(EDSType.DEVICENET);
            }
        }

        public bool Import(Stream stream, string stStreamName)
        {
            // Runs before the import so that CurrentEdsTypes matches this stream for the whole
            // call.
            ReadEdsTypes(stream);
            return _importer.Import(stream, stStreamName);
        }

        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            ReadEdsTypes(stream);
            return _importer.Import(stream, stStreamName, handler);
        }

        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            ReadEdsTypes(stream);
            return _importer.ReImport(stream, stStreamName, devdesc);
        }

        public int DeviceDescriptionCount
        {
            get { return _importer.DeviceDescriptionCount; }
        }

        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            return _importer.GetDeviceDescription(nIndex, stream);
        }

        public void CleanUp()
        {
            _importer.CleanUp();
        }

        public uint[] ResponsibleDeviceTypes
        {
            get { return _importer.ResponsibleDeviceTypes; }
        }

        public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
        {
            return _importer.CheckUpdateImportFile(PluginVersionInstalled, devdesc);
        }

        public void StartReImport()
        {
            _importer.StartReImport();
        }

        public void EndReImport()
        {
            _importer.EndReImport();
        }

        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            return _importer.GetImportPluginVersion(devdesc);
        }

        public List<ConverterMessage> Messages
        {
            get { return _importer.Messages; }
        }
    }
}
