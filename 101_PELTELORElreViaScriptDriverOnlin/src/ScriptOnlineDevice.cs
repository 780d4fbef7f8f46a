/*
 * Exposes one project device to scripts as an online device, with connection handling, source
 * archive transfer, file and directory operations on the device, and device user management. A
 * ScriptOnlineDevice wraps one script object and its IOnlineDevice7, connects through a shared
 * connection owned by this instance, and records itself in OnlineInstanceRegister under the
 * ExecutionArgs of the script call that created it. Long device operations start asynchronously
 * and are polled every 10 ms while Application.DoEvents keeps the UI responsive and the script's
 * progress callback can abort them. TempCredentialsContext supplies per-device login credentials
 * to the online manager so that change_user_password can log in with the old password and answer a
 * password renewal with the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System.Xml;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>
    /// Equality and hash code depend only on ScriptObject, so two instances wrapping the same
    /// device object compare equal.
    /// </summary>
    internal class ScriptOnlineDevice : IScriptOnlineDevice7, IDisposable, IEquatable<ScriptOnlineDevice>
    {
        private static readonly Version RTS_VERSION_35160 = new Version(3, 5, 16, 0);

        /// <summary>
        /// Values of IDirInfo.Flag that DeleteDirectoryRecursive treats as a plain file and as a
        /// subdirectory; entries with any other flag are skipped.
        /// </summary>
        private const uint DIRFLAG_FILE = 0;
        private const uint DIRFLAG_DIR = 2;

        // script object of that device
        internal readonly IExtendedObject<IScriptObject> ScriptObject;

        // Online object of it
        internal readonly IOnlineDevice7 OnlineDevice;

        // script signal mapping structure of the script method call that created this object
        internal readonly ScriptExecutionEventArgs ExecutionArgs;

        /// <summary>
        /// Null unless the script executor supplies one; the Aborting property reads it.
        /// </summary>
        internal readonly IProgressCallback CurrentProgressCallback;

        /// <summary>
        /// True only while this instance holds a shared connection and is registered; it is set and
        /// cleared together with the register entry.
        /// </summary>
        private bool _bConnected;

        // Script can specify that a certain user should be created, upon creation of a user management object.
        private InitialDeviceUserData _initialUserData;

        // Store the process wide callback we replace in OnlineDevice.InitialDeviceUserCredentialsCallback
        private InitialDeviceUserCredentialsCallback _previousCallback;

        /// <summary>
        /// Resolves the online device from the script object's guid and fails at construction if
        /// the device does not implement at least IOnlineDevice7.
        /// </summary>
        internal ScriptOnlineDevice(IExtendedObject<IScriptObject> device, ScriptExecutionEventArgs args)
        {
            ExecutionArgs = args;
            ScriptObject = device;
            OnlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(device.BaseObject.guid) as IOnlineDevice7;
            if (OnlineDevice == null)
            {
                throw new InvalidOperationException(Resources.ThisOperationNeedsAtLeastIOnlineDevice7);
            }
            // Taken once here, so abort checks use the progress callback that was current when
            // this object was created.
            CurrentProgressCallback = GetCurrentProgressCallback(args);
        }


        /// <summary>
        /// Returns the same object typed as IOnlineDevice10, or throws if it does not implement
        /// that interface.
        /// </summary>
        internal IOnlineDevice10 CastAndCheck(IOnlineDevice onlineDevice)
        {
            var dev = onlineDevice as IOnlineDevice10;
            if (!(onlineDevice is IOnlineDevice10))
            {
                throw new InvalidOperationException(Resources.ThisOperationNeedsAtLeastIOnlineDevice10);
            }
            return dev;
        }

        /// <summary>
        /// Works in the opposite direction to the other constructor: starts from an online device,
        /// which must be at least IOnlineDevice10, and creates the script object for its device
        /// guid in the primary script project.
        /// </summary>
        internal ScriptOnlineDevice(IOnlineDevice onlineDevice, ScriptExecutionEventArgs args)
        {
            ExecutionArgs = args;
            var dev = CastAndCheck(onlineDevice);
            var devGuid = dev.DeviceObjectGuid;
            var scProject = APEnvironment.ScriptDriverProjects.PrimaryScriptProject;
            ScriptObject = APEnvironment.ScriptDriverProjects.CreateScriptObject(scProject, devGuid);
            OnlineDevice = dev;
            CurrentProgressCallback = GetCurrentProgressCallback(args);
        }

        public void reset_origin()
        {
            EnsureConnection();
            // The finally block drops the connection even when ResetOrigin throws.
            try
            {
                OnlineDevice.ResetOrigin();
            }
            finally
            {
                // Devices with IOnlineDevice11 are force-disconnected, which also ends connections
                // held by others; the register entry and flag are cleared first so this instance
                // does not later release a connection it no longer holds.
                var ol11 = OnlineDevice as IOnlineDevice11;
                if (ol11 != null)
                {
                    OnlineInstanceRegister.Unregister(ExecutionArgs, this);
                    _bConnected = false;
                    ol11.ForceDisconnect();
                }
                else
                {
                    EnsureDisconnect();
                }
            }
        }

        /// <summary>
        /// Idempotent: a second call while connected does nothing, so each instance takes at most
        /// one shared connection, with itself as owner.
        /// </summary>
        private void EnsureConnection()
        {
            if (!_bConnected)
            {
                OnlineDevice.SharedConnect(this);
                OnlineInstanceRegister.Register(ExecutionArgs, this);
                _bConnected = true;
            }
        }

        public IExtendedObject<IScriptObject> device
        {
            get { return ScriptObject; }
        }

        /// <summary>
        /// Releases the shared connection and, if set_credentials_for_initial_user installed its
        /// callback, puts back the process-wide callback it replaced.
        /// </summary>
        public void Dispose()
        {
            EnsureDisconnect();
            if(_initialUserData != null)
            {
                var ol23 = OnlineDevice as IOnlineDevice23;
                if(ol23 != null)
                {
                    ol23.InitialDeviceUserCredentialsCallback = _previousCallback;
                }
            }
        }

        /// <summary>
        /// Unregisters before releasing the shared connection; does nothing if this instance is not
        /// connected.
        /// </summary>
        private void EnsureDisconnect()
        {
            if (_bConnected)
            {
                OnlineInstanceRegister.Unregister(ExecutionArgs, this);
                OnlineDevice.SharedDisconnect(this);
                _bConnected = false;
            }
        }

        public override bool Equals(Object obj)
        {
            return Equals(obj as ScriptOnlineDevice);
        }

        public bool Equals(ScriptOnlineDevice other)
        {
            return other != null && ScriptObject.Equals(other.ScriptObject);
        }

        public override int GetHashCode()
        {
            return ScriptObject.GetHashCode();
        }

        public void connect()
        {
            EnsureConnection();
        }

        public void disconnect()
        {
            EnsureDisconnect();
        }

        /// <summary>
        /// Throws if the device lacks IOnlineDevice11; otherwise the forced disconnect has already
        /// happened before the logged-on user reset is attempted, so the second exception can
        /// follow a completed disconnect.
        /// </summary>
        public void forced_disconnect()
        {
            var iODev = OnlineDevice as IOnlineDevice11;
            if (iODev != null)
            {
                if (_bConnected)
                {
                    OnlineInstanceRegister.Unregister(ExecutionArgs, this);
                    _bConnected = false;
                }
                iODev.ForceDisconnect();
            }
            else
            {
                throw new InvalidOperationException(Resources.Error_OnlineDeviceDoesNotSupportForcedDisconnect);
            }

            if (OnlineDevice is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)OnlineDevice).IsFunctionAvailable("ResetLoggedOnUser"))
            {
                // The reset function is called with an XML document holding only an empty Input
                // element.
                var document = new XmlDocument();
                document.AppendChild(document.CreateElement("Input"));
                ((IGenericInterfaceExtensionProvider)OnlineDevice).CallFunction("ResetLoggedOnUser", document);
            }
            else
            {
                throw new InvalidOperationException(Resources.Error_OnlineDeviceDoesNotSupportUserReset);
            }
        }

        public String current_logged_on_username
        { get { return OnlineDevice.LoggedOnUsername; } }

        public IScriptDeviceUserManagement create_user_management(bool bLoadFromProject)
        {
            if(!AreRuntimeAndUserMgmtAtLeastSP16())
            {
                var udm = new ScriptDeviceUserManagement(this);
                if (bLoadFromProject)
                    udm.reload_from_project();
                return udm;
            }
            throw new WrongDeviceUserManagementException(String.Format(Resources.Error_WrongDeviceUserManagement0, "create_live_user_management"));
        }

        /// <summary>
        /// connected reports this instance's own connection, while shared_connected reports the
        /// device connection, which other holders may keep open.
        /// </summary>
        public bool connected { get { return _bConnected; } }

        public bool shared_connected
        { get { return OnlineDevice.IsConnected; } }

                #region source upload/download

        /// <summary>
        /// Does not call EnsureConnection; the uploader receives the device typed as
        /// IOnlineDevice10 and writes to stOutputPath.
        /// </summary>
        public void upload_source(string stOutputPath)
        {
            var uploader = APEnvironment.CreateSourceUpload();
            var dev = CastAndCheck(OnlineDevice);
            uploader.UploadWithParameters(dev, stOutputPath);
        }

        public void download_source(bool bCompact, params IScriptProjectArchiveCategory[] additional_items)
        {
            DownloadSource(bCompact, additional_items);
        }

        public void download_source(params IScriptProjectArchiveCategory[] additional_items)
        {
            DownloadSource(false, additional_items);
        }

        public void download_source(bool bCompact, IEnumerable<IScriptProjectArchiveCategory> additional_items)
        {
            DownloadSource(bCompact, additional_items);
        }

        public void download_source(IEnumerable<IScriptProjectArchiveCategory> additional_items)
        {
            DownloadSource(false, additional_items);
        }

        /// <summary>
        /// Category selection: null or the predefined none object sends null ids, an empty sequence
        /// sends the default categories' guids, and anything else sends exactly the given guids.
        /// For example, download_source() with no arguments gets an empty params array and so
        /// downloads the default categories.
        /// </summary>
        private void DownloadSource(bool bcompact, IEnumerable<IScriptProjectArchiveCategory> categories)
        {
            Guid[] ids;
            if(categories == null || object.ReferenceEquals(categories, APEnvironment.ScriptDriverProjects.ArchiveCategories.none))
                ids = null;
            else if (categories.Any())
                ids = categories.Select(x => x.guid).ToArray();
            else
                ids = APEnvironment.ScriptDriverProjects.ArchiveCategories.@default.Select(x => x.guid).ToArray();
            var downloader = APEnvironment.CreateSourceDownload();
            var dev = CastAndCheck(OnlineDevice);
            // Passes the device object's guid and project handle so the downloader can identify
            // the project data to send; the changed-info flag is always true here.
            downloader.DownloadWithParameters(dev, bcompact, /*bUpdateChangedInfo*/ true, device.BaseObject.guid,
                device.BaseObject.handle, ids);
        }

        #endregion

        #region esxpert filetransfer

        /// <summary>
        /// Reads local_file and writes it to remote_file on the device; the stream stays open until
        /// EndDownload has returned.
        /// </summary>
        public void download_file(string local_file, string remote_file, bool force_overwrite)
        {
            EnsureConnection();

            using (Stream stream = new AuthFileStream(local_file, FileMode.Open))
            {
                IFileDownload download = OnlineDevice.CreateFileDownload(stream, remote_file);
                IAsyncResult rslt = download.BeginDownload(force_overwrite, null, null);
                // Polls every 10 ms instead of blocking, pumping window messages and cancelling
                // the transfer when the script is aborted; EndDownload is still called after a
                // cancel.
                while (!rslt.AsyncWaitHandle.WaitOne(10, false))
                {
                    Application.DoEvents();
                    if (Aborting) download.CancelDownload(rslt);
                }
                download.EndDownload(rslt);
            }
        }

        public void upload_file(string remote_file, string local_file, bool force_overwrite)
        {
            EnsureConnection();

            // Without force_overwrite, FileMode.CreateNew makes the call fail if local_file
            // already exists; with it, FileMode.Create truncates the file.
            using (Stream stream = new AuthFileStream(local_file, force_overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                IFileUpload upload = OnlineDevice.CreateFileUpload(stream, remote_file);
                // The device-side call always receives true here, whatever force_overwrite is.
                IAsyncResult rslt = upload.BeginUpload(true, null, null);
                while (!rslt.AsyncWaitHandle.WaitOne(10, false))
                {
                    Application.DoEvents();
                    if (Aborting) upload.CancelUpload(rslt);
                }
                upload.EndUpload(rslt);
            }
        }
    
        /// <summary>
        /// Each directory operation creates a fresh directory function service and requires it to
        /// be an IDirectoryFunctionService3.
        /// </summary>
        public void rename_file(string old_name, string new_name)
        {
            EnsureConnection();
            var OnlineDirFunService = OnlineDevice.CreateDirFunctionService() as IDirectoryFunctionService3;

            IAsyncResult rslt = OnlineDirFunService.BeginRenameFile(null, null, new_name, old_name);
            while (!rslt.AsyncWaitHandle.WaitOne(10, false))
            {
                Application.DoEvents();
                if (Aborting) OnlineDirFunService.CancelGetDirectoryInfo(rslt);
                
            }
            OnlineDirFunService.EndRenameFile(rslt);
        }
        
        public void delete_file(string remote_file)
        {
            EnsureConnection();
            var OnlineDirFunService = OnlineDevice.CreateDirFunctionService() as IDirectoryFunctionService3;
            DeleteFile(OnlineDirFunService, remote_file);
        }

        public void create_directory(string remote_directory)
        {
            EnsureConnection();
            var OnlineDirFunService = OnlineDevice.CreateDirFunctionService() as IDirectoryFunctionService3;
            OnlineDirFunService.CreateDirectory(remote_directory);
        }

        /// <summary>
        /// Wraps each returned entry as a ScriptDirectoryInfo, which requires every entry to be an
        /// IDirInfo3; the result has one element per entry in the device's order.
        /// </summary>
        public IScriptDirectoryInfo[] get_file_list_of_directory(string remote_directory)
        {
            EnsureConnection();
            var OnlineDirFunService = OnlineDevice.CreateDirFunctionService() as IDirectoryFunctionService3;

            var directoryinfos = GetContentOfDirectory(OnlineDirFunService, remote_directory);
            var retDI = new IScriptDirectoryInfo[directoryinfos.Length];
            for (int i = 0; i < directoryinfos.Length; ++i)
            {
                retDI[i] = new ScriptDirectoryInfo((IDirInfo3)directoryinfos[i]);
            }
            return retDI;
        }

        public void rename_directory(string old_name, string new_name)
        {
            EnsureConnection();
            var OnlineDirFunService = OnlineDevice.CreateDirFunctionService() as IDirectoryFunctionService3;

            // Unlike the file operations, this wait loop has no abort check and runs until the
            // device completes.
            IAsyncResult rslt = OnlineDirFunService.BeginRenameDir(null, null, new_name, old_name);
            while (!rslt.AsyncWaitHandle.WaitOne(10, false))
            {
                Application.DoEvents();
            }
            OnlineDirFunService.EndRenameDir(rslt);
        }

        public void delete_directory(string remote_directory, bool recursive = false)
        {
            EnsureConnection();
            var OnlineDirFunService = OnlineDevice.CreateDirFunctionService() as IDirectoryFunctionService3;
            if(recursive)
            {
                DeleteDirectoryRecursive(OnlineDirFunService, remote_directory);
            }
            else
            {
                DeleteDirectory(OnlineDirFunService, remote_directory);
            }
        }

        /// <summary>
        /// Does not call EnsureConnection and requires the device to be an IOnlineDevice5.
        /// </summary>
        public void activate_license(string ticket, string url, params string[] license_names)
        {
            APEnvironment.LicenseActivationPerformer.ActivateLicense((IOnlineDevice5)OnlineDevice, ticket, url, license_names);
        }

        #endregion //filetransfer

        /// <summary>
        /// Returns null unless the arguments are ScriptExecutionEventArgs2 and their executor is an
        /// IScriptExecutor4.
        /// </summary>
        private static IProgressCallback GetCurrentProgressCallback(ScriptExecutionEventArgs execArgs)
        {
            var execArgs2 = execArgs as ScriptExecutionEventArgs2;
            if (execArgs2 != null)
            {
                var scriptExec4 = execArgs2.Executor as IScriptExecutor4;
                if (scriptExec4 != null)
                {
                    return scriptExec4.CurrentProgressCallback;
                }
            }
            return null;
        }

        /// <summary>
        /// False when there is no progress callback or when it is not abortable, so transfers
        /// without a callback are never cancelled.
        /// </summary>
        private bool Aborting { get { return CurrentProgressCallback != null && CurrentProgressCallback.Abortable && CurrentProgressCallback.Aborting; } }


        #region recursive deletion of device directory
        /// <summary>
        /// Blocks until the listing of stRemoteDir is complete, cancelling it if the script aborts
        /// while waiting.
        /// </summary>
        private IDirInfo[] GetContentOfDirectory(IDirectoryFunctionService3 dirService, string stRemoteDir)
        {
            var rslt = dirService.BeginGetDirectoryInfos(null, null, stRemoteDir, true);
            while (!rslt.AsyncWaitHandle.WaitOne(10, false))
            {
                Application.DoEvents();
                if (Aborting) dirService.CancelGetDirectoryInfo(rslt);
            }
            return dirService.EndGetDirectoryInfo(rslt);
        }

        /// <summary>
        /// Depth-first: files and subdirectories are removed before the directory itself. For "a"
        /// holding file "x" and folder "b", it deletes "a/x", recurses into "a/b" and removes it,
        /// then deletes "a". An abort returns early and leaves the remaining entries and the
        /// directory in place.
        /// </summary>
        private void DeleteDirectoryRecursive(IDirectoryFunctionService3 dirService, string stRemoteDir)
        {
            var stArDirInfo = GetContentOfDirectory(dirService, stRemoteDir);
            if (Aborting) return;
            foreach (var dirinfo in stArDirInfo)
            {
                if (dirinfo.Flag == DIRFLAG_FILE)
                {
                    DeleteFile(dirService, stRemoteDir + "/" + dirinfo.Name);
                }
                else if (dirinfo.Flag == DIRFLAG_DIR)
                {
                    // Skips the self and parent entries; following them would recurse into the
                    // same directory or its parent.
                    if (dirinfo.Name != "." && dirinfo.Name != "..")
                    {
                        DeleteDirectoryRecursive(dirService, stRemoteDir + "/" + dirinfo.Name);
                    }
                }
                if (Aborting) return;
            }
            // we have deleted the contents of this directory, so its now empty: therefore we can delete it too
            DeleteDirectory(dirService, stRemoteDir);
        }

        /// <summary>
        /// Waits without an abort check, so a started deletion always runs to completion.
        /// </summary>
        private void DeleteDirectory(IDirectoryFunctionService3 dirService, string stRemoteDir)
        {
            var rslt2 = dirService.BeginDeleteDir(null, null, stRemoteDir);
            while (!rslt2.AsyncWaitHandle.WaitOne(10, false)) Application.DoEvents();
            dirService.EndDeleteDir(rslt2);
        }

        private void DeleteFile(IDirectoryFunctionService3 dirService, string stRemoteFile)
        {
            var rslt2 = dirService.BeginDeleteFile(null, null, stRemoteFile);
            while (!rslt2.AsyncWaitHandle.WaitOne(10, false)) Application.DoEvents();
            dirService.EndDeleteFile(rslt2);
        }

        #endregion

        #region application level users
        /// <summary>
        /// Logs in with the old password, reads the device users, marks the user as having to
        /// change the password and writes the users back. If the device asks for renewal during
        /// login, the context answers with newPassword and the explicit set_password is skipped.
        /// </summary>
        public void change_user_password(string user, string oldPassword, string newPassword)
        {
            // If the old password was expired, then even though we know the old password,
            // the old password will be asked after performing the password-change-transfer.
            // So we will handle that by using an ITemporaryLoginCredentialsContext.
            var ctxt = new TempCredentialsContext();
            ctxt.set_temp_device_credentials(this, user, oldPassword, newPassword); // establish the old creds
            // Lets the online manager query this context while the change runs; it is turned off
            // again in the finally block.
            ctxt.AllowResetContextQueried = true;
            try
            {
                connect();
                var udm = create_user_management(/*bLoadFromProject*/ false);
                udm.upload();
                // This will work only if the device has user management enabled (or at least ElreVia 3.5.7+)
                var IScriptDevUser = udm.users[user] as IScriptDeviceUser2;
                // Throws when the user is missing or does not support IScriptDeviceUser2.
                if (IScriptDevUser != null)
                {
                    IScriptDevUser.set_user_flags(IScriptDevUser.flags
                        | DeviceUserManagementFlags.MustChangePassword); // must be set to force the change password transfer
                    if (!ctxt.PaswordRenewalPerformed)
                        IScriptDevUser.set_password(newPassword);

                    // Writing the users back and then resetting the logged-on user, when
                    // IOnlineDevice19 is available, makes the device apply the new credentials.
                    udm.download();
                    if(OnlineDevice is IOnlineDevice19)
                    {
                        ((IOnlineDevice19)OnlineDevice).ResetLoggedOnUser();
                    }
                }
                else
                {
                    throw new InvalidOperationException("Operation not possible for this user.");
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on success and failure alike: releases the connection, then disposes the
                // credentials subscription so the context stops answering queries.
                disconnect();
                ctxt.AllowResetContextQueried = false;
                ctxt.Cleanup();
            }
        }

        public IScriptLiveDeviceUserManagement create_live_user_management()
        {
            if (AreRuntimeAndUserMgmtAtLeastSP16())
            {
                if(!OnlineDevice.IsConnected)
                {
                    throw new InvalidOperationException(Resources.Error_OnlineDeviceUserMgmtRequiresConnection);
                }
                var dum = (IDeviceUserManagement4)((IOnlineDevice5)OnlineDevice).CreateUserManagement();
                return new ScriptLiveDeviceUserManagement(this, dum);
            }
            throw new WrongDeviceUserManagementException(String.Format(Resources.Error_WrongDeviceUserManagement0, "create_user_management"));
        }

        /// <summary>
        /// Stores the initial user's data and installs ProvideInitialDevUserCreds as the device's
        /// callback, keeping the previous callback for Dispose. On devices without IOnlineDevice23
        /// nothing is stored and the call has no effect.
        /// </summary>
        public void set_credentials_for_initial_user(string username, string password, bool can_change_password = true, bool must_change_password = false)
        {
            if (String.IsNullOrEmpty(username))
                throw new ArgumentNullException("username");
            if (password == null)
                throw new ArgumentNullException("password");

            var ol23 = OnlineDevice as IOnlineDevice23;
            if(ol23 != null)
            {
                // By default the initial user can change his password
                var flags = unchecked((DeviceUserManagementFlags)~0x80);
                if(!can_change_password)
                    flags &= ~DeviceUserManagementFlags.NoChangePasswordAllowed;
                if (must_change_password)
                    flags &= ~DeviceUserManagementFlags.MustChangePassword;
                _initialUserData = new InitialDeviceUserData(username, password, flags);
                _previousCallback = ol23.InitialDeviceUserCredentialsCallback;
                ol23.InitialDeviceUserCredentialsCallback = ProvideInitialDevUserCreds;
            }
        }

        private bool AreRuntimeAndUserMgmtAtLeastSP16()
        {
            var isrtsversiondefined = OnlineDevice as IOnlineDevice17;
            return isrtsversiondefined != null && isrtsversiondefined.RuntimeSystemVersion >= RTS_VERSION_35160 &&
                (((IOnlineDevice5)OnlineDevice).CreateUserManagement() as IDeviceUserManagement4) != null;
        }

        /// <summary>
        /// Installed as a callback only after _initialUserData has been set, so it reads the stored
        /// data directly.
        /// </summary>
        private InitialDeviceUserCredentials ProvideInitialDevUserCreds()
        {
            return new InitialDeviceUserCredentials { Username = _initialUserData.Username, Password = _initialUserData.Password, Flags = _initialUserData.Flags };
        }

        /// <summary>
        /// Adds the stored initial user through the device user management and returns true;
        /// returns false without touching the device when no initial user data was set.
        /// </summary>
        internal bool TryCreateInitialUser()
        {
            if(_initialUserData != null)
            {
                var dum = ((IOnlineDevice5)OnlineDevice).CreateUserManagement() as IDeviceUserManagement3;
                dum.AddOnlineUser(_initialUserData.Username, _initialUserData.Password, _initialUserData.Flags);
                return true;
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Holds device credentials keyed by project handle and device guid and hands them to the
    /// online manager while subscribed.
    /// </summary>
    internal class TempCredentialsContext : ITemporaryLoginCredentialsContext2
    {
        private IDisposable _onlineManagerSubscription;
        private Dictionary<Tuple<int, Guid>, UserPasswordCredentials2> _specificCredentials;

        /// <summary>
        /// A null username removes the device's entry and is only accepted with an empty or null
        /// password; an empty username is rejected. Null passwords are stored as empty strings.
        /// </summary>
        internal void set_temp_device_credentials(IScriptOnlineDevice target, string username, string password, string pwForRenewal)
        {
            var key = ResolveAuthTarget(target);
            if (username == null)
            {
                if (!String.IsNullOrEmpty(password))
                {
                    throw new ArgumentException("Cannot set password without username!");
                }
                _specificCredentials.Remove(key);
                return;
            }
            if (username == "")
            {
                throw new ArgumentException("Cannot set empty user name!");
            }

            EnsureOnlineManagerSubscription();

            if (_specificCredentials == null)
            {
                _specificCredentials = new Dictionary<Tuple<int, Guid>, UserPasswordCredentials2>();
            }

            _specificCredentials[key] = new UserPasswordCredentials2()
            {
                Username = username,
                Password = password ?? "",
                NewPassword = pwForRenewal ?? ""
            };
        }

        /// <summary>
        /// Subscribes on the first call only; after Cleanup resets the field, a later call
        /// subscribes again.
        /// </summary>
        private void EnsureOnlineManagerSubscription()
        {
            if (_onlineManagerSubscription == null)// ready to subscribe this temp context
            {
                _onlineManagerSubscription = APEnvironment.OnlineMgr.SetTemporaryLoginCredentialsContext(this) as IDisposable;
            }
        }

        /// <summary>
        /// The key pairs the device object's project handle with its guid; QueryForCredentials
        /// builds the same pair from the request to find the entry.
        /// </summary>
        private Tuple<int, Guid> ResolveAuthTarget(IScriptOnlineDevice target)
        {
            if (target != null)
            {
                return Tuple.Create(target.device.BaseObject.handle, target.device.BaseObject.guid);
            }
            throw new InvalidOperationException(String.Format("Cannot find corresponding device for {0}", target));
        }

        /// <summary>
        /// Answers only device credential requests that accept user credentials and match a stored
        /// device. A request limited to cached credentials is taken as the renewal prompt: the new
        /// password replaces the stored password, and PaswordRenewalPerformed is set for
        /// change_user_password.
        /// </summary>
        public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
        {
            var devcreds = args as IProvideDeviceCredentialsArgs;
            if (devcreds != null && args.SupportedCredentialTypes.HasFlag(CredentialsType.User))
            {
                var authArgExt = args as IProvideCredentialsArgs2;
                UserPasswordCredentials2 credentials;
                if (_specificCredentials != null &&
                    _specificCredentials.TryGetValue(Tuple.Create(devcreds.DeviceObjectProjectHandle, devcreds.DeviceObjectGuid), out credentials))
                {
                    if(authArgExt != null && authArgExt.PermittedSourceKinds == CredentialSourceKind.Cache)
                    {
                        credentials.Password = credentials.NewPassword;
                        PaswordRenewalPerformed = true;
                    }
                    args.Credentials = credentials;
                    return true;
                }
            }
            return false;
        }

        internal void Cleanup()
        {
            if (_onlineManagerSubscription != null)
            {
                _onlineManagerSubscription.Dispose();
                _onlineManagerSubscription = null;
            }
        }

        public CredentialSourceKind PermittedSourceKindsForFallback { get { return _authFallbackModes; } }
        // Auth property, that is used when the ElreVia.exe wants some auth from ElreViaScriptDriver.exe (infoDlg of python user mgmt)
        private CredentialSourceKind _authFallbackModes = (CredentialSourceKind)(-1);

        /// <summary>
        /// Set by change_user_password around its device calls.
        /// </summary>
        public bool AllowResetContextQueried { get; internal set; }
        public bool PaswordRenewalPerformed { get; private set; }
    }
}
