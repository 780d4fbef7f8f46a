namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Tells whether the PLC of the scope runs in simulation mode.
    /// </summary>
    public interface ISimulationMode
    {
        bool IsActivated();
    }
}
