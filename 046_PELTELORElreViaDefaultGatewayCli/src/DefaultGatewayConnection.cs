/*
 * Manages one connection to a gateway through a native client library, taking each request from
 * the caller to a native call and back through native callbacks. The Begin methods run under a
 * lock on this object. Each one fills a native ASYNCRESULT with a callback delegate, registers
 * that delegate with CallbackAdministrator and picks a library entry point based on the client's
 * reported version. Native callbacks store the outcome, signal the request's wait handle and run
 * the caller's callback; the End methods poll with ActiveWait and then clear the request's slot.
 * The object has one slot for a pending connect and one slot shared by device scans and all
 * address or name resolves, so a connect must be ended before another starts and only one scan or
 * resolve can run at a time. Scans and resolves also need a gateway handle, which only EndConnect
 * sets.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
    /// <summary>
    /// Class to manage a gateway connection
    /// </summary>
    /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/*" />
    public class DefaultGatewayConnection : IGatewayConnection4
    {
        /// <summary>
        /// Only a GatewayDriver is accepted, because connecting later uses its Id, BuildParamsList,
        /// DriverGuid and ConnectionTimeoutSeconds; any other IGatewayDriver is rejected here with
        /// an ArgumentException instead of failing during the connect.
        /// </summary>
        public DefaultGatewayConnection(IGatewayDriver driver, DefaultGatewayClient client, IGatewayParams gwParams)
        {
            _client = client;
            _params = gwParams;
            // The "as" cast gives null for any other driver type, and the check below turns that
            // null into the ArgumentException.
            this._driver = driver as GatewayDriver;
            if (this._driver == null)
            {
                throw new ArgumentException(Strings.ErrGwDriverInvalid);
            }
        }
    #region IGatewayConnection Members

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Property[@name='Driver']/*" />
        public IGatewayDriver Driver
        {
            get
            {
                // Uses the same monitor as every other member, so readers never see the driver
                // while a Begin or End call is half done.
                lock (this)
                {
                    return _driver;
                }
            }
        }
        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Property[@name='DriverParams']/*" />
        public IGatewayParams DriverParams
        {
            get
            {
                lock (this)
                {
                    return _params;
                }
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='BeginConnect(System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state)
        {
            // Passes an inactivity timeout of 0. BeginConnect takes the newer library entry point
            // only when the timeout is above zero, so this overload always uses the original
            // BeginConnectToGateway call.
            return BeginConnect(asyncCallback, 0, state);
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='EndConnect(System.IAsyncResult)']/*" />
        public void EndConnect(IAsyncResult result)
        {
            // Only the exact object returned by the current BeginConnect is accepted. A null, a
            // foreign result, or a second EndConnect after the slot was cleared throws
            // ArgumentException.
            lock (this)
            {
                if ((result == null) || !object.Equals(result, _connectAsyncResult))
                    throw new ArgumentException();
            }
            // Waits only while the result is not yet marked complete; a connect that finished
            // synchronously goes straight to the cleanup below.
            if (!result.IsCompleted)
            {
                // Timeout choice: a custom value of at least 40 seconds wins, otherwise the
                // driver's value is used, and anything under 40 falls back to 120. For example,
                // custom 60 gives 60; custom -1 (the default) with driver 90 gives 90; custom 30
                // with driver 25 gives 120.
                int timeout = 120;
                if (_nCustomTimeoutSeconds >= 40)
                {
                    timeout = _nCustomTimeoutSeconds;
                }
                else
                {
                    timeout = _driver.ConnectionTimeoutSeconds;
                }
                if (timeout < 40)
                {
                    timeout = 120;
                }
                // ActiveWait returns false once the chosen number of seconds has passed without
                // completion, and that becomes a GWException.
                if (!ActiveWait(result, timeout))
                {
                    throw new GWException("Connect timeout");
                }
            }
            lock (this)
            {
                try
                {
                    // The wait handle is closed only if one was created; after this the result can
                    // no longer be waited on.
                    if (_connectAsyncResult.HasWaitHandle)
                    {
                        _connectAsyncResult.AsyncWaitHandle.Close();
                    }
                    // pUser points to the 8-byte request id block allocated in BeginConnect.
                    // ConnectCallback normally frees it and zeroes the pointer, so this check
                    // frees it only on the synchronous path and prevents a second free.
                    if (_connectAsyncResult._nativeAsyncRes.pUser != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
                    }
                    _connectAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    // Result was set either by BeginConnect for a synchronous completion or by
                    // ConnectCallback for an asynchronous one.
                    ERROR status = _connectAsyncResult.Result;
                    if (status != ERROR.ERR_OK)
                    {
                        // On failure the status becomes an exception through Utils and the handle
                        // is not stored, so IsConnected stays false.
                        Utils.ThrowResultException(status);
                    }
                    else
                    {
                        _hGateway = this._connectAsyncResult.GatewayHandle;
                    }
                }
                finally
                {
                    // Clearing the slot in finally, on success or on an exception, is what allows
                    // the next BeginConnect; without it that call would throw
                    // InvalidOperationException.
                    _connectAsyncResult = null;
                }
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Property[@name='IsConnected']/*" />
        public bool IsConnected
        {
            get 
            {
                lock (this)
                {
                    // The connection counts as open exactly while the handle differs from
                    // INVALID_HANDLE. EndConnect sets the handle; BeginDisconnect and CheckResult
                    // (on ERR_CONNECTION_CLOSED) reset it.
                    return _hGateway != Utils.INVALID_HANDLE;
                }
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='BeginDisconnect(System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state)
        {
            // Disconnect happens entirely here, under the lock. Any exception from the native
            // disconnect is swallowed, and the handle is reset anyway, so afterwards IsConnected
            // is false and a fresh DisconnectAsyncResult carrying only the caller's state is
            // returned.
            lock (this)
            {
                if (IsConnected)
                    try
                    {
                        GatewayClientDll.DisconnectFromGateway(_hGateway);
                    }
                    catch
                    {
                    }
                _hGateway = Utils.INVALID_HANDLE;
                return new DisconnectAsyncResult(state);
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='EndDisconnect(System.IAsyncResult)']/*" />
        public void EndDisconnect(IAsyncResult result)
        {
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='BeginEnumDevices(PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Delegates with a timeout of 0. The timeout is only passed on in the version 1.9 path
            // of the longer overload.
            return BeginEnumDevices(deviceCallback, asyncCallback, 0, state);
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='EndEnumDevices(System.IAsyncResult)']/*" />
        public void EndEnumDevices(IAsyncResult asyncResult)
        {
            // The pending request stays in its slot until it has completed, so the native
            // callbacks can still reach it; the slot is cleared after the wait.
            EnumDevicesAsyncResult asyncRes;
            // Returns at once when the slot is empty. Otherwise it takes whichever request
            // occupies the shared slot and waits on that one.
            lock (this)
            {
                if (this._enumDevicesAsyncResult == null)
                {
                    return;
                }
                asyncRes = this._enumDevicesAsyncResult;
            }
            if (!asyncRes.IsCompleted)
            {
                // Int32.MaxValue seconds makes the wait effectively unbounded; the value still
                // fits in a TimeSpan. The boolean result is not checked, because no timeout path
                // is expected.
                ActiveWait(asyncRes, System.Int32.MaxValue);
            }
            lock (this)
            {
                // The slot is cleared only if it still holds the request waited on, so a request
                // stored in the slot by another caller meanwhile stays in place.
                if (object.ReferenceEquals(this._enumDevicesAsyncResult, asyncRes))
                {
                    this._enumDevicesAsyncResult = null;
                }
                // The wait handle is closed after the slot is released, so no later End call can
                // wait on it again.
                if (asyncRes.HasWaitHandle)
                {
                    asyncRes.AsyncWaitHandle.Close();
                }
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection']/Method[@name='CreateChannel(PELTELOR.ElreVia.Core.Online.IDeviceAddress)']/*" />
        public IChannel CreateChannel(IDeviceAddress address)
        {
            // Creates a channel bound to this connection and the given address; this method does
            // not check whether the connection is open.
            return new Channel(this, address);
        }
    #endregion

    #region Internals

        /// <summary>
        /// Polls the wait handle in 100 ms slices. Between slices it lets the host execution
        /// context process pending events, so work queued to the calling thread can still run
        /// during a long wait. Returns true when the handle is signalled or IsCompleted turns true,
        /// and false once the elapsed wall-clock time exceeds the timeout. For example, a
        /// 120-second timeout allows roughly 1200 polls.
        /// </summary>
        internal static bool ActiveWait(IAsyncResult asyncResult, int nTimeoutSeconds)
        {
            // Whole seconds only; for example, 40 becomes 00:00:40.
            TimeSpan timeout = new TimeSpan(0, 0, nTimeoutSeconds);
            DateTime startTime = DateTime.Now;
            while (!asyncResult.AsyncWaitHandle.WaitOne(100, false))
            {
                // Without an execution context nothing is pumped, and the loop simply blocks for
                // up to 100 ms in each WaitOne call.
                APEnvironment.EnvironmentForExecutionContext?.DoEvents();

                // Also catches a result that was marked complete without its handle having been
                // signalled yet.
                if (asyncResult.IsCompleted)
                {
                    break;
                }
                if (DateTime.Now - startTime > timeout)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Exposes the raw native gateway handle. Unlike the public properties, it is read without
        /// taking the lock.
        /// </summary>
        internal ulong Handle
        {
            get
            {
                return _hGateway;
            }
        }
        /// <summary>
        /// Tries to make sure a local gateway service is running before a TCP/IP connect to this
        /// machine. It does nothing without an execution context, for other drivers, or for other
        /// addresses. Every exception is only written to debug output, so the connect that follows
        /// goes ahead whether the service started or not.
        /// </summary>
        internal void StartLocalGateway(GatewayDriver driver)
        {
            if (APEnvironment.EnvironmentForExecutionContext == null)
                return;
            try
            {
                if (driver.DriverGuid.Equals(Utils.GUID_DRIVERTCPIP))
                {
                    // The first driver parameter is taken as the address. A value that is not a
                    // string becomes null and skips the service handling.
                    string stAddress = DriverParams[0] as string;
                    if (stAddress != null)
                    {
                        // Exact, case-sensitive string comparisons: only these two spellings
                        // trigger the service start, so "LOCALHOST" or an IPv6 loopback address
                        // does not.
                        if (stAddress.Equals("localhost") || stAddress.Equals("127.0.0.1"))
                        {
                            string serviceName = null;
                            // The service name can be overridden by the "GatewayServiceName"
                            // customization value in the "DefaultGatewayClient" section; when no
                            // value is found, the built-in default name below is used.
                            APEnvironment.EnvironmentForCustomization?.TryGetValue("DefaultGatewayClient", "GatewayServiceName", ref serviceName);
                            if (serviceName == null)
                            {
                                serviceName = "ElreVia Gateway V3";
                            }
                            ServiceController controller = new ServiceController(serviceName);
                            // A service that is stopping gets up to 1 second to reach Stopped.
                            // Start is only called from the Stopped state.
                            if (controller.Status == ServiceControllerStatus.StopPending)
                            {
                                controller.WaitForStatus(ServiceControllerStatus.Stopped, new System.TimeSpan(0, 0, 1));
                            }
                            if (controller.Status == ServiceControllerStatus.Stopped)
                            {
                                controller.Start();
                            }
                            // Waits up to 5 seconds in 100 ms steps while the service reports
                            // StartPending. Together with the 1-second stop wait, a connect can
                            // spend about 6 seconds here, inside the caller's lock.
                            DateTime start = DateTime.Now;
                            TimeSpan maxWait = new TimeSpan(0, 0, 5);
                            while (controller.Status == ServiceControllerStatus.StartPending)
                            {
                                if (DateTime.Now - start >= maxWait)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(100);
                            }
                            // Releases the controller on the normal path; after an exception,
                            // control goes straight to the catch block below.
                            controller.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// Post-increment returns the current counter and then advances it, so the first id is 0.
        /// The uint counter wraps to 0 after its maximum value in the default unchecked context.
        /// </summary>
        internal UIntPtr CreateRequestId()
        {
            return new UIntPtr(_uiLastRequestId++);
        }

        /// <summary>
        /// Runs when the native library completes a connect. Under the lock it releases the
        /// callback's registration, checks that pUser is the pointer of the pending request,
        /// fetches the status and handle from EndConnectToGateway, frees the id block and signals
        /// the result. The caller's AsyncCallback runs after the lock has been released.
        /// </summary>
        internal void ConnectCallback(ref ASYNCRESULT pAsyncRes)
        {
            ConnectAsyncResult callbackStatus = null;
            lock (this)
            {
                // Undoes the RegisterCallback made in BeginConnect once the native side has
                // reported completion.
                CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                ulong hGateway = Utils.INVALID_HANDLE;
                // The request is matched by comparing pointers, not the id stored behind them. A
                // mismatch or an already-freed pointer only raises a debug failure; nothing is
                // signalled, and the caller's callback is not run.
                if (!this._connectAsyncResult._nativeAsyncRes.pUser.Equals(pAsyncRes.pUser) ||
                    pAsyncRes.pUser == IntPtr.Zero)
                {
                    Debug.Fail("Unexpected connect callback");
                }
                else
                {
                    // EndConnectToGateway writes the gateway handle into hGateway; that value is
                    // used only when the status is ERR_OK.
                    ERROR status = (ERROR)GatewayClientDll.EndConnectToGateway(ref pAsyncRes, ref hGateway);
                    // Freeing the block here and zeroing pUser leaves EndConnect nothing to free
                    // on the asynchronous path.
                    Marshal.FreeHGlobal(_connectAsyncResult._nativeAsyncRes.pUser);
                    _connectAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    if (status == ERROR.ERR_OK)
                    {
                        _connectAsyncResult.GatewayHandle = hGateway;
                    }
                    _connectAsyncResult.Result = status;
                    // Signalling wakes ActiveWait in EndConnect, which then reads Result and
                    // GatewayHandle.
                    _connectAsyncResult.SetWaitHandle();
                    callbackStatus = _connectAsyncResult;
                }
            }
            if (callbackStatus != null && callbackStatus.Callback != null)
            {
                callbackStatus.Callback(_connectAsyncResult);
            }
        }

        /// <summary>
        /// Per-device callback used by the oldest scan path, below library version 1.6. It builds
        /// device and parent addresses from the native node addresses and passes a target
        /// description to the caller's DeviceCallback. Exceptions are written to debug output
        /// instead of reaching the native caller.
        /// </summary>
        internal void NodeInfoCallback(UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent, int nMaxChannels, UInt32 dwTargetId, string stNodeName, string stTargetName)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus = null;
                lock (this)
                {
                    if (_enumDevicesAsyncResult != null)
                    {
                        CallbackAdministrator.DeRegisterGcHandle(_enumDevicesAsyncResult.AsyncCallback);
                    }
                    enumDeviceStatus = _enumDevicesAsyncResult;
                }
                // When no request is pending, the device report is dropped.
                if (enumDeviceStatus != null)
                {
                    IDeviceAddress address = new DeviceAddress(addrDevice.ToString());
                    IDeviceAddress parent = new DeviceAddress(addrParent.ToString());

                    // This callback carries no target type, version or vendor, so 0, 0 and an
                    // empty vendor string are passed.
                    ITargetDescription targetInfo = APEnvironment.GatewayService.CreateTargetDescription(address, parent, 0,
                        dwTargetId, 0, stNodeName, stTargetName, String.Empty);

                    enumDeviceStatus.DeviceCallback.Invoke(targetInfo, enumDeviceStatus);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }
        /// <summary>
        /// Per-device callback for the library 1.6 to 1.8 paths. Compared with NodeInfoCallback it
        /// adds target type, version and vendor, and it reads the slot under the lock.
        /// </summary>
        internal void NodeInfoCallback2(System.UIntPtr dwUser, NODEADDR addrDevice, NODEADDR addrParent,
            int nMaxChannels, uint dwTargetType, uint dwTargetId, uint dwTargetVersion, string pstNodeName,
            string pstDeviceName, string pstVendorName)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus = null;
                lock (this)
                {
                    enumDeviceStatus = _enumDevicesAsyncResult;
                }
                if (enumDeviceStatus != null)
                {
                    IDeviceAddress address = new DeviceAddress(addrDevice.ToString());
                    // The node name is set on the address only when it is non-empty. If the cast
                    // to IDeviceAddress2 fails, the catch below drops this device report.
                    if (!string.IsNullOrEmpty(pstNodeName))
                    {
                        ((IDeviceAddress2)address).VolatileNodeName = pstNodeName;
                    }
                    IDeviceAddress parent = new DeviceAddress(addrParent.ToString());

                    ITargetDescription2 targetInfo = APEnvironment.GatewayService.CreateTargetDescription(address, parent, dwTargetType, 
                        dwTargetId, dwTargetVersion, pstNodeName,
                        pstDeviceName, pstVendorName);

                    enumDeviceStatus.DeviceCallback(targetInfo, enumDeviceStatus);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }
        /// <summary>
        /// Completion callback for a device scan. It finishes the native side with
        /// EndIncrementalResolveAllNodes, marks the request complete and signals it so that
        /// ActiveWait in EndEnumDevices returns. The slot is not cleared here; only EndEnumDevices
        /// releases it, and until then every new Begin call throws GWNumRequestsException.
        /// </summary>
        internal void EnumDevicesAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus = this._enumDevicesAsyncResult;
                if (enumDeviceStatus != null)
                {
                    GatewayClientDll.EndIncrementalResolveAllNodes(ref pAsyncRes);
                    enumDeviceStatus.IsCompleted = true;
                    enumDeviceStatus.SetWaitHandle();
                    // When a host execution context exists, the caller's callback is handed to its
                    // InvokeCallback; otherwise the callback runs directly on the thread that
                    // delivered the native completion.
                    if (enumDeviceStatus.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                        {
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(enumDeviceStatus.AsyncCallback, new object[] { enumDeviceStatus }, true);
                        }
                        else
                        {
                            enumDeviceStatus.AsyncCallback(enumDeviceStatus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception raises a debug failure and is not passed back into native code.
                Debug.Fail(ex.ToString());
            }
        }

        /// <summary>
        /// The owning client, which supplies the CheckVersion checks used to choose native entry
        /// points.
        /// </summary>
        internal DefaultGatewayClient Client
        {
            get
            {
                return _client;
            }
        }
    #endregion

    #region IGatewayConnection2 Members

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection2']/Method[@name='BeginResolveBlockDriverAddress(PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType,System.Byte,System.Byte,System.Byte[],PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, Byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Delegates with a timeout of 0; the timeout is only passed on in the version 1.9
            // path.
            return this.BeginResolveBlockDriverAddress(blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, 0, deviceCallback, asyncCallback, state);
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection2']/Method[@name='EndResolveBlockDriverAddress(System.IAsyncResult)']/*" />
        public void EndResolveBlockDriverAddress(IAsyncResult asyncResult)
        {
            // A resolve request waits in the same slot as a device scan.
            EndEnumDevices(asyncResult);
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection2']/Method[@name='BeginResolveAddress(System.Byte,System.Byte[],PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginResolveAddress(Byte byAddrComponentLength, Byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Delegates with a timeout of 0; the timeout is only passed on in the version 1.9
            // path.
            return this.BeginResolveAddress(byAddrComponentLength, byAddress, 0, deviceCallback, asyncCallback, state);
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection2']/Method[@name='EndResolveAddress(System.IAsyncResult)']/*" />
        public void EndResolveAddress(IAsyncResult asyncResult)
        {
            // A resolve request waits in the same slot as a device scan.
            EndEnumDevices(asyncResult);
        }

    #endregion

    #region Internal IGatewayConnection2 stuff

        /// <summary>
        /// Completion callback for a block driver address resolve. It follows the same steps as
        /// EnumDevicesAsyncCallback, but finishes the native request with
        /// EndResolveBlockDriverAddress; the slot is released later by the End call.
        /// </summary>
        internal void ResolveBlockDriverAddressAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus = this._enumDevicesAsyncResult;
                if (enumDeviceStatus != null)
                {
                    GatewayClientDll.EndResolveBlockDriverAddress(ref pAsyncRes);
                    enumDeviceStatus.IsCompleted = true;
                    enumDeviceStatus.SetWaitHandle();
                    if (enumDeviceStatus.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                        {
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(enumDeviceStatus.AsyncCallback, new object[] { enumDeviceStatus }, true);
                        }
                        else
                        {
                            enumDeviceStatus.AsyncCallback(enumDeviceStatus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }
        /// <summary>
        /// Completion callback for an address resolve. It follows the same steps as
        /// EnumDevicesAsyncCallback, but finishes the native request with EndResolveAddress; the
        /// slot is released later by the End call.
        /// </summary>
        internal void ResolveAddressAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus = this._enumDevicesAsyncResult;
                if (enumDeviceStatus != null)
                {
                    GatewayClientDll.EndResolveAddress(ref pAsyncRes);
                    enumDeviceStatus.IsCompleted = true;
                    enumDeviceStatus.SetWaitHandle();
                    if (enumDeviceStatus.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                        {
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(enumDeviceStatus.AsyncCallback, new object[] { enumDeviceStatus }, true);
                        }
                        else
                        {
                            enumDeviceStatus.AsyncCallback(enumDeviceStatus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }

    #endregion

    #region IGatewayConnection3 Members

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection3']/Method[@name='AdjustTimeout(System.UInt32,System.IAsyncResult,PELTELOR.ElreVia.Core.Online.GwClient.AdjustTimeoutUseCase)']/*" />
        public void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage)
        {
            // Changes the remaining timeout of a running scan or resolve. It requires an open
            // connection, library version 1.9 and a result of type EnumDevicesAsyncResult. The
            // request's native ASYNCRESULT is passed by reference so the library can tell which
            // request to adjust.
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");

                // A result of any other type, such as a connect result, gets the same "feature not
                // supported" GWException as a library older than 1.9.
                if (_client.CheckVersion(1, 9) && result is EnumDevicesAsyncResult)
                {
                    // A usage value not listed here falls through without any native call and
                    // without an error.
                    switch (usage)
                    {
                        case AdjustTimeoutUseCase.EnumDevices:
                            GatewayClientDll.AdjustIncrementalResolveAllNodesTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                        case AdjustTimeoutUseCase.ResolveAddress:
                            GatewayClientDll.AdjustResolveAddressTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                        case AdjustTimeoutUseCase.ResolveName:
                            GatewayClientDll.AdjustIncrementalResolveNameTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                        case AdjustTimeoutUseCase.ResolveBlkDrvAddr:
                            GatewayClientDll.AdjustResolveBlockDriverAddressTimeout(uiRemainingTimeoutMs, ref ((EnumDevicesAsyncResult)result)._nativeAsyncRes);
                            break;
                    }
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (Adjust Timeout)");
                }
            }
        }

        /// <summary>
        /// -1 means no custom value has been set. EndConnect ignores any value below 40 and then
        /// uses the driver's timeout.
        /// </summary>
        private int _nCustomTimeoutSeconds = -1;

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection3']/Method[@name='BeginResolveName(System.String,System.UInt32,System.Boolean,PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Name resolve, available only with library version 1.9. It uses the shared scan slot,
            // so it fails while any scan or resolve is pending. Each matching node is reported
            // through NodeInfoCallback3, and ResolveNameAsyncCallback completes the request.
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");

                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR errorRes;
                if (_client.CheckVersion(1, 9))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    // Storing the delegate on the result object keeps it reachable for as long as
                    // the request occupies the slot, while native code may still call it.
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(ResolveNameAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    // The completion delegate is registered with CallbackAdministrator under the
                    // current counter value. No CreateRequestId call follows in this method, so
                    // the counter is not advanced.
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);
                    // The native call takes an int flag: true becomes 1 and false becomes 0.
                    int iFinishWithFirstNode = 0;
                    if (bFinishWithFirstNode)
                    {
                        iFinishWithFirstNode = 1;
                    }

                    errorRes = (ERROR)GatewayClientDll.BeginIncrementalResolveName3(stNodeName, _hGateway, uiTimeoutMs, iFinishWithFirstNode, UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginIncrementalResolveName)");
                }

                // CheckResult runs under this method's lock and either returns the pending request
                // or clears the slot and throws.
                return CheckResult(errorRes);
            }
        }

        /// <summary>
        /// Turns the return code of a native Begin call into the caller's result; callers must hold
        /// the lock. Only ERR_ASYNC counts as started and returns the pending request. Every other
        /// code, ERR_OK included, clears the slot and throws; for example, a code of 26 gives
        /// "Unknown error: 0x1A".
        /// </summary>
        private IAsyncResult CheckResult(ERROR result)
        {
            switch (result)
            {
                case ERROR.ERR_ASYNC:           // Asyncron fortgesetzt
                    return this._enumDevicesAsyncResult;

                // A closed connection also resets the handle, so IsConnected turns false and later
                // Begin calls throw GWNotConnectedException.
                case ERROR.ERR_CONNECTION_CLOSED:
                    _enumDevicesAsyncResult = null;
                    _hGateway = Utils.INVALID_HANDLE;
                    throw new GWException(Strings.ErrGwConnectionClosed);

                default:
                    _enumDevicesAsyncResult = null;
                    throw new GWException(string.Format("Unknown error: 0x{0:X}", (int)result));
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection3']/Method[@name='EndResolveName(System.IAsyncResult)']/*" />
        public void EndResolveName(IAsyncResult asyncResult)
        {
            // A resolve request waits in the same slot as a device scan.
            EndEnumDevices(asyncResult);
        }
    #endregion

    #region Internals IGatewayConnection3

        /// <summary>
        /// Completion callback for a name resolve. Unlike the other completion callbacks, it
        /// releases the callback registration made in BeginResolveName and reads the slot under the
        /// lock. It then finishes the native request with EndIncrementalResolveName, signals it and
        /// runs the caller's callback.
        /// </summary>
        internal void ResolveNameAsyncCallback(ref ASYNCRESULT pAsyncRes)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus;
                lock (this)
                {
                    CallbackAdministrator.DeRegisterGcHandle(pAsyncRes.pfCallback);
                    enumDeviceStatus = this._enumDevicesAsyncResult;
                }
                if (enumDeviceStatus != null)
                {
                    GatewayClientDll.EndIncrementalResolveName(ref pAsyncRes);
                    enumDeviceStatus.IsCompleted = true;
                    enumDeviceStatus.SetWaitHandle();
                    if (enumDeviceStatus.AsyncCallback != null)
                    {
                        if (APEnvironment.EnvironmentForExecutionContext != null)
                        {
                            APEnvironment.EnvironmentForExecutionContext.InvokeCallback(enumDeviceStatus.AsyncCallback, new object[] { enumDeviceStatus }, true);
                        }
                        else
                        {
                            enumDeviceStatus.AsyncCallback(enumDeviceStatus);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.Fail(ex.ToString());
            }
        }
    #endregion

    #region IGatewayConnection4 Members

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection4']/Method[@name='BeginEnumDevices(PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.UInt32,System.Object)']/*" />
        public IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, uint uiTimeoutMs, object state)
        {
            // Starts a device scan with the newest entry point the library supports. Version 1.9
            // or later uses the version-3 call with the timeout, version 1.6 or later uses the
            // version-2 call, and anything older uses the original call. Only the version 1.9 path
            // passes uiTimeoutMs on.
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");

                // Only one scan or resolve can be pending per connection, because all of them
                // share the slot and completion callbacks find their request there.
                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR errorRes;

                if(_client.CheckVersion(1, 9))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(EnumDevicesAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    // Trace: with the counter at 7, the callback is registered under 7 and
                    // CreateRequestId then moves the counter to 8. The version-3 call itself
                    // receives UIntPtr.Zero as its user value.
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);
                    CreateRequestId();
                    errorRes = (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes3(_hGateway, uiTimeoutMs, UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }
                else if (_client.CheckVersion(1, 6))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClientDll.NodeInfoCallback2(NodeInfoCallback2);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.EnumDevicesAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    // Here the registered value and the user value passed to the native call
                    // match: both are 7 when the counter starts at 7.
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);
                    errorRes = (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes2(_hGateway, this.CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback2, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback = new GatewayClientDll.NodeInfoCallback(this.NodeInfoCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.EnumDevicesAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);
                    errorRes = (ERROR)GatewayClientDll.BeginIncrementalResolveAllNodes(_hGateway, this.CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }

                // Returns the pending request for ERR_ASYNC; any other code clears the slot and
                // throws.
                return CheckResult(errorRes);
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection4']/Method[@name='BeginResolveBlockDriverAddress(PELTELOR.ElreVia.Core.Online.GwClient.BlockDriverType,System.Byte,System.Byte,System.Byte[],System.UInt32,PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, Byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Block driver address resolve, available with library version 1.8 or later. It uses
            // the timeout-taking version-3 call from version 1.9, the older call without a timeout
            // from version 1.8, and otherwise throws a not-supported GWException.
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");

                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR errorRes;

                if (_client.CheckVersion(1, 9))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveBlockDriverAddressAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);
                    CreateRequestId();
                    // The block driver type is narrowed to a byte for the native call.
                    errorRes = (ERROR)GatewayClientDll.BeginResolveBlockDriverAddress3((byte)blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, _hGateway, uiTimeoutMs, UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }
                else if (_client.CheckVersion(1, 8))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClientDll.NodeInfoCallback2(NodeInfoCallback2);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveBlockDriverAddressAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);

                    errorRes = (ERROR)GatewayClientDll.BeginResolveBlockDriverAddress((byte)blkDrvType, byBlkDrvFlags, byAddrBitLength, byAddress, _hGateway, this.CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback2, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginResolveBlkDrvAddr)");
                }
                return CheckResult(errorRes);
            }
        }
        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection4']/Method[@name='BeginResolveAddress(System.Byte,System.Byte[],System.UInt32,PELTELOR.ElreVia.Core.Online.EnumDevicesCallback,System.AsyncCallback,System.Object)']/*" />
        public IAsyncResult BeginResolveAddress(Byte byAddrComponentLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state)
        {
            // Address resolve, available with library version 1.8 or later. It follows the same
            // version split and request id handling as BeginResolveBlockDriverAddress, with
            // ResolveAddressAsyncCallback as the completion callback.
            lock (this)
            {
                if (_hGateway == Utils.INVALID_HANDLE)
                    throw new GWNotConnectedException("No connection to gateway");

                if (_enumDevicesAsyncResult != null)
                    throw new GWNumRequestsException("Cannot handle more then one enum devices request at a time");

                ERROR errorRes;
                if (_client.CheckVersion(1, 9))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback3 = new GatewayClientDll.NodeInfoCallback3(NodeInfoCallback3);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveAddressAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);
                    CreateRequestId();
                    errorRes = (ERROR)GatewayClientDll.BeginResolveAddress3(byAddrComponentLength, byAddress, _hGateway, uiTimeoutMs, UIntPtr.Zero, _enumDevicesAsyncResult.NativeNodeInfoCallback3, ref this._enumDevicesAsyncResult._nativeAsyncRes);

                }
                else if (_client.CheckVersion(1, 8))
                {
                    _enumDevicesAsyncResult = new EnumDevicesAsyncResult(state, deviceCallback, asyncCallback);
                    _enumDevicesAsyncResult.NativeNodeInfoCallback2 = new GatewayClientDll.NodeInfoCallback2(NodeInfoCallback2);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ResolveAddressAsyncCallback);
                    this._enumDevicesAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    CallbackAdministrator.UpdateTimedCallbacks(this._enumDevicesAsyncResult._nativeAsyncRes.pfCallback, this._uiLastRequestId);

                    errorRes = (ERROR)GatewayClientDll.BeginResolveAddress(byAddrComponentLength, byAddress, _hGateway, this.CreateRequestId(), _enumDevicesAsyncResult.NativeNodeInfoCallback2, ref this._enumDevicesAsyncResult._nativeAsyncRes);
                }
                else
                {
                    throw new GWException(Strings.ErrGwClientDllFeatureNotSupported + " (BeginResolveAddr)");
                }

                return CheckResult(errorRes);
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection4']/Method[@name='BeginConnect(System.AsyncCallback,System.UInt32,System.Object)']/*" />
        public IAsyncResult BeginConnect(AsyncCallback asyncCallback, uint uiInactivityTimeoutMs, object state)
        {
            // Starts a connect. It fails while a previous connect result has not yet been ended;
            // only the connect slot is checked, not the gateway handle.
            lock (this)
            {
                if (this._connectAsyncResult != null)
                {
                    // Force the user to call complete first
                    throw new InvalidOperationException("Already connected");
                }
                // The parameter list is disposed in the finally block on every path, once the
                // native Begin call has returned or thrown.
                PARAMLIST parameters = new PARAMLIST();
                // The request id is widened to a long so that exactly 8 bytes are written to
                // unmanaged memory. ConnectCallback then matches the request by this block's
                // address.
                long requestId = (long)(ulong)CreateRequestId();
                try
                {
                    ulong hGateway = 0;
                    _connectAsyncResult = new ConnectAsyncResult(state, asyncCallback);
                    this._connectAsyncResult._nativeAsyncRes = new ASYNCRESULT();
                    this._connectAsyncResult._nativeAsyncRes.pfCallback = new PFASYNCCALLBACK(this.ConnectCallback);
                    // This registration is released by DeRegisterGcHandle in ConnectCallback.
                    CallbackAdministrator.RegisterCallback(this._connectAsyncResult._nativeAsyncRes.pfCallback);
                    // Marshal.SizeOf of a long is 8 bytes. The block is freed by ConnectCallback,
                    // by EndConnect, or by the catch block below, whichever runs first.
                    this._connectAsyncResult._nativeAsyncRes.pUser = Marshal.AllocHGlobal(Marshal.SizeOf(requestId));
                    Marshal.WriteInt64(_connectAsyncResult._nativeAsyncRes.pUser, requestId);
                    _driver.BuildParamsList(DriverParams, ref parameters);
                    // The local service check runs before the native connect and inside the lock,
                    // so the call can block for several seconds when the service has to be
                    // started.
                    StartLocalGateway(_driver);

                    ERROR errorRes;
                    // The version-2 entry point is used only with library version 1.9 and an
                    // inactivity timeout above zero; otherwise the original call without an
                    // inactivity timeout is used.
                    if( (_client.CheckVersion(1, 9) && (uiInactivityTimeoutMs > 0)))
                    {
                        errorRes = (ERROR)GatewayClientDll.BeginConnectToGateway2(
                            _driver.Id,
                            parameters.nNumParams,
                            parameters.paramsList,
                            uiInactivityTimeoutMs,
                            ref hGateway,
                            ref _connectAsyncResult._nativeAsyncRes);
                    }
                    else
                    {
                        errorRes = (ERROR)GatewayClientDll.BeginConnectToGateway(
                            _driver.Id,
                            parameters.nNumParams,
                            parameters.paramsList,
                            out hGateway,
                            ref _connectAsyncResult._nativeAsyncRes);
                    }

                    // A synchronous success stores the handle on the result only; _hGateway is set
                    // later, when EndConnect runs.
                    if (errorRes == ERROR.ERR_OK)
                    {
                        _connectAsyncResult.GatewayHandle = hGateway;
                    }
                    _connectAsyncResult.Result = errorRes;
                    // Any code other than ERR_ASYNC counts as completed synchronously. Errors
                    // included: EndConnect later throws for them.
                    _connectAsyncResult.CompletedSynchronously = (errorRes != ERROR.ERR_ASYNC);
                    return _connectAsyncResult;
                }
                catch
                {
                    // On an exception the id block is freed, the slot is cleared so that a new
                    // connect can be started, and the original exception is rethrown.
                    if (this._connectAsyncResult._nativeAsyncRes.pUser != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(this._connectAsyncResult._nativeAsyncRes.pUser);
                    }
                    this._connectAsyncResult._nativeAsyncRes.pUser = IntPtr.Zero;
                    this._connectAsyncResult = null;
                    throw;
                }
                finally
                {
                    parameters.Dispose();
                }
            }
        }

        /// <include file="ElreViaComments.xml" path="ElreViaComments/Interface[@name='IGatewayConnection4']/Method[@name='SetCustomConnectionTimeout(System.Int32)']/*" />
        public void SetCustomConnectionTimeout(int nTimeoutSeconds)
        {
            // Stored without checks or locking. EndConnect reads it on its next wait and ignores
            // values below 40.
            _nCustomTimeoutSeconds = nTimeoutSeconds;
        }
    #endregion
    
    #region Internals IGatewayConnection4

        /// <summary>
        /// Per-device callback for every version 1.9 path. Basic fields come from the native node
        /// info structure. If the created description also implements ITargetDescription4, the
        /// serial number, versions, byte order, channel count, block driver types, encryption
        /// support and OEM data are added as well.
        /// </summary>
        internal void NodeInfoCallback3(UIntPtr dwUser,
                              NODEADDR addrDevice,
                              NODEADDR addrParent,
                              ref GWCLIENTNODEINFO gwClientNodeInfo,
                              String pstNodeName, 
                              String pstDeviceName,
                              String pstVendorName,
                              String pszSerialNumber,
							  IntPtr pOemData,
							  uint uiOemDataLength)
        {
            try
            {
                EnumDevicesAsyncResult enumDeviceStatus = null;
                lock (this)
                {
                    enumDeviceStatus = _enumDevicesAsyncResult;
                }
                if (enumDeviceStatus != null)
                {
                    IDeviceAddress address = new DeviceAddress(addrDevice.ToString());
                    if (!string.IsNullOrEmpty(pstNodeName))
                    {
                        ((IDeviceAddress2)address).VolatileNodeName = pstNodeName;
                    }
                    IDeviceAddress parent = new DeviceAddress(addrParent.ToString());

                    ITargetDescription2 targetInfo = APEnvironment.GatewayService.CreateTargetDescription(address, parent, gwClientNodeInfo.TargetType,
                        gwClientNodeInfo.TargetId, gwClientNodeInfo.TargetVersion, pstNodeName,
                        pstDeviceName, pstVendorName);

                    // Descriptions without ITargetDescription4 still reach the caller, but only
                    // with the basic fields.
                    if(targetInfo is ITargetDescription4)
                    {
                        ITargetDescription4 targetInfo4 = (ITargetDescription4)targetInfo;
                        targetInfo4.SerialNumber = pszSerialNumber;
                        // GWCLIENTNODEINFO Member:
                        targetInfo4.Flags = gwClientNodeInfo.Flags;
                        targetInfo4.GwClientGwVersion = gwClientNodeInfo.GwClientGwVersion;
                        targetInfo4.GwRtsNsVersion = gwClientNodeInfo.GwRtsNsVersion;
                        targetInfo4.ByteOrder = gwClientNodeInfo.IntelByteOrder;
                        targetInfo4.RtsMaxChannels = gwClientNodeInfo.RtsMaxChannels;
                        targetInfo4.GatewayBlockDriver = (BlockDriverType)gwClientNodeInfo.BlkDrvType;
                        targetInfo4.RuntimeBlockDriver = (BlockDriverType)gwClientNodeInfo.RtsBlkDrvType;

                        // NotSupported is the default. The "supported" bit is tested first, so
                        // flags of 3 (both bits set) give Supported, and only the "required" bit
                        // alone, a value of 2, gives MandatoryEncryption.
                        targetInfo4.Encryption = RuntimeEncryptionSupport.NotSupported;
                        if((gwClientNodeInfo.Flags & ENCRYPTED_COMM_SUPPORTED) == ENCRYPTED_COMM_SUPPORTED)
                        {
                            targetInfo4.Encryption = RuntimeEncryptionSupport.Supported;
                        }
                        else if((gwClientNodeInfo.Flags & ENCRYPTED_COMM_REQUIRED) == ENCRYPTED_COMM_REQUIRED)
                        {
                            targetInfo4.Encryption = RuntimeEncryptionSupport.MandatoryEncryption;
                        }

						// OEM data is copied only when the pointer is not zero and the length is
						// below 256. A length of 256 or more is dropped, and a length of 0 with a
						// valid pointer stores an empty array.
						if( (uiOemDataLength < MAX_OEM_DATA_SIZE) && 
						   (pOemData != IntPtr.Zero) )
						{
							Byte[] byOemData = new Byte[uiOemDataLength];
							Marshal.Copy(pOemData, byOemData, 0, (int)uiOemDataLength);
	                        targetInfo4.SetOemData(byOemData);
						}
                    }

                    enumDeviceStatus.DeviceCallback.Invoke(targetInfo, enumDeviceStatus);
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }
        /// <summary>
        /// Exclusive upper bound for the OEM data length; a length equal to this value is not
        /// copied.
        /// </summary>
        private const int MAX_OEM_DATA_SIZE = 256;
        /// <summary>
        /// Gateway protocol flags
        /// </summary>
        private const UInt32 ENCRYPTED_COMM_SUPPORTED = 1;
        /// <summary>
        /// Bit in the node info flags that NodeInfoCallback3 maps to mandatory encryption when the
        /// "supported" bit is not set.
        /// </summary>
        private const UInt32 ENCRYPTED_COMM_REQUIRED = 2;
        #endregion

    #region Fields

        /// <summary>
        /// Owning client; its CheckVersion decides which native entry points are used.
        /// </summary>
        private DefaultGatewayClient _client;
        /// <summary>
        /// Concrete driver, guaranteed non-null by the constructor.
        /// </summary>
        private GatewayDriver _driver;
        private IGatewayParams _params;

        /// <summary>
        /// Native gateway handle. INVALID_HANDLE means not connected.
        /// </summary>
        private ulong _hGateway = Utils.INVALID_HANDLE;
        /// <summary>
        /// Pending connect, set by BeginConnect and cleared by EndConnect or by a failed
        /// BeginConnect.
        /// </summary>
        private ConnectAsyncResult _connectAsyncResult;
        /// <summary>
        /// Pending scan or resolve, shared by all Begin scan and resolve methods. It is cleared by
        /// the End calls or, on a failed start, by CheckResult.
        /// </summary>
        private EnumDevicesAsyncResult _enumDevicesAsyncResult;
        /// <summary>
        /// Request id counter, advanced only through CreateRequestId.
        /// </summary>
        private uint _uiLastRequestId = 0;
    
    #endregion
    }
}
