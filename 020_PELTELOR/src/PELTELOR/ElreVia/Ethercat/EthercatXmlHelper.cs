/*
 * Finds the EtherCAT slave information among the device's custom items and builds from it a
 * directory of objects keyed by index, with one item per subindex. It also loads and saves the
 * startup parameter list of one connector: Load turns each stored parameter into an SDOITEM,
 * decodes its transition bitmask into names, takes its data type from the directory and sorts by
 * line. Save removes every startup parameter of that connector and adds the list again in its
 * current order. The SDO and IDN lists are separate but share Load and Save; Device must be set
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using CodeBase.Utils.EtherCat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using SdoConstants = Evsatro.WHSB.ETCConstants;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// Reads a slave's object directory from the EtherCAT slave information (ESI) its description
	/// carries as a custom item, and loads and saves its startup parameters (SDOs or, for a Sercos
	/// drive, IDNs) in the startup parameters of its connector.
	/// </summary>
	public class EthercatXmlHelper
	{
		/// <summary>
		/// The transitions of the EtherCAT state machine, by the bit that stands for them.
		/// </summary>
		private static readonly string[] s_transitions = { "IP", "PS", "PI", "SP", "SO", "SI", "OS", "OP", "OI", "IB", "BI", "II", "PP", "SS" };

		/// <summary>
		/// Filled by LoadSDOFromConfig and written back by SaveSDOToConfig; callers edit this same
		/// ArrayList of SDOITEM in place.
		/// </summary>
		private readonly ArrayList _sdoList = new ArrayList();

		private readonly ArrayList _idnList = new ArrayList();

		public EthercatXmlHelper(int nConnectorId)
		{
			ConnectorId = nConnectorId;
		}

		public int ConnectorId { get; }

		/// <summary>
		/// Must be set before any load or save, because ParameterSet reads its connectors without a
		/// null check.
		/// </summary>
		public IDeviceObject Device { get; set; }

		public ArrayList GetSDOList => _sdoList;

		public ArrayList GetIDNList => _idnList;

		/// <summary>
		/// The ESI element that holds the slave's mailbox and object directory, or null.
		/// </summary>
		private XElement Esi
		{
			get
			{
				if (Device?.CustomItems == null)
					return null;
				// All custom items are parsed again on each access, and the first whose XML holds
				// a Dictionary or Mailbox element at any depth wins. An item whose Data is not
				// well-formed XML makes XElement.Parse throw.
				foreach (ICustomItem item in Device.CustomItems)
				{
					XElement element = XElement.Parse(item.Data);
					// Matching on LocalName ignores XML namespaces here and in Child.
					if (element.Descendants().Any(e => e.Name.LocalName == "Dictionary" || e.Name.LocalName == "Mailbox"))
						return element;
				}
				return null;
			}
		}

		private static XElement Child(XElement element, string stName)
		{
			// A null element gives null, so chained Child calls on absent elements yield null
			// instead of throwing.
			return element?.Elements().FirstOrDefault(e => e.Name.LocalName == stName);
		}

		public bool HasSercos()
		{
			return Esi?.Descendants().Any(e => e.Name.LocalName == "SoE") ?? false;
		}

		public int NbrSercosChannels
		{
			get
			{
				XElement soe = Esi?.Descendants().FirstOrDefault(e => e.Name.LocalName == "SoE");
				int nChannels;
				// A missing SoE element, or a missing or non-numeric ChannelCount, gives 1
				// channel.
				return soe != null && int.TryParse((string)soe.Attribute("ChannelCount"), out nChannels) ? nChannels : 1;
			}
		}

		/// <summary>
		/// ESI numbers are decimal or hex with the prefix "#x".
		/// </summary>
		private static uint EsiNumber(string stValue)
		{
			// E.g. "#x1C12" gives 7186 and "16" gives 16; null, empty or unparsable text gives 0.
			stValue = (stValue ?? string.Empty).Trim();
			uint value;
			if (stValue.StartsWith("#x", StringComparison.OrdinalIgnoreCase))
				uint.TryParse(stValue.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
			else
				uint.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		/// <summary>
		/// The objects of the directory by index: an object of a structured data type gives one
		/// item per sub-item of that type, any other object one item at subindex 0.
		/// </summary>
		public LDictionary<uint, LList<SDOITEM>> CreateObjectDirectoryFromXML()
		{
			LDictionary<uint, LList<SDOITEM>> directory = new LDictionary<uint, LList<SDOITEM>>();
			// With no ESI or no Dictionary element the directory is returned empty.
			XElement dictionary = Esi?.Descendants().FirstOrDefault(e => e.Name.LocalName == "Dictionary");
			if (dictionary == null)
				return directory;
			Dictionary<string, XElement> dataTypes = new Dictionary<string, XElement>();
			// Types are keyed by the text of their Name child; a later type with the same name
			// replaces an earlier one.
			foreach (XElement dataType in Child(dictionary, "DataTypes")?.Elements() ?? Enumerable.Empty<XElement>())
				dataTypes[(string)Child(dataType, "Name")] = dataType;

			foreach (XElement obj in Child(dictionary, "Objects")?.Elements() ?? Enumerable.Empty<XElement>())
			{
				uint uiIndex = EsiNumber((string)Child(obj, "Index"));
				string stType = (string)Child(obj, "Type");
				LList<SDOITEM> items = new LList<SDOITEM>();
				XElement dataType;
				// Sub-items are used only when the object's type is found and has at least one
				// SubItem child. Each sub-item is then named "object name - sub-item name" with
				// its own subindex, type and bit size.
				if (stType != null && dataTypes.TryGetValue(stType, out dataType) && Child(dataType, "SubItem") != null)
				{
					foreach (XElement sub in dataType.Elements().Where(e => e.Name.LocalName == "SubItem"))
						items.Add(Item(uiIndex, (ushort)EsiNumber((string)Child(sub, "SubIdx")), (string)Child(obj, "Name") + " - " + (string)Child(sub, "Name"), (string)Child(sub, "Type"), (string)Child(sub, "BitSize")));
				}
				else
					items.Add(Item(uiIndex, 0, (string)Child(obj, "Name"), stType, (string)Child(obj, "BitSize")));
				// A second object with the same index replaces the first one's items.
				directory[uiIndex] = items;
			}
			return directory;
		}

		private static SDOITEM Item(uint uiIndex, ushort usSubIndex, string stName, string stType, string stBitSize)
		{
			// A missing name or type becomes empty text, and a missing bit size becomes 0 through
			// EsiNumber.
			return new SDOITEM { uiIndex = uiIndex, usSubIndex = usSubIndex, sName = stName ?? string.Empty, sDataType = stType ?? string.Empty, uiSize = EsiNumber(stBitSize) };
		}

		private IParameterSet5 ParameterSet
		{
			get
			{
				// The first connector with a matching id decides; null results when none matches
				// or its host parameter set is not an IParameterSet5.
				foreach (IConnector connector in Device.Connectors)
				{
					if (connector.ConnectorId == ConnectorId)
						return connector.HostParameterSet as IParameterSet5;
				}
				return null;
			}
		}

		public void LoadSDOFromConfig()
		{
			Load(_sdoList, false);
		}

		public void LoadIDNFromConfig()
		{
			Load(_idnList, true);
		}

		public void SaveSDOToConfig()
		{
			Save(_sdoList);
		}

		public void SaveIDNToConfig()
		{
			Save(_idnList);
		}

		private void Load(ArrayList list, bool bSercos)
		{
			// Items are gathered in a separate list and added only at the end, so an exception
			// while reading leaves this list empty.
			list.Clear();
			LDictionary<uint, LList<SDOITEM>> directory = CreateObjectDirectoryFromXML();
			List<SDOITEM> items = new List<SDOITEM>();
			foreach (IParameter10 parameter in StartupParameterHelper.GetStartupParameters(ParameterSet))
			{
				SDOITEM item = new SDOITEM();
				item.sName = parameter.VisibleName ?? string.Empty;
				item.sComment = parameter.Description ?? string.Empty;
				item.uiIndex = (uint)Number(parameter, SdoConstants.CAN_PARAMETER_SDO_INDEX);
				item.usSubIndex = (ushort)Number(parameter, SdoConstants.CAN_PARAMETER_SDO_SUBINDEX);
				item.uiSize = (uint)Number(parameter, SdoConstants.CAN_PARAMETER_SDO_SIZE);
				item.uiLine = (uint)Number(parameter, SdoConstants.CAN_PARAMETER_SDO_LINE);
				// The value is kept as the raw text stored in the parameter.
				item.sValue = parameter.SubElements[SdoConstants.CAN_PARAMETER_SDO_VALUE].Value ?? string.Empty;
				item.bAbortWhenError = Flag(parameter, SdoConstants.CAN_PARAMETER_SDO_ABORTIFERROR);
				item.bCompleteAccess = Flag(parameter, SdoConstants.CAN_PARAMETER_SDO_COMPLETE);
				long transitions = Number(parameter, SdoConstants.CAN_PARAMETER_SDO_TRANSITION);
				// Bit i of the mask stands for s_transitions[i]; e.g. 6 (bits 1 and 2) gives
				// "PS,PI".
				item.sTransition = string.Join(",", s_transitions.Where((t, i) => (transitions & (1L << i)) != 0));
				item.bIsSercos3 = bSercos;
				// For a Sercos drive the stored subindex is the drive channel.
				if (bSercos)
					item.iSercosChannel = item.usSubIndex;
				LList<SDOITEM> objects;
				// The data type is not stored with the parameter; it is found only through the
				// directory entry with the same index and subindex.
				if (directory.TryGetValue(item.uiIndex, out objects))
				{
					SDOITEM obj = objects.FirstOrDefault(o => o.usSubIndex == item.usSubIndex);
					if (obj != null)
						item.sDataType = obj.sDataType;
				}
				items.Add(item);
			}
			// OrderBy is stable, so items with equal line numbers keep their reading order.
			list.AddRange(items.OrderBy(i => i.uiLine).ToList());
		}

		private void Save(ArrayList list)
		{
			IParameterSet5 parameterSet = ParameterSet;
			// The startup parameters are copied with ToList first, so removing them does not
			// change the sequence being enumerated.
			foreach (IParameter10 parameter in StartupParameterHelper.GetStartupParameters(parameterSet).ToList())
				StartupParameterHelper.RemoveStartupParameter(parameterSet, parameter.Id);
			for (int i = 0; i < list.Count; i++)
			{
				SDOITEM item = (SDOITEM)list[i];
				long transitions = 0;
				// Names are trimmed and upper-cased before lookup, and unknown names are dropped;
				// e.g. "ps, pi" gives 6, and empty or null text gives 0.
				foreach (string stTransition in (item.sTransition ?? string.Empty).Split(','))
				{
					int nBit = Array.IndexOf(s_transitions, stTransition.Trim().ToUpperInvariant());
					if (nBit >= 0)
						transitions |= 1L << nBit;
				}
				// Line is rewritten as list position + 1, so the order of the list, not each
				// item's uiLine, decides the stored lines; for Sercos items the drive channel goes
				// into SubIndex.
				StartupParameterHelper.AddStartupParameter(parameterSet, new StartupParameterValues
				{
					Name = item.sName,
					Comment = item.sComment ?? string.Empty,
					Index = item.uiIndex,
					SubIndex = item.bIsSercos3 ? item.iSercosChannel : item.usSubIndex,
					Value = item.sValue,
					BitSize = item.uiSize,
					AbortIfError = item.bAbortWhenError,
					Line = i + 1,
					Transition = transitions,
					Complete = item.bCompleteAccess,
				});
			}
		}

		/// <summary>
		/// "16#" text is read as hex with underscores removed, e.g. "16#1C_12" gives 7186; other
		/// text is read as decimal, and missing or bad text gives 0.
		/// </summary>
		private static long Number(IParameter10 parameter, string stElement)
		{
			string stValue = (parameter.SubElements[stElement].Value ?? string.Empty).Trim();
			long value;
			if (stValue.StartsWith("16#", StringComparison.Ordinal))
				long.TryParse(stValue.Substring(3).Replace("_", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
			else
				long.TryParse(stValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		private static bool Flag(IParameter10 parameter, string stElement)
		{
			// Only "TRUE" in any case counts as set; null or any other text gives false.
			return string.Equals(parameter.SubElements[stElement].Value, "TRUE", StringComparison.OrdinalIgnoreCase);
		}
	}
}
