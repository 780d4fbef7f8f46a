/*
 * Exposes an "online" object to scripts, which opens online application and device wrappers and
 * holds script-set login credentials. It tracks nested script runs on a stack fed by the
 * executor's Executing and Executed events. Each wrapper is bound to the run on top of that stack,
 * so per-run resources can be released when that run ends. Setting credentials or fallback modes
 * registers the object as the online manager's temporary login-credentials context. That
 * registration is disposed when the outermost run finishes, and QueryForCredentials then answers
 * the manager's requests from specific or default credentials. The driver class publishes this
 * object and a set of enum and exception types under fixed names.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
    /// <summary>
    /// Serves both as the script-visible online API and as the credentials context that the online
    /// manager calls back while the subscription is active.
    /// </summary>
    class ScriptOnline : IScriptOnline5, ITemporaryLoginCredentialsContext
    {
        internal const string UNFORCE_STR = "<Unforce>";

        internal const string UNFORCE_RESTORE_STR = "<Unforce and restore>";

        /// <summary>
        /// Holds one entry per script run that is in progress; nested runs push on top, so Peek
        /// gives the innermost, current run. The event handlers lock on it.
        /// </summary>
        private readonly Stack<ScriptExecutionEventArgs> _executionStack = new Stack<ScriptExecutionEventArgs>();

        private readonly IScriptExecutor _executor;

        /// <summary>
        /// Non-null only while this object is registered with the online manager; created lazily
        /// and disposed once the stack empties.
        /// </summary>
        private IDisposable _onlineManagerSubscription;

        private UserPasswordCredentials _defaultCredentials;

        /// <summary>
        /// Keyed by (project handle, device object guid) as produced by ResolveAuthTarget; stays
        /// null until the first specific credential is set.
        /// </summary>
        private Dictionary<Tuple<int, Guid>, UserPasswordCredentials> _specificCredentials = null;

        private CredentialSourceKind _authFallbackModes = CredentialSourceKind.All;

        /// <summary>
        /// Per-run data keyed by the run's event args; the entry is removed when that run's
        /// Executed event fires.
        /// </summary>
        private Dictionary<ScriptExecutionEventArgs, ScriptOnlineDisposableData> _disposableData;

        internal ScriptOnline(IScriptExecutor executor)
        {
            _executor = executor;
            // Executing always precedes the matching Executed, which keeps pushes and pops
            // balanced on the stack.
            executor.Executing += ExecutorExecuting;
            executor.Executed += ExecutorExecuted;
        }

        private void ExecutorExecuting(object sender, ScriptExecutionEventArgs args)
        {
            lock (_executionStack)
                _executionStack.Push(args);
        }

        /// <summary>
        /// When the count returns to zero the outermost run has ended, so the manager registration
        /// is dropped. The credential fields themselves are kept, and a later setter call registers
        /// again.
        /// </summary>
        private void ExecutorExecuted(object sender, ScriptExecutionEventArgs args)
        {
            lock (_executionStack)
            {
                _executionStack.Pop();
                if (_executionStack.Count == 0 && _onlineManagerSubscription != null)
                {
                    _onlineManagerSubscription.Dispose();
                    _onlineManagerSubscription = null;
                }

                _disposableData?.Remove(args);
                // Releases whatever OnlineInstanceRegister holds for this run, so wrappers created
                // during it do not outlive it.
                OnlineInstanceRegister.DisposeAll(args);

            }
        }

        /// <summary>
        /// Idempotent: registers only once however many setters are called, until the registration
        /// is disposed in ExecutorExecuted.
        /// </summary>
        private void EnsureObjectManagerSubscription()
        {
            if (_onlineManagerSubscription == null)
                _onlineManagerSubscription = APEnvironment.OnlineMgr.SetTemporaryLoginCredentialsContext(this);
        }

        /// <summary>
        /// A null argument falls back to the primary project's active application and throws if no
        /// project or no active application exists. The result is tied to the current run;
        /// Stack.Peek throws InvalidOperationException when no run is in progress.
        /// </summary>
        public IScriptOnlineApplication create_online_application(IExtendedObject<IScriptObject> application)
        {
            if (application == null)
            {
                IExtendedObject<IScriptProject> project = APEnvironment.ScriptDriverProjects.PrimaryScriptProject;
                if (project == null)
                    throw new InvalidOperationException(Resources.NoPrimaryProjectLoaded);

                IExtendedObject<IScriptObject> activeApp = project.BaseObject.active_application;
                if (activeApp == null)
                    throw new InvalidOperationException(Resources.NoApplicationIsCurrentlyActive);
                application = activeApp;
            }

            ScriptExecutionEventArgs executionArgs = _executionStack.Peek();
            return new OnlineApplication(application, executionArgs);
        }

        public string UNFORCE => UNFORCE_STR;

        public string UNFORCE_RESTORE => UNFORCE_RESTORE_STR;

        public IScriptOnlineDevice create_online_device(IExtendedObject<IScriptObject> device = null)
        {
            if (device == null)
                return ((IScriptOnlineApplication2)create_online_application(null)).get_online_device();
            else
                return new ScriptOnlineDevice(device, _executionStack.Peek());
        }

        /// <summary>
        /// Null username clears the default, but only if the password is also null or empty. An
        /// empty username throws, and a null password is stored as "". For example, ("admin")
        /// stores Password "", and (null, "x") throws. Only the storing path registers with the
        /// online manager.
        /// </summary>
        public void set_default_credentials(string username, string password = null)
        {
            if (username == null)
            {
                if (!string.IsNullOrEmpty(password))
                    throw new ArgumentException("Cannot set password without username!");

                _defaultCredentials = null;
                return;
            }

            if (username == "")
                throw new ArgumentException("Cannot set empty user name!");

            EnsureObjectManagerSubscription();
            _defaultCredentials = new UserPasswordCredentials()
             {
                 Username = username,
                 Password = password ?? ""
             };
        }

        public void set_specific_credentials(object target, string username, string password = null)
        {
            // The target is resolved before anything else, so an unresolvable target throws even
            // when the call only clears credentials.
            var authTargetKey = ResolveAuthTarget(target);

            if (username == null)
            {
                if (!string.IsNullOrEmpty(password))
                    throw new ArgumentException("Cannot set password without username!");

                // Clearing a target that was never set, or before the dictionary exists, does
                // nothing.
                _specificCredentials?.Remove(authTargetKey);
                return;
            }

            if (username == "")
                throw new ArgumentException("Cannot set empty user name!");

            EnsureObjectManagerSubscription();
            if (_specificCredentials == null)
                _specificCredentials = new Dictionary<Tuple<int, Guid>, UserPasswordCredentials>();

            _specificCredentials[authTargetKey] = new UserPasswordCredentials()
             {
                 Username = username,
                 Password = password ?? ""
             };
        }

        /// <summary>
        /// Maps a script object, its extended wrapper, an online application or an online device to
        /// the device that owns it. A device object keys on itself. An application climbs parent
        /// stubs until it reaches a stub whose type is assignable to IDeviceObject, and uses that
        /// device's guid with the application's project handle. Anything else throws.
        /// </summary>
        private Tuple<int, Guid> ResolveAuthTarget(object target)
        {
            if (target is IExtendedObject<IScriptObject>)
                target = (target as IExtendedObject<IScriptObject>).BaseObject;
            if (target is OnlineApplication)
                target = (target as OnlineApplication).application.BaseObject;

            if (target is IScriptObject scriptObject)
            {
                // Returns on the first extension that is a device or an application; objects with
                // neither fall through to the online-device check and then to the exception.
                foreach (object extension in scriptObject.Extender.Extensions)
                {
                    if (extension is IScriptDeviceObject)
                    {
                        return Tuple.Create(scriptObject.handle, scriptObject.guid);
                    }
                    if (extension is IScriptApplication)
                    {
                        int handle = scriptObject.handle;
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, scriptObject.guid);
                        while (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                        {
                            Guid parentGuid = stub.ParentObjectGuid;
                            stub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, parentGuid);
                        }

                        return Tuple.Create(handle, stub.ObjectGuid);
                    }
                }
            }

            if (target is IScriptOnlineDevice onlineDevice)
            {
                return Tuple.Create(onlineDevice.device.BaseObject.handle, onlineDevice.device.BaseObject.guid);
            }

            throw new InvalidOperationException($"Cannot find corresponding device for {target}");
        }

        public CredentialSourceKind auth_fallback_modes
        {
            get { return _authFallbackModes; }
            // Registers even when the value is unchanged, because the online manager reads these
            // modes through PermittedSourceKindsForFallback only while this object is its context.
            set
            {
                EnsureObjectManagerSubscription(); // Need to listen to ITemporaryLoginCredentialsContext methods!
                _authFallbackModes = value;
            }
        }

        /// <summary>
        /// Answers only device requests that accept user name and password. A credential set for
        /// that exact (project handle, device guid) wins over the default. With neither set, or for
        /// any other kind of request, it returns false and leaves args untouched.
        /// </summary>
        public bool QueryForCredentials(object sender, IProvideCredentialsArgs args)
        {
            if (args is IProvideDeviceCredentialsArgs deviceArgs &&
                args.SupportedCredentialTypes.HasFlag(CredentialsType.UserNamePassword))
            {
                UserPasswordCredentials specificCredentials;
                if (_specificCredentials != null && _specificCredentials.TryGetValue(Tuple.Create(deviceArgs.DeviceObjectProjectHandle, deviceArgs.DeviceObjectGuid), out specificCredentials))
                {
                    args.Credentials = specificCredentials;
                    return true;
                }
                else if (_defaultCredentials != null)
                {
                    args.Credentials = _defaultCredentials;
                    return true;
                }
            }

            return false;
        }

        public CredentialSourceKind PermittedSourceKindsForFallback => _authFallbackModes;

        /// <summary>
        /// Drops all credentials but keeps any registration, so QueryForCredentials returns false
        /// until new credentials are set.
        /// </summary>
        public void clear_all_credentials()
        {
            _defaultCredentials = null;
            _specificCredentials = null;
        }

        public IScriptGateways gateways => ScriptGateways.INSTANCE;

        public IScriptGatewayDrivers gateway_drivers => ScriptGatewayDrivers.Instance;

        ///*************************
        /// Scripting Functions ///
        ///*************************

        /// <summary>
        /// Obsolete
        /// </summary>
        public void register_trusts_certificate(IExtendedObject<IScriptObject> device_object,
                                                TrustsCertificateCallback callback,
                                                string current_node_name = null)
        {
            throw new NotImplementedException(Resources.Error_FunctionalityNoLongerSupported);
        }

        /// <summary>
        /// Obsolete
        /// </summary>
        public void unregister_trusts_certificate(IExtendedObject<IScriptObject> device_object, string current_node_name = null)
        {
            throw new NotImplementedException(Resources.Error_FunctionalityNoLongerSupported);
        }

        /// <summary>
        /// Obsolete
        /// </summary>
        public void unregister_all_trusts_certificate()
        {
            throw new NotImplementedException(Resources.Error_FunctionalityNoLongerSupported);
        }

        /// <summary>
        /// Owns TLS trust interceptors for one script run. Removing or disposing an entry also
        /// disposes its interceptor, which unregisters it from its validator.
        /// </summary>
        private class ScriptOnlineDisposableData : IDisposable
        {
            Dictionary<TrustCertInterceptorKey, TlsCommunicationTrustInterceptor> _trustCertInterceptors;

            internal void AddTrustCertInterceptor(TrustCertInterceptorKey key, TlsCommunicationTrustInterceptor interceptor)
            {
                if (_trustCertInterceptors == null)
                    _trustCertInterceptors = new Dictionary<TrustCertInterceptorKey, TlsCommunicationTrustInterceptor>();

                // Dictionary.Add throws ArgumentException if an interceptor is already stored
                // under an equal key.
                _trustCertInterceptors.Add(key, interceptor);
            }

            internal void RemoveTrustCertInterceptor(TrustCertInterceptorKey key)
            {
                TlsCommunicationTrustInterceptor interceptor;
                if (_trustCertInterceptors != null && _trustCertInterceptors.TryGetValue(key, out interceptor))
                {
                    interceptor.Dispose();
                    _trustCertInterceptors.Remove(key);
                }
            }

            internal void RemoveAllTrustCertInterceptors()
            {
                if (_trustCertInterceptors != null)
                {
                    // Each interceptor is disposed before the map is cleared and dropped, so a
                    // later Add starts with a fresh dictionary.
                    foreach (var interceptor in _trustCertInterceptors.Values)
                        interceptor.Dispose();
                    _trustCertInterceptors.Clear();
                    _trustCertInterceptors = null;
                }
            }

            #region IDisposable Support
            private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

            /// <summary>
            /// The disposedValue flag makes repeated Dispose calls no-ops, so interceptors are
            /// released at most once through this path.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        RemoveAllTrustCertInterceptors();
                    }

                    disposedValue = true;
                }
            }

            // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
            public void Dispose()
            {
                Dispose(true);
            }
            #endregion
        }
    }



    /// <summary>
    /// The TypeGuid attribute tags the driver type. OnDriverLoad runs once per executor and
    /// publishes the names scripts can use.
    /// </summary>
    [TypeGuid("{B8D22C12-7B43-4000-93D7-761F8120189F}")]
    public class ScriptDriverOnline : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // Each executor gets its own ScriptOnline, so credentials and the execution stack are
            // per executor.
            executor.ProvideObjectForScript("online", new ScriptOnline(executor));

            // PrepareType exposes the .NET types to the script engine, so scripts can use these
            // enum values and catch these exception types by name.
            executor.ProvideObjectForScript("OnlineChangeOption", executor.Engine.PrepareType(typeof(OnlineChangeOption)));
            executor.ProvideObjectForScript("ApplicationState", executor.Engine.PrepareType(typeof(ApplicationState)));
            executor.ProvideObjectForScript("OperatingState", executor.Engine.PrepareType(typeof(OperatingState)));
            executor.ProvideObjectForScript("ValuesFailedException", executor.Engine.PrepareType(typeof(ValuesFailedException)));
            executor.ProvideObjectForScript("TimeoutException", executor.Engine.PrepareType(typeof(TimeoutException)));
            executor.ProvideObjectForScript("ResetOption", executor.Engine.PrepareType(typeof(ResetOption)));
            executor.ProvideObjectForScript("CredentialSourceKind", executor.Engine.PrepareType(typeof(CredentialSourceKind)));
            executor.ProvideObjectForScript("DeviceUserManagementFlags", executor.Engine.PrepareType(typeof(DeviceUserManagementFlags)));
            executor.ProvideObjectForScript("AdditionalDirInfo", executor.Engine.PrepareType(typeof(AdditionalDirInfo)));
            executor.ProvideObjectForScript("WrongDeviceUserManagementException", executor.Engine.PrepareType(typeof(WrongDeviceUserManagementException)));
            executor.ProvideObjectForScript("DeviceLogoutAndLoginAsUserException", executor.Engine.PrepareType(typeof(DeviceLogoutAndLoginAsUserException)));
            executor.ProvideObjectForScript("TrustsCertificateCallback", executor.Engine.PrepareType(typeof(TrustsCertificateCallback)));
        }
    }

    /// <summary>
    /// Adapts a script callback to the TLS trust-interceptor interface. Disposing it unregisters it
    /// from the validator it was attached to.
    /// </summary>
    class TlsCommunicationTrustInterceptor : ITlsCommunicationTrustInterceptor, IDisposable, IEquatable<TlsCommunicationTrustInterceptor>
    {
        readonly TrustsCertificateCallback _callback;

        internal TlsCommunicationTrustInterceptor(TrustsCertificateCallback callback)
        {
            this._callback = callback;
        }

        public bool Equals(TlsCommunicationTrustInterceptor other)
        {
            // Two interceptors are equal only when they point at the same validator and hold the
            // very same callback instance; an equal but distinct delegate does not match.
            return other != null && CommunicationValidator == other.CommunicationValidator && ReferenceEquals(_callback, other._callback);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TlsCommunicationTrustInterceptor);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode(); // to remove compile warning
        }

        public ITlsCommunicationValidator3 CommunicationValidator { get; set; }

        public bool TrustsCertificate(X509Certificate2 certificate, X509Chain chain, string stNodeName)
        {
            // A null callback means the certificate is not trusted.
            return _callback != null && _callback.Invoke(certificate, chain, stNodeName);
        }

        #region IDisposable Support
        private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // CommunicationValidator may be unset if the interceptor was never attached,
                    // so the null check makes disposal a no-op in that case.
                    this.CommunicationValidator?.UnregisterTrustInterceptor(this);
                }

                disposedValue = true;
            }
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Identifies an interceptor by node name, device identification and object guid.
    /// </summary>
    class TrustCertInterceptorKey
    {
        internal TrustCertInterceptorKey(string nodeName, IDeviceIdentification deviceId, Guid objectGuid)
        {
            this.NodeName = nodeName;
            this.DeviceId = deviceId;
            this.ObjectGuid = objectGuid;
        }

        public string NodeName { get; }

        public IDeviceIdentification DeviceId { get; }

        public Guid ObjectGuid { get; }

        public override bool Equals(object obj)
        {
            if (obj is TrustCertInterceptorKey)
            {
                TrustCertInterceptorKey otherKey = (TrustCertInterceptorKey)obj;
                // Node names compare as ordinal strings. DeviceId is compared with == on an
                // interface type, which is reference equality, so two equal-looking
                // identifications from different instances do not match.
                return (this.ObjectGuid == otherKey.ObjectGuid &&
                    this.NodeName == otherKey.NodeName &&
                    this.DeviceId == otherKey.DeviceId);
            }
            // For an object of any other type, this falls back to object reference equality, which
            // returns false.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Hashes a composed string of all fields plus the id, type and version of DeviceId, so
            // DeviceId must be non-null here.
            return $"{NodeName},{ObjectGuid},{DeviceId.Id},{DeviceId.Type},{DeviceId.Version}".GetHashCode();
        }
    }

    /// <summary>
    /// A disposable service that exposes the error text it has gathered through ErrorMessage.
    /// </summary>
    interface IErrorCatchingMessageService : IDisposable
    {
        string ErrorMessage { get; }
    }
}
