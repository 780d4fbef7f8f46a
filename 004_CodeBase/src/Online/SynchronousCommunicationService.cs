/*
 * Runs one online service on a device inside a shared connection and returns its reader. It
 * returns null when the device is null, when the device is not connected after the shared connect,
 * or when execution throws DeviceNotConnectedException.
 */
namespace CodeBase.Online
{
    using PELTELOR.ElreVia.Core.Online;

    public static class SynchronousCommunicationService
    {
        public static IServiceReader ExecuteService(
            IOnlineDevice10 onlineDevice,
            long commandGroup,
            int commandNumber)
        {
            if (onlineDevice != null)
            {
                // A new key for each call; the same key is passed to SharedDisconnect in the
                // finally block.
                object connectionKey = new object();
                try
                {
                    onlineDevice.SharedConnect(connectionKey);
                    var service = onlineDevice.CreateService(commandGroup, commandNumber);
                    if (onlineDevice.IsConnected)
                    {
                        try
                        {
                            return onlineDevice.ExecuteService(service);
                        }
                        catch (DeviceNotConnectedException)
                        {
                            return null;
                        }
                    }
                }
                finally
                {
                    // Disconnect is attempted only while still connected; exceptions other than
                    // DeviceNotConnectedException propagate after this block runs.
                    if (onlineDevice.IsConnected)
                    {
                        onlineDevice.SharedDisconnect(connectionKey);
                    }
                }
            }

            return null;
        }
    }
}
