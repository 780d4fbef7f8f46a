using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace EasyConn
{
    /// <summary>
    /// EasyConn - a command-line app that discovers, identifies and configures controllers over Ethernet (NDP)
    /// </summary>
    class Program
    {
        #region Types

        /// <summary>
        /// Marshal type: NDP device
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NdpDeviceMarshal
        {
            /// <summary>
            /// Device ID.
            /// </summary>
            public NdpIdMarshal Id;

            /// <summary>
            /// Device IP address.
            /// </summary>
            public NdpIpMarshal IP;
        }

        /// <summary>
        /// Marshal type: NDP device id.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NdpIdMarshal
        {
            /// <summary>
            /// Vendor id
            /// </summary>
            public int VendorId;

            /// <summary>
            /// Type id
            /// </summary>
            public int TypeId;

            /// <summary>
            /// Product id
            /// </summary>
            public int ProductId;

            /// <summary>
            /// Firmware version
            /// </summary>
            public int Version;

            /// <summary>
            /// Controller name
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string Name;

            /// <summary>
            /// Controller MAC address
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] MacAddress;
        }

        /// <summary>
        /// Marshal type: NDP device IP address.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct NdpIpMarshal
        {
            /// <summary>
            /// Configuration type: 0 - manual configuration, 1 - automatic (DHCP).
            /// </summary>
            public byte ConfigType;

            /// <summary>
            /// IP address
            /// </summary>
            public int IP;

            /// <summary>
            /// Network Mask
            /// </summary>
            public int Netmask;

            /// <summary>
            /// Gateway
            /// </summary>
            public int Gateway;
        }

        #endregion

        #region NDP function declarations with marshaling (native methods, imported to managed code)

        /// <summary>
        /// NDP Discovery (native function)
        /// </summary>
        [DllImport("ndp_lib.dll", EntryPoint = "ndp_discovery_devices", BestFitMapping = false, ThrowOnUnmappableChar = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int DiscoveryDevices(string name);

        /// <summary>
        /// NDP Discovery Device (native function)
        /// </summary>
        [DllImport("ndp_lib.dll", EntryPoint = "ndp_discovery_device", CallingConvention = CallingConvention.Cdecl)]
        private static extern int DiscoveryDevice(int deviceIndex, [In, Out] ref NdpDeviceMarshal device);

        /// <summary>
        /// NDP Identify Device (native function)
        /// </summary>
        [DllImport("ndp_lib.dll", EntryPoint = "ndp_identify_device", CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        private static extern int IdentifyDevice(string name, byte[] mac);

        /// <summary>
        /// NDP Set IP Address (native function)
        /// </summary>
        /// <param name="name">eth identifier</param>
        /// <param name="mac">mac</param>
        /// <param name="ip">IP configuration</param>
        [DllImport("ndp_lib.dll", EntryPoint = "ndp_set_ip", CallingConvention = CallingConvention.Cdecl, BestFitMapping = false, ThrowOnUnmappableChar = true)]
        private static extern int SetIpDevice(string name, byte[] mac, ref NdpIpMarshal ip);

        /// <summary>
        /// Set default timeout (native function)
        /// </summary>
        [DllImport("ndp_lib.dll", EntryPoint = "ndp_discovery_set_timeout", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetTimeOut(uint time);

        #endregion

        #region Constants

        /// <summary>
        /// Result code: success.
        /// </summary>
        const int Success = 0;

        /// <summary>
        /// Result code: error in command-line arguments.
        /// </summary>
        const int ErrorCodeArguments = 2025;

        #endregion

        #region Formatted messages

        /// <summary>
        /// Error message: write it to the error output and return the arguments error code.
        /// </summary>
        private static int ErrorArguments(string errorMessage)
        {
            // Messages go to standard error so the tab-separated scan output on standard out is
            // never mixed with them.
            Console.Error.WriteLine("error: " + errorMessage);
            return ErrorCodeArguments;
        }

        /// <summary>
        /// Error message: too few arguments
        /// </summary>
        private static int ErrorTooFewArgs()
        {
            return ErrorArguments("too few arguments");
        }

        #endregion

        /// <summary>
        /// The application entry point.
        /// </summary>
        /// <param name="args">Command line arguments</param>
        /// <returns>Success (0) or the last error (non zero)</returns>
        private static int Main(string[] args)
        {
            // no arguments?
            if (args == null || args.Length == 0)
            {
                return ErrorArguments("no arguments");
            }

            bool doHelp = false;
            bool firstDone = true;
            string messageError = null;
            string commandName = null;
            int i = 0;
            // Only the first argument that is not an option is taken as the command; the loop
            // stops after it, so i then points one past the command name.
            for ( ; i < args.Length && firstDone && messageError == null; i++)
            {
                // get first CLI argument
                string current = args[i];

                // command line options
                switch (current)
                {
                    // "--" ends option parsing without giving a command, so "easyconn --" ends
                    // with "missing command name".
                    case "--":
                        firstDone = false;
                        continue;
                    // Help also stops the loop, so anything after "--help" is ignored and help
                    // wins over a command given later.
                    case "--help":
                        doHelp = true;
                        firstDone = false;
                        continue;
                }

                // not an option: it's the command name (check if is correct only later)
                commandName = current;
                // The name is not checked here; ExecuteCommand rejects unknown names, after the
                // native timeout has been set.
                firstDone = false;
            }

            // need show the help?
            if (doHelp)
            {
                Console.Out.WriteLine(
                    string.Join(Environment.NewLine,
                        "Usage:",
                        "  easyconn identify ETH_ID MAC",
                        "  easyconn setipconfig ETH_ID MAC IP SUBNET GATEWAY DHCP",
                        "  easyconn scan [--progress]",
                        "  easyconn --help",
                        "",
                        "EasyConn: A CLI tool for managing connections to controllers (e.g., PLCs).",
                        "Provides services for discovering, identifying, and configuring Ethernet-connected devices.",
                        "",
                        "Commands:",

                        "  identify ETH_ID MAC",
                        "    Blinks the controller's display to physically locate the equipment.",
                        "    Use the 'scan' command to obtain ETH_ID and MAC values for the target controller.",
                        "",
                        "    Parameters:",
                        "      ETH_ID: The ID of the local Ethernet interface (e.g., \"{00000000-0000-0000-0000-000000000000}\").",
                        "      MAC:    The MAC address of the controller (colon-separated hex, e.g., \"00:11:22:33:44:55\").",
                        "",
                        "    Example: easyconn identify {12345678-ABCD-EFGH-IJKL-0123456789AB} 00:11:22:33:44:55",
                        "",

                        "  setipconfig ETH_ID MAC IP SUBNET GATEWAY DHCP",
                        "    Configures the Ethernet settings (IP, subnet mask, gateway, and DHCP) for a controller.",
                        "    Use the 'scan' command to obtain ETH_ID and MAC values for the target controller.",
                        "",
                        "    Parameters:",
                        "      ETH_ID:  The ID of the local Ethernet interface (e.g., \"{00000000-0000-0000-0000-000000000000}\").",
                        "      MAC:     The MAC address of the controller (colon-separated hex, e.g., \"00:11:22:33:44:55\").",
                        "      IP:      The IP address (dotted decimal, e.g., \"192.168.1.100\").",
                        "      SUBNET:  The subnet mask (dotted decimal, e.g., \"255.255.255.0\").",
                        "      GATEWAY: The gateway address (dotted decimal, e.g., \"192.168.1.1\").",
                        "      DHCP:    DHCP status (0 = disabled, 1 = enabled).",
                        "",
                        "    Example: easyconn setipconfig {12345678-ABCD-EFGH-IJKL-0123456789AB} 00:11:22:33:44:55 192.168.1.100 255.255.255.0 192.168.1.1 0",
                        "",

                        "  scan [--progress]",
                        "    Scans and lists all reachable active devices across local Ethernet interfaces from this computer.",
                        "    Output is tab-separated lines with the following columns:",
                        "       TYPE     Controller device type (integer).",
                        "       ID       Controller device ID (vendor ID and product ID as hex, space-separated, e.g., \"1A2B 3C4D\").",
                        "       VERSION  Controller firmware version (dotted decimal from 4 bytes, e.g., \"1.2.3.4\").",
                        "       MAC      MAC address of the controller's Ethernet (colon-separated hex, e.g., \"00:11:22:33:44:55\").",
                        "       IP       IP address of the controller's Ethernet (dotted decimal, e.g., \"192.168.1.100\").",
                        "       SUBNET   Subnet mask of the controller's Ethernet (dotted decimal, e.g., \"255.255.255.0\").",
                        "       GATEWAY  Gateway address of the controller's Ethernet (dotted decimal, e.g., \"192.168.1.1\").",
                        "       DHCP     DHCP status of the controller's Ethernet (0 = disabled, 1 = enabled).",
                        "       NAME     Controller name (string, up to 256 characters).",
                        "       ETH_ID   Local Ethernet interface ID used to reach the controller (e.g., \"{00000000-0000-0000-0000-000000000000}\").",
                        "    Scan option:",
                        "      --progress: Show progress information during scanning (lines prefixed with \"#\", e.g., \"#interfaces: 2\").",
                        "",
                        "    Example: easyconn scan --progress",
                        "",
                        "Global Options:",
                        "  --help:               Display this help message.",
                        "",
                        "Notes:",
                        "- Discovery timeout is fixed at 1000 ms.",
                        "- Exit codes: 0 = success, 2025 = argument errors, other - is from \"ndp_lib.dll\".",
                        "- Requires \"ndp_lib.dll\" for native functions.",
                        ""));

                // Help exits before any native call, so it works even when ndp_lib.dll cannot be
                // loaded.
                return Success;
            }

            // error on command line arguments
            if (messageError != null)
            {
                // No path in the loop sets messageError, so this branch is never taken while the
                // loop stays as written.
                return ErrorArguments(messageError);
            }

            // check the command name
            if (commandName == null)
            {
                return ErrorArguments("missing command name");
            }

            // important default setting
            SetTimeOut(1000);

            // the arguments after the command name (i.e. of the command that will be executed)
            int commandStart = i;

            // execute the command
            return ExecuteCommand(Console.Out, commandName, args, commandStart);
        }

        /// <summary>
        /// Execute a command.
        /// </summary>
        /// <param name="commandName">Command name</param>
        /// <param name="args">Command line arguments</param>
        /// <param name="startIndex">Index of the first (possible) command argument</param>
        /// <returns>Result code</returns>
        private static int ExecuteCommand(System.IO.TextWriter writer, string commandName, string[] args, int startIndex)
        {
            // select the command
            switch (commandName)
            {
                case "identify":
                    return ExecuteIdentifyCommand(writer, args, startIndex);
                case "setipconfig":
                    return ExecuteSetIpConfig(writer, args, startIndex);
                case "scan":
                    return ExecuteScanCommand(writer, args, startIndex);
                default:
                    return ErrorArguments("unknown command: " + commandName);
            }
        }

        #region Identify command and methods

        /// <summary>
        /// Execute the "identify" command.
        /// </summary>
        private static int ExecuteIdentifyCommand(System.IO.TextWriter writer, string[] args, int startIndex)
        {
            // check count of arguments
            if (startIndex + 2 > args.Length)
            {
                // Extra arguments after the two required ones are ignored.
                return ErrorTooFewArgs();
            }

            string messageError = null;

            // parse command arguments (i.e. args[startIndex] and args[startIndex+1])
            string ethernetName = Formatter.FormatInterfaceName(args[startIndex]);
            // If the MAC fails to parse, macAddress is null and only messageError prevents passing
            // null to native code.
            byte[] macAddress = Parser.ParseMacAddress(args[startIndex + 1], ref messageError);
            if (messageError != null)
            {
                return ErrorArguments(messageError);
            }

            // call native NDP function
            return IdentifyDevice(ethernetName, macAddress);
        }

        #endregion

        #region SetIpConfig command and methods

        /// <summary>
        /// Execute the "setipconfig" command.
        /// </summary>
        private static int ExecuteSetIpConfig(System.IO.TextWriter writer, string[] args, int startIndex)
        {
            // check count of arguments
            if (startIndex + 6 > args.Length)
            {
                return ErrorTooFewArgs();
            }

            // Each parse writes messageError only on failure, so after all of them it holds the
            // last failing argument's message.
            string messageError = null;

            // parse command arguments (i.e. args[startIndex] .. args[startIndex+5])
            string ethernetName = Formatter.FormatInterfaceName(args[startIndex]);
            byte[] macAddress = Parser.ParseMacAddress(args[startIndex + 1], ref messageError);
            int ip = Parser.ParseIpAddress(args[startIndex + 2], "IP address", ref messageError);
            int netM = Parser.ParseIpAddress(args[startIndex + 3], "subnetwork mask", ref messageError);
            int gw = Parser.ParseIpAddress(args[startIndex + 4], "gateway", ref messageError);
            // The DHCP value is range-checked only as a byte; any 0..255 value is passed on,
            // although the help text documents only 0 and 1.
            byte confType = Parser.ParseByte(args[startIndex + 5], "configuration type", ref messageError);

            if (messageError != null)
            {
                return ErrorArguments(messageError);
            }

            // fill marshaling buffer
            NdpIpMarshal buffer;
            // All four fields are assigned before use, which C# requires for this uninitialised
            // local struct; the IP values keep the byte order from Parser.ParseIpAddress.
            buffer.IP = ip;
            buffer.Netmask = netM;
            buffer.Gateway = gw;
            buffer.ConfigType = confType;

            return SetIpDevice(ethernetName, macAddress, ref buffer);
        }

        #endregion

        #region Scan command and methods

        /// <summary>
        /// Execute the "scan" command.
        /// </summary>
        private static int ExecuteScanCommand(System.IO.TextWriter writer, string[] args, int startIndex)
        {
            // flags: inited or by params
            bool showProgress = false;

            // local: "--progress" or not
            void ShowProgress(string message)
            {
                if (showProgress)
                {
                    writer.WriteLine(message);
                }
            }

            // check options in command line
            bool firstDone = true;
            // Options are read only until the first argument that is neither "--" nor
            // "--progress"; that argument and everything after it are ignored.
            for (int i = startIndex ; i < args.Length && firstDone; i++)
            {
                // get first CLI argument
                string current = args[i];

                // command line options
                switch (current)
                {
                    case "--":
                        firstDone = false;
                        continue;
                    case "--progress":
                        showProgress = true;
                        continue;
                }

                // this is the end of options because it is not "--" or a valid named option ("--progress")
                firstDone = false;
            }

            // 1st step: enumerate "ethernet" (or all Ethernet based) interfaces
            NetworkInterface[] ethernetList = GetAllEthernetInterfaces();
            // Progress lines start with "#" so that consumers of the tab-separated output can skip
            // them.
            ShowProgress($"#interfaces: {ethernetList.Length}");

            // 2nd step: enumerate devices on each Ethernet (with marshaling for each device)
            foreach (NetworkInterface ethernetItem in ethernetList)
            {
                ShowProgress($"#scanning: {ethernetItem.Name}: {ethernetItem.Description}");

                // NOTE1: marshaling because native NDP function uses a special unsafe string boundary (??!), not UTF-8 or UTF-16
                // NOTE2: name format require extra prefix and \\\\; e.g. "\Device\NPF_{...}" in .NET become "//DeviceNPF_{...}"
                int devicesCount = DiscoveryDevices(Formatter.FormatInterfaceName(ethernetItem.Id));
                ShowProgress($"#devices: {devicesCount}");

                // enumerate each active device
                for (int i = 0; i < devicesCount; i++)
                {
                    // query device properties
                    NdpDeviceMarshal device = new NdpDeviceMarshal();
                    // The index is relative to the latest DiscoveryDevices call, so the device
                    // queries must follow the discovery call for the same interface.
                    int result = DiscoveryDevice(i, ref device);
                    if (result != Success)
                    {
                        // A device that fails to query is skipped and the scan goes on; the exit
                        // code stays Success.
                        ShowProgress($"#not_found_device: {i}");
                        continue;
                    }

                    // device addressing (Ethernet)
                    NdpIpMarshal ip = device.IP;

                    // device information
                    NdpIdMarshal devInfo = device.Id;

                    // output to screen as tabulated text
                    StringBuilder line = new StringBuilder();
                    // Column order must match the scan column list in the help text: TYPE, ID,
                    // VERSION, MAC, IP, SUBNET, GATEWAY, DHCP, NAME, ETH_ID.
                    Formatter.AddString(line, $"{devInfo.TypeId}");

                    // space separated
                    Formatter.AddFormat(line, "{0:X4} {1:X4}", devInfo.VendorId, devInfo.ProductId);

                    // "16777216 .. 16777215" => "1.0.0.0 .. 255.255.255.255"
                    Formatter.AddBytes(line, '.', $"D1", Formatter.BytesFromInt32(devInfo.Version));

                    // "11:22:33:44:55:66"
                    Formatter.AddBytes(line, ':', "X2", devInfo.MacAddress);

                    // "33554433 .. 33554435 .. 16777415" => ".. 255.255.255.255"
                    Formatter.AddBytes(line, '.', $"D1", Formatter.BytesFromInt32(ip.IP));
                    Formatter.AddBytes(line, '.', $"D1", Formatter.BytesFromInt32(ip.Netmask));
                    Formatter.AddBytes(line, '.', $"D1", Formatter.BytesFromInt32(ip.Gateway));
                    // The byte is widened to int so it prints as a number such as 0 or 1.
                    Formatter.AddInt32(line, ip.ConfigType);

                    // device name
                    Formatter.AddString(line, devInfo.Name);

                    // enumeration context
                    Formatter.AddString(line, ethernetItem.Id);
                    // One line is written per device, each ending in the interface Id so that
                    // identify and setipconfig can reuse it.
                    writer.WriteLine(line.ToString());
                }
            }

            // ok
            ShowProgress("#this_is_the_end");
            // Scan always reports success; discovery and query failures show only in the progress
            // lines.
            return Success;
        }

        /// <summary>
        /// Get all Ethernet and Ethernet based network interfaces.
        /// </summary>
        /// <returns>Found ethernet or ethernet based adapters (no virtual, etc.), otherwise - an empty array</returns>
        private static NetworkInterface[] GetAllEthernetInterfaces()
        {
            // LINQ: filter Ethernet adapters
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(adapter => adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .ToArray();
        }
        #endregion
    }
}
