using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	/// <summary>
	/// Shared helpers for the script driver: running commands with error propagation, waiting on UI
	/// conditions, and checking device identifications, addresses and variable names.
	/// </summary>
	internal static class Common
	{
		#region CommandManager
		/// <summary>
		/// Resolved once when the class is first used; the cast requires the engine's command
		/// manager to implement ICommandManager7, otherwise the type initializer fails.
		/// </summary>
		private static readonly ICommandManager7 MANAGER = (ICommandManager7)APEnvironment.Engine.CommandManager;

		/// <summary>
		/// Executes a command, and propagates an exception if one was raised during execution
		/// </summary>
		public static void ExecuteCommand(Guid guid, string[] batchArguments)
		{
			Exception exception = null;
			// Only exceptions for this command's guid are captured, and their message box is
			// suppressed so the error reaches the script as an exception instead of a dialog.
			EventHandler<CommandExceptionEventArgs> handler = (sender, args) =>
				{
					if (args.CommandGuid == guid)
					{
						exception = args.Exception;
						args.SuppressMessage();
					}
				};
 
			try
			{
				// Subscribed before execution so an exception raised during the command is not
				// missed.
				MANAGER.CommandRaisedException += handler;
 
				MANAGER.ExecuteCommand(guid, batchArguments);
			}
			finally
			{
				// Unsubscribing in finally keeps handlers from piling up on the shared manager
				// even when ExecuteCommand itself throws. A captured exception is wrapped, keeping
				// the original as InnerException; if ExecuteCommand also threw, the wrapped one
				// replaces it.
				MANAGER.CommandRaisedException -= handler;
				if (exception != null)
				{
					throw new Exception(string.Format(Strings.ExceptionWasRaisedX0, exception.Message), exception);
				}
			}
		}
		#endregion

		#region UserInterface
		/// <summary>
		/// Shared empty read-only list; callers cannot add to it, so one instance can be returned
		/// everywhere.
		/// </summary>
		internal static readonly IList<object> READONLY = new System.Collections.ObjectModel.ReadOnlyCollection<object>(new object[0]);

		internal static readonly IConverterFromIEC ConverterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
		internal static readonly IConverterToIEC ConverterToIec = APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal);

		/// <summary>Blocks until a specific condition is met, or until the given timeout elapses.</summary>
		/// <exception cref="TimeoutException">if the condition isn't met within the given timeout.</exception>
		internal static void WaitForCondition(Func<bool> condition, int timeout)
		{
			// Pumps pending messages first so a condition that depends on queued UI work can
			// already be true on the first check.
			Application.DoEvents();

			// If the condition is already met, no further waiting is needed
			if (condition())
				return;

			// Cleared by the timer tick; the loop ends when either the condition holds or the
			// timeout has elapsed.
			bool bHaveToWait = true;
			// A Windows Forms timer fires on this thread through the message queue, which is why
			// the loop below must keep pumping messages for the timeout to ever trigger.
			using (Timer timer = new Timer())
			{
				// Timeout is in milliseconds; a Windows Forms timer rejects values below 1, so
				// zero or negative throws here.
				timer.Interval = timeout;
				// Setting this flag causes WaitForCondition() to just return.
				timer.Tick += (d,p) =>
							  {
								  timer.Stop();
								  bHaveToWait = false;
							  };
				timer.Start();

				// Wait until the condition is met or until the watchdog timer triggers
				while (bHaveToWait && !condition())
				{
					// Wait until a windows message is in the queue before processing the messages there.
					WaitMessage();
					// WaitMessage blocks until a message arrives, so the loop does not spin while
					// waiting, and the timer tick itself wakes it.
					Application.DoEvents();
				}
			}

			// Checked once more so a condition that became true on the last pump is not reported
			// as a timeout.
			if (!condition())
				throw new TimeoutException();
		}

        [DllImport("user32.dll", SetLastError = true)]
		private static extern bool WaitMessage();
		#endregion

		#region Viewer
		#region Import
		private static readonly Guid IMPORT_MAPPING_CSV_CMD = new Guid("{6AA1FB55-612D-4295-AF34-77FFD904FA44}");

		/// <summary>Imports the IO mappings of the object from a csv file, through the import command</summary>
		internal static void ImportCsv(string stFilePath, int nProjectHandle, Guid objectGuid)
		{
			ExecuteCommand(IMPORT_MAPPING_CSV_CMD, new string[] { nProjectHandle.ToString(System.Globalization.NumberFormatInfo.CurrentInfo), objectGuid.ToString(), stFilePath });
		}
		#endregion
		#endregion


		#region UI - Tree
		private static readonly Guid EXPORT_MAPPING_CSV_CMD = new Guid("{E898828E-47A5-4e5c-BC0F-4008FF1999EB}");

		/// <summary>Exports the IO mappings of the object to a csv file, through the export command</summary>
		internal static void ExportCsv(string stFilePath, int nProjectHandle, Guid objectGuid)
		{
			ExecuteCommand(EXPORT_MAPPING_CSV_CMD, new string[] { nProjectHandle.ToString(System.Globalization.NumberFormatInfo.CurrentInfo), objectGuid.ToString(), stFilePath });
		}
		#endregion

		#region DeviceRepository
		#region Plug and Parameterize
		/// <summary>
		/// Builds the dotted path of a parameter section by walking up to the root, e.g.
		/// "Root.Sub.Leaf"; null gives an empty string.
		/// </summary>
		internal static string MakeSectionString(IParameterSection section)
		{
			if (section == null)
				return "";
			else if (section.Section == null)
				return section.Name;
			else
				return MakeSectionString(section.Section) + "." + section.Name;
		}
		#endregion

		/// <summary>checks if it's possible to plug the given device on to the fieldbus with the given configuration</summary>
		/// <param name="stFoundVersion">the found version number if the version number of the parameter was new(er)</param>
		/// <exception cref="InvalidOperationException">on error</exception>
		internal static void CheckDeviceIdentification(int iDeviceType, string stDeviceID, string stModuleID, string stDeviceVersion, out string stFoundVersion, IDeviceIdentification parentId)
		{
			// Each flag tells whether that value matched any device at all, even if no single
			// device matched all of them.
			bool bFoundDeviceType, bFoundDeviceID, bFoundModuleID, bFoundVersion;
			IDeviceDescription desc = FindDeviceDescription(iDeviceType, stDeviceID, stModuleID, stDeviceVersion,
				out bFoundDeviceType, out bFoundDeviceID, out bFoundModuleID, out bFoundVersion, parentId);

			if (desc == null)
			{
				string deviceType =  string.Format(Strings.DeviceType0, iDeviceType);
				string deviceID = string.Format(Strings.DeviceID0, stDeviceID);
				string moduleId = string.Format(Strings.ModuleID0, stModuleID);
				string version = string.Format(Strings.DeviceVersion0, string.IsNullOrEmpty(stDeviceVersion) ? 
					Strings.Newest : stDeviceVersion);
				// Every value exists somewhere but never together on one device, so the full
				// identification is reported instead of a list of missing parts.
				if (bFoundDeviceType && bFoundDeviceID && bFoundModuleID && bFoundVersion)
					throw new InvalidOperationException(Strings.NoDeviceWithTheFollowingIdentificationFound + string.Join(", ", deviceType, deviceID, moduleId, version));

				List<string> notFoundItems = new List<string>(4);
				if (!bFoundDeviceType)
					notFoundItems.Add(deviceType);
				if (!bFoundDeviceID)
					notFoundItems.Add(deviceID);
				if (!bFoundModuleID)
					notFoundItems.Add(moduleId);
				if (!bFoundVersion)
					notFoundItems.Add(version);

				// Only the values that matched no device are listed, so the message points at the
				// wrong part of the identification.
				throw new InvalidOperationException(Strings.NoDeviceDescriptionWasFoundBecauseTheFollowingConfiguration + string.Join(", ", notFoundItems.ToArray()));
			}

			// When no version was requested, this is the newest version found, which callers then
			// pass on instead of the empty one.
			stFoundVersion = desc.DeviceIdentification.Version;
		}

		/// <summary>checks if a device description with the given identification values exists. Returned values show if specific values have been found.</summary>
		internal static IDeviceDescription FindDeviceDescription(int iDeviceType, string stDeviceID, string stModuleID, string stVersion,
			out bool bFoundDeviceType, out bool bFoundDeviceID, out bool bFoundModuleID, out bool bFoundVersion, IDeviceIdentification parentId)
		{
			// An empty module id or version means "don't care", so those flags start as found.
			bool bCheckModuleID = !string.IsNullOrEmpty(stModuleID);
			bool bCheckVersion = !string.IsNullOrEmpty(stVersion);

			bFoundDeviceType = false;
			bFoundDeviceID = false;
			bFoundModuleID = !bCheckModuleID;
			bFoundVersion = !bCheckVersion;

			IDeviceDescription foundItem = null;
            // All global devices; devices local to the parent are put in front of them below.
            var localAndGlobalDevices = APEnvironment.DeviceRepository.GetAllDevices().Cast<IDeviceDescription>();
            if (parentId != null)
            {
                // Parent-local devices come first, so when an exact version is requested a local
                // match wins through the break below.
                localAndGlobalDevices = APEnvironment.DeviceRepository.GetAllDevices(parentId).Cast<IDeviceDescription>().Concat(localAndGlobalDevices);
            }
			foreach (IDeviceDescription descItem in localAndGlobalDevices)
			{
				IDeviceIdentification id = descItem.DeviceIdentification;
				IModuleIdentification modId = null;

				if (id.Type == iDeviceType)
					bFoundDeviceType = true;

				// Device ids compare case-insensitively, while module ids and versions below
				// compare exactly.
				if (string.Compare(id.Id, stDeviceID, StringComparison.InvariantCultureIgnoreCase) == 0)
					bFoundDeviceID = true;

				if (bCheckModuleID)
				{
					modId = id as IModuleIdentification;
					if (modId != null && modId.ModuleId == stModuleID)
						bFoundModuleID = true;
				}

				if (bCheckVersion && id.Version == stVersion)
					bFoundVersion = true;

				// Type and id must match on the same device; module id and version then narrow it
				// down.
				if (id.Type == iDeviceType && string.Compare(id.Id, stDeviceID, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					if (!bCheckModuleID || (modId != null && modId.ModuleId == stModuleID))
					{
						// Without a requested version the newest matching device is kept; on equal
						// versions the first one seen stays.
						if (!bCheckVersion)
						{
							// maybe remember the newest version
							if (foundItem == null || CompareDeviceVersion(foundItem.DeviceIdentification.Version, descItem.DeviceIdentification.Version) < 0)
								foundItem = descItem;
						}
						else if (id.Version == stVersion)
						{
							// An exact version match ends the search at once.
							foundItem = descItem;
							break;
						}
					}
				}
			}

			return foundItem;
		}

		/// <summary>Compares strings if they are parsable to dotted version numbers, otherwise performs ordinal string comparing.</summary>
		/// <returns>a negative number if version2 is newer, 0 if versions are equal or a positive number if version1 is newer.</returns>
		internal static int CompareDeviceVersion(string stVersion1, string stVersion2)
		{
			// Versions that both parse compare numerically, so "2.10" is newer than "2.9";
			// otherwise ordinal string order is used, where "2.10" sorts before "2.9".
			Version ver1 = ParseVersion(stVersion1);
			Version ver2 = ParseVersion(stVersion2);

			if (ver1 != null && ver2 != null)
			{
				if (ver1 < ver2)
					return -1;
				else if (ver1 == ver2)
					return 0;
				else
					return +1;
			}

			return string.Compare(stVersion1, stVersion2, StringComparison.Ordinal);
		}

		/// <summary>Parses a string to a number in dotted notation e.g. "2" "2.3" "2.3.4"</summary>
		/// <returns>the version object on success, null on error</returns>
		internal static Version ParseVersion(string stVersion)
		{
			Version newVersion;
			// Version.TryParse needs at least two components, so a single number such as "2"
			// yields null and falls back to string comparison.
			if (Version.TryParse(stVersion, out newVersion))
				return newVersion;
			else
				return null;
		}
		#endregion

		/// <summary>Checks an address for correctness</summary>
		/// <exception cref="FormatException">if the address is not valid</exception>
		/// <exception cref="InvalidOperationException">if the channelType doesn't match the address type</exception>
		/// <param name="newAddress">address to be checked</param>
		/// <param name="channelType">the channel type that should be created</param>
		/// <param name="oldAddress">the old address the format of should be compared to</param>
		internal static void CheckAddress(string newAddress, ChannelType channelType, string oldAddress)
		{
			// A null address is accepted without any check.
			if (newAddress == null)
				return;

			// The scanner must match a direct variable such as %IX0.0 as its first token.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(newAddress, false, false, false, false);
			IToken token;

			// check if we have a direct var at all
			if (scanner.Match(TokenType.DIRECT, true, out token) <= 0)
				throw new FormatException(Strings.InvalidAddressGenericParserMessage);

			// now we know we have a direct variable, check for overflow
			bool bOverflow;
			DirectVariableLocation location;
			DirectVariableSize size;
			int[] components;
			// Location, size and component count are compared with the old address below, so a new
			// address must keep the old one's shape.
			scanner.GetDirectVariable(token, out location, out size, out components, out bOverflow);
			if (bOverflow)
				throw new FormatException(Strings.InvalidAddressOverflow);

			// now make sure old address matches the new one
			IScanner oldScanner = APEnvironment.LanguageModelMgr.CreateScanner(oldAddress, false, false, false, false);
			// The old address is parsed the same way and must itself be a direct variable,
			// otherwise the comparison is impossible.
			if (oldScanner.Match(TokenType.DIRECT, true, out token) <= 0)
				throw new InvalidOperationException(Strings.InvalidAddressOldAddressIsInvalid);
			DirectVariableLocation oldLocation;
			DirectVariableSize oldSize;
			int[] oldComponents;
			oldScanner.GetDirectVariable(token, out oldLocation, out oldSize, out oldComponents, out bOverflow);

			if (oldLocation != location)
				throw new FormatException(string.Format(Strings.InvalidAddressLocationX0DoesNotMatchX1, location, oldLocation));
			if (oldSize != size)
				throw new FormatException(string.Format(Strings.InvalidAddressSizeX0DoesNotMatchX1, size, oldSize));
			if (oldComponents.Length != components.Length)
				throw new FormatException(string.Format(Strings.InvalidAddressNumberOfComponentsX0DoesNotMatchX1, components.Length, oldComponents.Length));

			// now make sure the channelType matches the address type
			if (channelType == ChannelType.Input && !newAddress.Contains("%I"))
				throw new FormatException(string.Format(Strings.InvalidAddressChannelTypeX0RequiresAddressTypeX1, channelType, "%I"));
			// Read-only outputs also need an output address.
			if (channelType == ChannelType.Output || channelType == ChannelType.OutputReadOnly)
			{
				if (!newAddress.Contains("%Q"))
					throw new FormatException(string.Format(Strings.InvalidAddressChannelTypeX0RequiresAddressTypeX1, channelType, "%Q"));
			}
		}
		
		/// <summary>Checks a variable (as in mapping table) for correctness</summary>
		/// <exception cref="FormatException">if the variable is not valid</exception>
		/// <param name="variable">variable to be checked</param>
		internal static void CheckVariableName(string variable)
		{
			// empty is allowed
			if (string.IsNullOrEmpty(variable))
				return;

            // The parser must accept the whole text as an expression; anything left over is
            // checked in the loop below.
            IScanner scanner = APEnvironment.LMServiceProvider.CreatorService.CreateScanner(variable, true, true, true, true);
            IParser2 parser = APEnvironment.LMServiceProvider.CreatorService.CreateParser(scanner) as IParser2;
            if(parser.ParseExpression() == null)
                throw new FormatException(Strings.InvalidVariableNameIdentifierExpected);
            
            // variable was fully parsed, but what if inner variables aren't correct?
            int iOffset = scanner.SourceOffset;
            IToken token;
            TokenType current = scanner.CurrentToken.Type;
            // After the expression only commas may follow up to the end of the text; any other
            // token is reported as trailing garbage.
            while (current != TokenType.EOF)
            {
                if (current != TokenType.COMMA)
                    throw new FormatException(string.Format(Strings.InvalidVariableName0AfterIdentifierFound, variable.Substring(iOffset)));
                current = scanner.GetNext(out token);
            }
		}
	}
}
