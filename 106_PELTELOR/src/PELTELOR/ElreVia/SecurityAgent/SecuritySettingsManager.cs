/*
 * Reads and writes the security settings of an online device found by object GUID. Each method
 * looks up the device, opens a shared connection keyed on this instance's _connection object,
 * calls the device's security interface, and then disconnects in a finally block with the same
 * key, ignoring any disconnect error. If no device is found or it lacks the security interface, no
 * connection is opened: reading returns an empty list and sending does nothing.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SecurityAgent
{
    class SecuritySettingsManager
    {
        /// <summary>
        /// lock object for synchronization
        /// </summary>
        private readonly object _connection = new object();
        #region internal methods

        /// <summary>
        /// Reads the security settings of the given online device
        /// </summary>
        internal System.Collections.Generic.IList<ISecuritySetting> ReadSecuritySettings(Guid objectGuid)
        {
            IOnlineDevice3 online = null;
            // Starts empty so the caller gets an empty list, not null, when the device is missing
            // or has no security interface.
            IList<ISecuritySetting> settings = new List<ISecuritySetting>();

            try
            {
                online = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid) as IOnlineDevice3;

                if (online != null && online is IOnlineDeviceSecurity)
                {
                    // -> connect
                    online.SharedConnect(_connection);

                    settings = ((IOnlineDeviceSecurity)online).ReadSecuritySettings();
                }
            }
            finally
            {
                // Runs even when the read throws, so the shared connection opened with _connection
                // is released before the exception propagates.
                if (online != null && online.IsConnected)
                {
                    // -> disconnect
                    try { online.SharedDisconnect(_connection); }
                    catch { 
                    }
                }
            }

            return settings;
        }

        internal void SendSecuritySettings(System.Collections.Generic.IList<ISecuritySetting> settings, Guid objectGuid)
        {
            IOnlineDevice3 online = null;

            try
            {
                online = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid) as IOnlineDevice3;

                if (online != null)
                {
                    IOnlineDeviceSecurity security = online as IOnlineDeviceSecurity;
                    if (security != null)
                    {
                        // -> connect
                        online.SharedConnect(_connection);

                        security.SendSecuritySettings(settings, true);
                    }
                }
            }
            finally
            {
                // Same key as the connect call, so this disconnect matches the connection this
                // method opened.
                if (online != null  && online.IsConnected )
                { 
                    // -> disconnect
                    try { online.SharedDisconnect(_connection); }
                    catch
                    {
                    }
                }
            }
        }

        #endregion
    }
}
