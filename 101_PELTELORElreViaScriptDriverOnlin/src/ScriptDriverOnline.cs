using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.ScriptDriverOnline;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System.Collections;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>
    /// A list of <see cref="IScriptDeviceUser"/> objects.
    /// </summary>
    public class ScriptDeviceUserList : IScriptDeviceUserList
    {
        private readonly ScriptDeviceUserManagement _scriptDeviceUserManagement;

        internal ScriptDeviceUserList(ScriptDeviceUserManagement scriptDeviceUserManagement)
        {
            _scriptDeviceUserManagement = scriptDeviceUserManagement;
        }

        /// <summary>
        /// The list is re-read from the management object on each access instead of being stored. A
        /// replaced user list is therefore picked up without rebuilding this wrapper.
        /// </summary>
        IDeviceUserList UserList { get => _scriptDeviceUserManagement.UserManagement.UserList; }

        /// <summary>
        /// The flags of this list.
        /// 
        /// The flags determines if this is a global list, or a list of local interface users.
        /// </summary>
        public DeviceUserManagementFlags flags
        {
            get
            {
                return UserList.Flags;
            }
        }

        int IScriptDeviceUserList.__len__
        {
            get
            {
                return UserList.Count;
            }
        }

        /// <summary>
        /// The number of users in the list.
        /// </summary>
        [IncludeIntoScriptDocu]
        public int __len__()
        {
            return UserList.Count;
        }

        /// <summary>
        /// Returns a user by index.
        /// </summary>
        public IScriptDeviceUser this[int index]
        {
            get
            {
                // A new wrapper is created on every access. Wrappers hold the underlying user and
                // do not cache its state, so reads always reflect the current list.
                return new ScriptDeviceUser(UserList[index]);
            }
        }

        /// <summary>
        /// Returns a user by name.
        /// </summary>
        public IScriptDeviceUser this[string name]
        {
            get
            {
                var user = UserList[name];

                // A missing name raises KeyNotFoundException, which a script sees as a normal key
                // error. The live lists below return null instead.
                if (user == null)
                    throw new KeyNotFoundException();
                return new ScriptDeviceUser(user);
            }
        }

        /// <summary>
        /// Add a new device user.
        /// </summary>
        /// <remarks>Only works with <see cref="IDeviceUserList">local</see> user list, or a global list supporting this operation.</remarks>
        /// <param name="name">Name of the new user.</param>
        public IScriptDeviceUser add(string name) => new ScriptDeviceUser(UserList.Add(name));

        /// <summary>
        /// Remove a device user.
        /// </summary>
        /// <remarks>Only works with the <see cref="IDeviceUserList">local</see> user list.</remarks>
        /// <param name="name">Name of the user to be removed.</param>
        /// <returns><b>true</b> if an user with the given name was removed; <b>false</b> otherwise.</returns>
        public bool remove(string name) => UserList.Remove(name);

        /// <summary>
        /// Removes all device users.
        /// </summary>
        /// <remarks>Only works with the <see cref="IDeviceUserList">local</see> user list.</remarks>
        public void clear() => UserList.Clear();

        /// <summary>
        /// Provides an enumerator on all user objects in the list.
        /// </summary>
        /// <returns>An enumerator on all user objects of the device.</returns>
        public IEnumerator<IScriptDeviceUser> GetEnumerator() { foreach (var item in UserList) yield return new ScriptDeviceUser(item); }
        IEnumerator System.Collections.IEnumerable.GetEnumerator() { foreach (var item in UserList) yield return new ScriptDeviceUser(item); }
    }

    /// <summary>
    /// A list of device groups.
    /// </summary>
    public class ScriptDeviceGroupList : IScriptDeviceGroupList
    {
        private readonly ScriptDeviceUserManagement _scriptDeviceUserManagement;
        internal ScriptDeviceGroupList(ScriptDeviceUserManagement scriptDeviceUserManagement)
        {
            _scriptDeviceUserManagement = scriptDeviceUserManagement;
        }

        private IDeviceGroupList GroupList { get => _scriptDeviceUserManagement.UserManagement.GroupList; }

        /// <summary>
        /// The flags of this list. 
        /// 
        /// The flags determines if this is a global list, or a list of local interface users.
        /// </summary>
        public DeviceUserManagementFlags flags { get => GroupList.Flags; }

        int IScriptDeviceGroupList.__len__ { get => GroupList.Count; }

        /// <summary>
        /// The number of groups in the list.
        /// </summary>
        [IncludeIntoScriptDocu]
        public int __len__() => GroupList.Count;

        /// <summary>
        /// Returns a group by index.
        /// </summary>
        public IScriptDeviceGroup this[int index] { get => new ScriptDeviceGroup(GroupList[index]); }

        /// <summary>
        /// Returns a group by name.
        /// </summary>
        public IScriptDeviceGroup this[string stName]
        {
            get
            {
                var group = GroupList[stName];

                if (group == null)
                    throw new KeyNotFoundException();
                return new ScriptDeviceGroup(group);
            }
        }

        /// <summary>
        /// Add a new group.
        /// </summary>
        /// <param name="stName">Name of the new group.</param>
        /// <returns>The newly added group.</returns>
        public IScriptDeviceGroup add(string stName) => new ScriptDeviceGroup(GroupList.Add(stName));

        /// <summary>
        /// Remove a group from the list with the given name.
        /// </summary>
        /// <param name="stName">Name of the group to be removed.</param>
        /// <returns><b>true</b> if a group with the given name was removed; <b>false</b> otherwise.</returns>
        public bool remove(string stName) => GroupList.Remove(stName);

        /// <summary>
        /// Removes all groups from the list.
        /// </summary>
        public void clear() => GroupList.Clear();

        /// <summary>
        /// Provides an enumerator on all device group object in the list.
        /// </summary>
        /// <returns>An enumerator on all object device group of this list.</returns>
        public IEnumerator<IScriptDeviceGroup> GetEnumerator() { foreach (var item in GroupList) yield return new ScriptDeviceGroup(item); }
        IEnumerator System.Collections.IEnumerable.GetEnumerator() { foreach (var item in GroupList) yield return new ScriptDeviceGroup(item); }
    }

    /// <summary>
    /// Represents <see cref="IDeviceUser"/> within Python
    /// </summary>
    internal class ScriptDeviceUser : IScriptDeviceUser2
    {
        private readonly IDeviceUser _deviceUser;

        public ScriptDeviceUser(IDeviceUser deviceUser)
        {
            _deviceUser = deviceUser;
        }

        public DeviceUserManagementFlags flags => _deviceUser.Flags;

        public string name
        {
            get { return _deviceUser.Name; }
            set { _deviceUser.Name = value; }
        }

        public void set_password(string password)
        {
            _deviceUser.SetPassword(password);
        }

        public string password_hash
        {
            get { return _deviceUser.PasswordHash; }
            set { _deviceUser.PasswordHash = value; }
        }

        public void set_user_flags(DeviceUserManagementFlags flags)
        {
            // Flag changes need the newer user interface. Older user objects make the call fail
            // with NotSupportedException instead of being silently ignored.
            if (!(_deviceUser is IDeviceUser2 deviceUser2))
                throw new NotSupportedException("Operation only supported by " + typeof(IDeviceUser2).Name + " or newer.");

            deviceUser2.SetFlags(flags);
        }
    }

    /// <summary>
    /// Represents <see cref="IDeviceGroup"/> within Python.
    /// </summary>
    internal class ScriptDeviceGroup : IScriptDeviceGroup
    {
        private readonly IDeviceGroup _deviceGroup;

        public ScriptDeviceGroup(IDeviceGroup deviceGroup)
        {
            _deviceGroup = deviceGroup;
        }

        public DeviceUserManagementFlags flags => _deviceGroup.Flags;

        public string name
        {
            get { return _deviceGroup.Name; }
            set { _deviceGroup.Name = value; }
        }

        public IList<string> user_members => _deviceGroup.UserMembers;

        public IList<string> group_members => _deviceGroup.GroupMembers;

        public bool check_cyclic_membership(string stNewGroupMember)
        {
            return _deviceGroup.CheckCyclicMembership(stNewGroupMember);
        }
    }

    /// <summary>
    /// Represent <see cref="IDeviceUserManagement4"/> within Python.
    /// </summary>
    internal class ScriptLiveDeviceUserManagement : IScriptLiveDeviceUserManagement
    {
        internal ScriptOnlineDevice OnlineDevice { get; }
        internal IDeviceUserManagement4 DeviceUserManagement { get; }

        /// <summary>
        /// This starts true, so only the first upload through this instance may attempt to create
        /// an initial user.
        /// </summary>
        private bool _createInitialUser = true;

        internal ScriptLiveDeviceUserManagement(ScriptOnlineDevice onlineDevice, IDeviceUserManagement4 deviceUserManagement)
        {
            OnlineDevice = onlineDevice;
            DeviceUserManagement = deviceUserManagement;

            // Both lists keep a reference back to this object and read DeviceUserManagement
            // through it on each access.
            groups = new ScriptLiveDeviceGroupList(this);
            users = new ScriptLiveDeviceUserList(this);
        }

        public IScriptOnlineDevice online_device => OnlineDevice;

        public IScriptLiveDeviceUserList users { get; }

        public IScriptLiveDeviceGroupList groups { get; }

        public string backup(string directory, string password)
        {
            if (string.IsNullOrEmpty(directory))
                throw new ArgumentNullException(nameof(directory));

            // A null password is rejected, but an empty one is passed through to the export.
            if (password == null)
                throw new ArgumentNullException(nameof(password));

            // The export writes to a temporary location and reports the file name it chose. The
            // result is then moved into the caller's directory under that same name. The returned
            // path is the final location, not the temporary one.
            DeviceUserManagement.ExportUserManagement(password, out string tempPath, out string filename);

            // Only the directory is validated, so a missing directory surfaces as a failure from
            // the move, after the export has already run.
            var backupPath = Path.Combine(directory, filename);

            AuthFile.Move(tempPath, backupPath);

            return backupPath;
        }

        public void restore(string path, string password)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(nameof(path));

            if (password == null)
                throw new ArgumentNullException(nameof(password));

            // Existence is checked before the import so that a missing file fails with
            // FileNotFoundException rather than with an error from the device.
            if (!AuthFile.Exists(path))
                throw new FileNotFoundException();

            DeviceUserManagement.ImportUserManagement(password, path);
        }

        public void upload()
        {
            DeviceUserManagement.Upload();

            // Work-around: the device may fail to create the initial user if this is not the first upload of users and groups since power cycling the device.
            if (_createInitialUser && !DeviceUserManagement.GroupList.Any() && !DeviceUserManagement.UserList.Any())
            {
                _createInitialUser = false;

                if (OnlineDevice.TryCreateInitialUser())
                    DeviceUserManagement.Upload();
            }
        }

        public void add_user(string name, string password, bool can_change_password = true, bool must_change_password = false)
        {
            // Flags start with every bit set except 0x80, and each option then clears one more
            // bit. For example, can_change_password = false clears 0x2000 as well, leaving
            // ~0x2080. must_change_password = true clears 0x1000. unchecked is needed because the
            // complement is negative.
            var flags = unchecked((DeviceUserManagementFlags)~0x80);

            if (!can_change_password)
                flags &= unchecked((DeviceUserManagementFlags)~0x2000);

            if (must_change_password)
                flags &= unchecked((DeviceUserManagementFlags)~0x1000);

            DeviceUserManagement.AddOnlineUser(name, password, flags);
        }

        public void remove_user(string name)
        {
            // No second argument is passed, so removal goes by name alone.
            DeviceUserManagement.RemoveOnlineUser(name, null);
        }

        public void set_user_password(string name, string password)
        {
            DeviceUserManagement.SetCredentialsUser(name, password);
        }

        public void set_user_flags(string name, DeviceUserManagementFlags flags)
        {
            DeviceUserManagement.SetPropertyUser(name, flags);
        }

        public void add_group(string name, IList<string> group_members, IList<string> user_members)
        {
            // The name is the only argument validated here. The member lists are passed through as
            // given, including null.
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            DeviceUserManagement.AddGroup(name, group_members, user_members);
        }

        public void remove_group(string name)
        {
            DeviceUserManagement.RemoveGroup(name);
        }

        public void set_members_of_group(string name, IList<string> group_members, IList<string> user_members)
        {
            DeviceUserManagement.SetGroupConfig(name, group_members, user_members);
        }
    }

    internal class ScriptLiveDeviceGroupList : ScriptLiveDevUserMgmtElement, IScriptLiveDeviceGroupList
    {
        public ScriptLiveDeviceGroupList(ScriptLiveDeviceUserManagement scriptDevUserMgmt)
            : base(scriptDevUserMgmt)
        {
        }

        internal IDeviceGroupList DeviceGroupList => DeviceUserManagement.GroupList;

        public IScriptLiveDeviceGroup this[int index]
        {
            get
            {
                var group = DeviceGroupList[index];
                // Unlike the project lists, the live lists return null for an unknown group. Only
                // the name indexer rejects a null or empty name.
                if (group == null)
                    return null;
                return new ScriptLiveDeviceGroup(_scriptDevUserMgmt, group);
            }
        }

        public IScriptLiveDeviceGroup this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException(nameof(name));

                var group = DeviceGroupList[name];
                if (group == null)
                    return null;
                return new ScriptLiveDeviceGroup(_scriptDevUserMgmt, group);
            }
        }

        public DeviceUserManagementFlags flags => DeviceGroupList.Flags;

        public int __len__()
        {
            return DeviceGroupList.Count;
        }

        public IEnumerator<IScriptLiveDeviceGroup> GetEnumerator()
        {
            foreach (var item in DeviceGroupList)
                yield return new ScriptLiveDeviceGroup(_scriptDevUserMgmt, item);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var item in DeviceGroupList)
                yield return new ScriptLiveDeviceGroup(_scriptDevUserMgmt, item);
        }
    }

    internal class ScriptLiveDeviceGroup : ScriptLiveDevUserMgmtElement, IScriptLiveDeviceGroup
    {
        private readonly IDeviceGroup _deviceGroup;

        internal ScriptLiveDeviceGroup(ScriptLiveDeviceUserManagement scriptDevUserMgmt, IDeviceGroup deviceGroup)
            : base(scriptDevUserMgmt)
        {
            _deviceGroup = deviceGroup;
        }

        public DeviceUserManagementFlags flags => _deviceGroup.Flags;

        public string name => _deviceGroup.Name;

        public IEnumerable<string> user_members => _deviceGroup.UserMembers;

        public IEnumerable<string> group_members => _deviceGroup.GroupMembers;

        public bool check_cyclic_membership(string new_group_member)
        {
            return _deviceGroup.CheckCyclicMembership(new_group_member);
        }
    }

    internal class ScriptLiveDeviceUserList : ScriptLiveDevUserMgmtElement, IScriptLiveDeviceUserList
    {
        public ScriptLiveDeviceUserList(ScriptLiveDeviceUserManagement scriptDevUserMgmt)
            : base(scriptDevUserMgmt)
        {
        }

        internal IDeviceUserList DeviceUserList => DeviceUserManagement.UserList;

        public IScriptLiveDeviceUser this[int index]
        {
            get
            {
                // An unknown user gives null rather than an exception. Each access builds a new
                // wrapper, so two reads of the same user are different objects.
                var user = DeviceUserList[index];
                if (user == null)
                    return null;
                else
                    return new ScriptLiveDeviceUser(_scriptDevUserMgmt, user);
            }
        }

        public IScriptLiveDeviceUser this[string name]
        {
            get
            {
                var user = DeviceUserList[name];
                if (user == null)
                    return null;
                else
                    return new ScriptLiveDeviceUser(_scriptDevUserMgmt, user);
            }
        }

        public DeviceUserManagementFlags flags => DeviceUserList.Flags;

        public int __len__()
        {
            return DeviceUserList.Count;
        }

        public IEnumerator<IScriptLiveDeviceUser> GetEnumerator()
        {
            foreach (var item in DeviceUserList)
                yield return new ScriptLiveDeviceUser(_scriptDevUserMgmt, item);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var item in DeviceUserList)
                yield return new ScriptLiveDeviceUser(_scriptDevUserMgmt, item);
        }
    }

    internal class ScriptLiveDeviceUser : ScriptLiveDevUserMgmtElement, IScriptLiveDeviceUser
    {
        private readonly IDeviceUser _deviceUser;

        internal ScriptLiveDeviceUser(ScriptLiveDeviceUserManagement scriptDevUserMgmt, IDeviceUser deviceUser)
            : base(scriptDevUserMgmt)
        {
            _deviceUser = deviceUser;
        }

        public DeviceUserManagementFlags flags => _deviceUser.Flags;

        public string name => _deviceUser.Name;
    }

    /// <summary>
    /// This is the base for live list and element wrappers. They all read the device management
    /// through one owner, so they see the same object that the owner's upload and backup operate
    /// on.
    /// </summary>
    internal abstract class ScriptLiveDevUserMgmtElement
    {
        protected readonly ScriptLiveDeviceUserManagement _scriptDevUserMgmt;

        protected ScriptLiveDevUserMgmtElement(ScriptLiveDeviceUserManagement scriptDevUserMgmt)
        {
            _scriptDevUserMgmt = scriptDevUserMgmt;
        }

        protected IDeviceUserManagement4 DeviceUserManagement => _scriptDevUserMgmt.DeviceUserManagement;
    }

    /// <summary>
    /// Represents an <see cref="IGateway"/> within Python.
    /// </summary>
    /// <remarks>
    /// Holds the a <see cref="IGateway"/>'s GUID internally, rather than
    /// storing it as a reference. The reason for this is that it avoids
    /// leaks if a <see cref="IScriptGatewayDriver"/> holds a reference
    /// to <see cref="IGateway"/> objects of dead
    /// <see cref="IApplicationObject"/> objects.
    /// </remarks>
    internal class ScriptGateway :
        IScriptGateway,
        IEquatable<ScriptGateway>,
        IEquatable<IScriptGateway>
    {
        /// <summary>
        /// Only the identifier is stored. Each member resolves the gateway again, so a gateway that
        /// has since been removed fails at the point of use rather than when the wrapper is
        /// created.
        /// </summary>
        private readonly Guid _guid;

        public ScriptGateway(Guid guid)
        {
            _guid = guid;
        }

        internal IGateway GetGateway()
        {
            return ScriptGateways.GetGateway(_guid);
        }

        public string name => GetGateway().Name;

        public Guid guid => _guid;

        public IScriptGatewayDriver gateway_driver =>
            ScriptGatewayDrivers.WrapperByGuid(GetGateway().DriverGuid, true);

        public object config_params
        {
            get
            {
                var gw = GetGateway();
                var driverParams = gw.DriverParameters;
                _ = ScriptGatewayDrivers.WrapperByGuid(gw.DriverGuid, true).DescriptionsByKey;
                // The dictionary is filled from the driver parameter ids in the order the
                // parameter set enumerates them, with each value added unconverted.
                var dict = APEnvironment.ScriptEngine.CreatePythonDictionary();

                foreach (var id in driverParams.Ids)
                {
                    var value = driverParams[id];
                    dict.Add(id, value);
                }

                return dict;
            }
        }

        /// <summary>
        /// The hash uses only the GUID, which matches Equals, so wrappers for the same gateway
        /// collapse to one entry in sets and dictionaries.
        /// </summary>
        public override int GetHashCode()
        {
            return _guid.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any IScriptGateway with the same GUID compares equal. A non-gateway object or null
            // gives false.
            return Equals(obj as IScriptGateway);
        }

        public bool Equals(ScriptGateway other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.guid == guid;
        }

        public bool Equals(IScriptGateway other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return other.guid == guid;
        }

        /// <summary>
        /// Performs the lookup of a device address from the given string, which holds either an IP address or a name.
        /// </summary>
        /// <param name="ip_or_name">The string containing the IP address or name</param>
        /// <param name="port">The port used for the lookup of an IP address</param>
        /// <returns><s>string</s> containing the device address</returns>
        public string find_address_by_ip(string ip_or_name, ushort port = 11740)
        {
            if (ip_or_name == null) throw new ArgumentNullException(nameof(ip_or_name));

            // An IP literal goes to the address overload together with the port. A name lookup
            // ignores the port.
            if (IPAddress.TryParse(ip_or_name, out var ip))
            {
                return find_address_by_ip(ip, port);
            }

            var gw = ScriptGateways.GetGateway(_guid);

            //If the argument is not an IPAdress then it can only be a name
            var result = APEnvironment.DeviceAddressHandler.GetDeviceAddressForName(ip_or_name, gw);

            // A null result is reported as a timeout, so both overloads use the same exception
            // when the device does not answer.
            if (result == null)
                throw new System.TimeoutException(Resources.TimeoutNoResponse);

            return result.ToString();
        }

        /// <summary>
        /// Performs the lookup of a device address from the given IPAddress.
        /// </summary>
        /// <param name="address">The IPAdress to look up the device address for</param>
        /// <param name="port">The port used for the lookup</param>
        /// <returns><s>string</s> containing the device address found for the IPAddress.</returns>
        public string find_address_by_ip(IPAddress address, ushort port = 11740)
        {
            if (address == null) throw new ArgumentNullException(nameof(address));

            var gw = ScriptGateways.GetGateway(_guid);

            var result = APEnvironment.DeviceAddressHandler.GetDeviceAddressForIPAddress(address, port, gw);

            if (result == null)
                throw new System.TimeoutException(Resources.TimeoutNoResponse);

            return result.ToString();
        }

        /// <summary>
        /// Execute a scan for all target on this gateway.
        /// </summary>
        /// <returns>An iterable of target description.</returns>
        public IEnumerable<IScriptScanTargetDescription> perform_network_scan()
        {
            var internalGateway = ScriptGateways.GetGateway(_guid);
            var collector = new List<IScriptScanTargetDescription>();

            try
            {
                // The gateway is connected for the scan only. The finally block disconnects it on
                // both success and failure, but only while IsConnected still reports true.
                internalGateway.Connect();
                // Each device reported during enumeration is wrapped and appended in callback
                // order. The collector is not synchronized, so the enumeration callbacks must not
                // run concurrently with each other.
                var enumDevicesCallback = new EnumDevicesCallback((desc, res) =>
                    {
                        collector.Add(ScriptScanTargetDescription.Wrap(desc));
                    });

                IAsyncResult potentialDeadlockBlock = null;
                // The completion callback closes over potentialDeadlockBlock rather than using its
                // own argument. The variable is assigned from BeginEnumDevices below, and the
                // callback depends on it holding that result by the time it runs.
                var asyncCallback = new AsyncCallback((res) =>
                {
                    internalGateway.EndEnumDevices(potentialDeadlockBlock);
                    // fix potential deadlock because internalGateway.EnumDevices does IgnoreOrThrowComponentLossPoUHandling
                    // which has same effect as WaitMessage + DoEvents inside the lib
                    APEnvironment.Engine.InvokeInPrimaryThread(new Action(() => { }), new object[0], true);
                });

                potentialDeadlockBlock = internalGateway.BeginEnumDevices(
                    enumDevicesCallback, asyncCallback, internalGateway);

                // This pumps the Windows message queue until the asynchronous enumeration reports
                // completion. WaitMessage blocks until a message arrives, and DoEvents dispatches
                // it, so the calling thread stays responsive without spinning. The list is
                // returned only after the loop ends, so every target passed to the enumeration
                // callback is already in it.
                while (!potentialDeadlockBlock.IsCompleted)
                {
                    User32.WaitMessage();
                    System.Windows.Forms.Application.DoEvents();
                }
                return collector;
            }
            finally
            {
                if (internalGateway.IsConnected)
                    internalGateway.Disconnect();
            }
        }

        private static readonly IScriptScanTargetDescription[] NO_TARGETS = new IScriptScanTargetDescription[0];
        /// <summary>
        /// Returns all target that were discovered so far on this gateway.
        /// </summary>
        /// <returns>A list of target descriptions.</returns>
        public IEnumerable<IScriptScanTargetDescription> get_cached_network_scan_result()
        {
            var internalGateway = ScriptGateways.GetGateway(_guid);
            var descriptions = internalGateway.GetCachedDevices();
            // Null and empty caches both return the same shared empty array. Any other result is a
            // read-only copy, so the caller cannot modify the gateway's cache through it.
            if (descriptions == null || descriptions.Length == 0)
                return NO_TARGETS;

            var list = new List<IScriptScanTargetDescription>(descriptions.Length);
            list.AddRange(descriptions.Select(ScriptScanTargetDescription.Wrap));
            return new System.Collections.ObjectModel.ReadOnlyCollection<IScriptScanTargetDescription>(list);
        }
    }
}
