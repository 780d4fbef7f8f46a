// Stands in for the host framework's EDS/DCF file reader: reads the INI text of a CANopen EDS or DCF (sections [FileInfo],
// [DeviceInfo], [MandatoryObjects]/[OptionalObjects]/[ManufacturerObjects], [XXXX]/[XXXXsubN], modules [MnModuleInfo],
// [MnFixedObjects]/[MnFixedObjXXXX], [MnSubExtends]/[MnSubExtXXXX], DCF [DeviceComissioning]/[ConnectedModules]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.EdsFiles
{
	public class CanEdsFile
	{
		private readonly Dictionary<string, Dictionary<string, string>> _sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
		private readonly string _stFilePath;
		private readonly List<int> _objects = new List<int>();

		public CanEdsFile(string stFilePath)
		{
			_stFilePath = stFilePath;
			using (StreamReader reader = new StreamReader(stFilePath))
				Parse(reader);
		}

		public CanEdsFile(Stream stream, string stFilePath)
		{
			_stFilePath = stFilePath;
			Parse(new StreamReader(stream));
		}

		private void Parse(TextReader reader)
		{
			Dictionary<string, string> section = null;
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith(";"))
					continue;
				if (line.StartsWith("[") && line.IndexOf(']') > 0)
				{
					string name = line.Substring(1, line.IndexOf(']') - 1).Trim();
					if (!_sections.TryGetValue(name, out section))
						_sections[name] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					continue;
				}
				int eq = line.IndexOf('=');
				if (section != null && eq > 0)
					section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
			}
			foreach (string list in new[] { "MandatoryObjects", "OptionalObjects", "ManufacturerObjects" })
				foreach (int index in ReadList(list))
					if (!_objects.Contains(index))
						_objects.Add(index);
			_objects.Sort();
		}

		private string Get(string stSection, string stKey)
		{
			Dictionary<string, string> section;
			string value;
			if (stSection != null && _sections.TryGetValue(stSection, out section) && section.TryGetValue(stKey, out value))
				return value;
			return null;
		}

		private List<int> ReadList(string stSection)
		{
			List<int> list = new List<int>();
			int count = ParseInt(Get(stSection, "SupportedObjects") ?? Get(stSection, "NrOfEntries"), 0);
			for (int i = 1; i <= count; i++)
				list.Add(ParseInt(Get(stSection, i.ToString()), 0));
			return list;
		}

		/// <summary>
		/// Parses a decimal, 0x hex or 0 octal number; $NODEID counts as 0. Returns the default when the text is no number.
		/// </summary>
		private static long ParseLong(string str, long lDefault)
		{
			if (string.IsNullOrEmpty(str))
				return lDefault;
			long sum = 0;
			foreach (string part in str.Replace(" ", "").Split('+'))
			{
				if (part.Equals("$NODEID", StringComparison.OrdinalIgnoreCase))
					continue;
				string s = part;
				bool bNeg = s.StartsWith("-");
				if (bNeg)
					s = s.Substring(1);
				int nBase = GetBase(ref s);
				try
				{
					long value = s.Length == 0 ? 0 : Convert.ToInt64(s, nBase);
					sum += bNeg ? -value : value;
				}
				catch (Exception)
				{
					return lDefault;
				}
			}
			return sum;
		}

		private static int ParseInt(string str, int nDefault)
		{
			return unchecked((int)ParseLong(str, nDefault));
		}

		/// <summary>
		/// Returns the base of the number in str (16 for 0x, 8 for a leading 0, else 10) and removes its prefix.
		/// </summary>
		public static int GetBase(ref string str)
		{
			str = str.Trim();
			if (str.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
			{
				str = str.Substring(2);
				return 16;
			}
			if (str.Length > 1 && str.StartsWith("0"))
			{
				str = str.Substring(1);
				return 8;
			}
			return 10;
		}

		private static string ObjectSection(string stPrefix, int nIndex, int nSubIndex)
		{
			return nSubIndex < 0 ? string.Format("{0}{1:X4}", stPrefix, nIndex) : string.Format("{0}{1:X4}sub{2:X}", stPrefix, nIndex, nSubIndex);
		}

		/// <summary>
		/// The section of an object: the device's own (iModule &lt; 0), or a module's fixed or sub-extended one.
		/// Subindex 0 of a simple variable is the object itself.
		/// </summary>
		private string Section(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			string prefix = iModule < 0 ? "" : string.Format("M{0}{1}", iModule, bSubExtends ? "SubExt" : "FixedObj");
			string name = ObjectSection(prefix, nIndex, nSubIndex);
			if (_sections.ContainsKey(name))
				return name;
			if (nSubIndex == 0 && _sections.ContainsKey(ObjectSection(prefix, nIndex, -1)) && !_sections.ContainsKey(ObjectSection(prefix, nIndex, 1)))
				return ObjectSection(prefix, nIndex, -1);
			return null;
		}

		private string Entry(int nIndex, int nSubIndex, string stKey)
		{
			return Get(Section(nIndex, nSubIndex, -1, false), stKey);
		}

		public bool bHasModules
		{
			get { return GetNrOfSupportedModules() > 0; }
		}

		/// <summary>
		/// Module number to the module's product name.
		/// </summary>
		public Hashtable Modules
		{
			get
			{
				Hashtable modules = new Hashtable();
				for (int i = 1; i <= GetNrOfSupportedModules(); i++)
					modules[i] = GetProductNameOfModule(i);
				return modules;
			}
		}

		public int nSupportedObjects
		{
			get { return _objects.Count; }
		}

		public string DeviceVersion
		{
			get { return string.Format("{0}.{1}", Get("FileInfo", "FileVersion") ?? "0", Get("FileInfo", "FileRevision") ?? "0"); }
		}

		public LssFunctions SupportedFunctions
		{
			get
			{
				LssFunctions functions = LssFunctions.NONE;
				if (ParseInt(Get("DeviceInfo", "LSS_Supported"), 0) != 0)
					functions |= LssFunctions.LSS_SLAVE;
				if (ParseInt(Get("DeviceInfo", "LSS_Master"), 0) != 0)
					functions |= LssFunctions.LSS_MASTER;
				return functions;
			}
		}

		public bool IsCANopenDCF
		{
			get { return _sections.ContainsKey("DeviceComissioning"); }
		}

		public bool IsCANopenEDS
		{
			get { return !IsCANopenDCF && _sections.ContainsKey("DeviceInfo"); }
		}

		public string GetFileName()
		{
			return Get("FileInfo", "FileName") ?? Path.GetFileName(_stFilePath);
		}

		public string GetVendorName()
		{
			return Get("DeviceInfo", "VendorName") ?? "";
		}

		public string GetProductName()
		{
			return Get("DeviceInfo", "ProductName") ?? "";
		}

		private bool GetUInt(string stSection, string stKey, out uint uiValue)
		{
			long value = ParseLong(Get(stSection, stKey), -1);
			uiValue = value < 0 ? 0 : unchecked((uint)value);
			return value >= 0;
		}

		public bool GetVendorNumber(out uint uiVendorNumber)
		{
			return GetUInt("DeviceInfo", "VendorNumber", out uiVendorNumber);
		}

		public bool GetProductNumber(out uint uiProductNumber)
		{
			return GetUInt("DeviceInfo", "ProductNumber", out uiProductNumber);
		}

		public bool GetProductRevision(out uint uiProductRevision)
		{
			return GetUInt("DeviceInfo", "RevisionNumber", out uiProductRevision);
		}

		public bool GetFileVersion(out byte byFileVersion)
		{
			uint value;
			bool bOk = GetUInt("FileInfo", "FileVersion", out value);
			byFileVersion = (byte)value;
			return bOk;
		}

		public bool GetFileRevision(out byte byFileRevision)
		{
			uint value;
			bool bOk = GetUInt("FileInfo", "FileRevision", out value);
			byFileRevision = (byte)value;
			return bOk;
		}

		public uint GetNrOfRXPDO()
		{
			return (uint)ParseInt(Get("DeviceInfo", "NrOfRXPDO"), 0);
		}

		public uint GetNrOfTXPDO()
		{
			return (uint)ParseInt(Get("DeviceInfo", "NrOfTXPDO"), 0);
		}

		/// <summary>
		/// The iNum-th (1-based) object of the file whose index lies in the bounds; 0 when there is none.
		/// </summary>
		public uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum)
		{
			List<int> inRange = _objects.Where(i => i >= nLowerBound && i <= nUpperBound).ToList();
			return iNum >= 1 && iNum <= inRange.Count ? (uint)inRange[iNum - 1] : 0;
		}

		public bool HasObject(int nIndex, int nSubIndex)
		{
			return HasObject(nIndex, nSubIndex, -1, false);
		}

		public bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return Section(nIndex, nSubIndex, iModule, bSubExtends) != null;
		}

		/// <summary>
		/// The number of subentries (SubNumber); 0 for a simple variable. Without SubNumber the subentries are counted,
		/// up to the last one when gaps are allowed, else up to the first gap; where gaps are allowed, the number reaches
		/// past the last subentry even when SubNumber is smaller.
		/// </summary>
		public int GetSubNumber(int nIndex, bool bAllowGaps)
		{
			return GetSubNumber(nIndex, -1, bAllowGaps);
		}

		public int GetSubNumber(int nIndex, int iModule, bool bAllowGaps)
		{
			string main = Section(nIndex, -1, iModule, false) ?? Section(nIndex, -1, iModule, true);
			string stSubNumber = Get(main, "SubNumber") ?? Get(main, "CompactSubObj");
			if (stSubNumber != null && !bAllowGaps)
				return ParseInt(stSubNumber, 0);
			int count = 0;
			for (int sub = 0; sub <= 0xFF; sub++)
			{
				if (HasObject(nIndex, sub, iModule, false) && Section(nIndex, sub, iModule, false) != main)
					count = sub + 1;
				else if (!bAllowGaps)
					break;
			}
			return stSubNumber != null ? Math.Max(ParseInt(stSubNumber, 0), count) : count;
		}

		public string GetObjectName(int nIndex, int nSubIndex)
		{
			return GetObjectName(nIndex, nSubIndex, -1, false);
		}

		public string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "ParameterName") ?? "";
		}

		public string GetParameterName(int nIndex, int nSubIndex)
		{
			return GetObjectName(nIndex, nSubIndex);
		}

		public string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return GetObjectName(nIndex, nSubIndex, iModule, bSubExtends);
		}

		public int GetObjectType(int nIndex, int nSubIndex)
		{
			return ParseInt(Entry(nIndex, nSubIndex, "ObjectType"), 7);
		}

		public AccessType GetAccessType(int nIndex, int nSubIndex)
		{
			return GetAccessType(nIndex, nSubIndex, -1, false);
		}

		public AccessType GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			AccessType access;
			string stAccess = Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "AccessType");
			if (stAccess != null && Enum.TryParse(stAccess.Trim().ToLowerInvariant(), out access))
				return access;
			return AccessType.ro;
		}

		public string GetAccessTypeString(int nIndex, int nSubIndex)
		{
			return Entry(nIndex, nSubIndex, "AccessType") ?? "";
		}

		/// <summary>
		/// One entry per SDO server channel (16#1200, 16#1201 ... up to the last the file lists): the access type of its
		/// COB-ID client to server (subindex 1); a channel the file lacks reads as ro.
		/// </summary>
		public List<AccessType> GetSDOServerChannelAccessRights()
		{
			List<AccessType> rights = new List<AccessType>();
			int nLast = _objects.Where(i => i >= 0x1200 && i <= 0x127F).DefaultIfEmpty(0x11FF).Max();
			for (int index = 0x1200; index <= nLast; index++)
				rights.Add(GetAccessType(index, 1));
			return rights;
		}

		public int GetDataType(int nIndex, int nSubIndex)
		{
			return GetDataTypeIndex(nIndex, nSubIndex);
		}

		public int GetDataTypeIndex(int nIndex, int nSubIndex)
		{
			return GetDataTypeIndex(nIndex, nSubIndex, -1, false);
		}

		public int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return ParseInt(Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "DataType"), 0);
		}

		public string GetDefaultValue(int nIndex, int nSubIndex)
		{
			return GetDefaultValue(nIndex, nSubIndex, -1, false);
		}

		public string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "DefaultValue") ?? "";
		}

		/// <summary>
		/// The value a DCF sets (ParameterValue), else the default value.
		/// </summary>
		public string GetValue(int nIndex, int nSubIndex)
		{
			return GetValue(nIndex, nSubIndex, -1, false);
		}

		public string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			string section = Section(nIndex, nSubIndex, iModule, bSubExtends);
			return Get(section, "ParameterValue") ?? Get(section, "DefaultValue") ?? "";
		}

		public int ReadIntValue(int nIndex, int nSubIndex, string pszDefault)
		{
			return ParseInt(GetValue(nIndex, nSubIndex), ParseInt(pszDefault, 0));
		}

		public uint ReadUIntValue(int nIndex, int nSubIndex, string pszDefault)
		{
			return unchecked((uint)ParseLong(GetValue(nIndex, nSubIndex), ParseLong(pszDefault, 0)));
		}

		public int GetParameterIntValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return ParseInt(GetValue(nIndex, nSubIndex, iModule, bSubExtends), 0);
		}

		public int GetLowLimit(int nIndex, int nSubIndex)
		{
			return ParseInt(Entry(nIndex, nSubIndex, "LowLimit"), 0);
		}

		public int GetHighLimit(int nIndex, int nSubIndex)
		{
			return ParseInt(Entry(nIndex, nSubIndex, "HighLimit"), 0);
		}

		public string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "LowLimit") ?? "";
		}

		public string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "HighLimit") ?? "";
		}

		public bool GetPDOMapping(int nIndex, int nSubIndex)
		{
			return GetPDOMapping(nIndex, nSubIndex, -1, false);
		}

		public bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends)
		{
			return ParseInt(Get(Section(nIndex, nSubIndex, iModule, bSubExtends), "PDOMapping"), 0) != 0;
		}

		public int GetNrOfSupportedModules()
		{
			return ParseInt(Get("SupportedModules", "NrOfEntries"), 0);
		}

		public string GetProductNameOfModule(int modulnr)
		{
			return Get(string.Format("M{0}ModuleInfo", modulnr), "ProductName") ?? "";
		}

		/// <summary>
		/// The modules whose [MnModuleInfo] ProductNumber is the ident number.
		/// </summary>
		public IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber)
		{
			List<ushort> ids = new List<ushort>();
			for (int i = 1; i <= GetNrOfSupportedModules(); i++)
				if (ParseLong(Get(string.Format("M{0}ModuleInfo", i), "ProductNumber"), -1) == usIdentNumber)
					ids.Add((ushort)i);
			return ids;
		}

		public int GetModuleIdByIdentNr(ushort uiIdentNumber)
		{
			IList<ushort> ids = GetModuleIdsByIdentNr(uiIdentNumber);
			return ids.Count > 0 ? ids[0] : -1;
		}

		/// <summary>
		/// For a module (iSubModule &gt; 0) the number of objects it extends; else the device's objects.
		/// </summary>
		public int GetNrOfSupportedObjects(int iSubModule)
		{
			return iSubModule > 0 ? ReadList(string.Format("M{0}SubExtends", iSubModule)).Count : _objects.Count;
		}

		public int GetObjectIndexModule(int iSubModule, int iEntry)
		{
			return ParseInt(Get(string.Format("M{0}SubExtends", iSubModule), iEntry.ToString()), 0);
		}

		/// <summary>
		/// The number of subentries one module adds to an extended object (Count); bDataInBit when each bit of a
		/// BOOLEAN entry stands for one.
		/// </summary>
		public int GetObjectModuleCount(int iSubModule, int iIndex, out bool bDataInBit)
		{
			string section = string.Format("M{0}SubExt{1:X4}", iSubModule, iIndex);
			bDataInBit = GetDataTypeIndex(iIndex, 1, iSubModule, true) == 1;
			return ParseInt(Get(section, "Count"), 0);
		}

		public byte GetObjectExtendInfo(int iSubModule, int iIndex)
		{
			return (byte)ParseInt(Get(string.Format("M{0}SubExt{1:X4}", iSubModule, iIndex), "ObjExtend"), 0);
		}

		public int GetNrOfFixedObjects(int iSubModule)
		{
			return ReadList(string.Format("M{0}FixedObjects", iSubModule)).Count;
		}

		public int GetFixedObjectModule(int iSubModule, int iEntry)
		{
			return ParseInt(Get(string.Format("M{0}FixedObjects", iSubModule), iEntry.ToString()), 0);
		}

		public byte DCFGetNodeId()
		{
			return (byte)ParseInt(Get("DeviceComissioning", "NodeId") ?? Get("DeviceComissioning", "NodeID"), 0);
		}

		public ushort DCFGetBaudrate()
		{
			return (ushort)ParseInt(Get("DeviceComissioning", "Baudrate"), 0);
		}

		public string DCFGetNodeName()
		{
			return Get("DeviceComissioning", "NodeName") ?? "";
		}

		public bool DCFHasModuleList()
		{
			return _sections.ContainsKey("ConnectedModules");
		}

		public List<ushort> DCFGetModuleList()
		{
			return ReadList("ConnectedModules").Select(m => (ushort)m).ToList();
		}
	}
}
