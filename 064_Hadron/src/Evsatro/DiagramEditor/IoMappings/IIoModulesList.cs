namespace Evsatro.DiagramEditor.IoMappings
{
    /// <summary>
    /// The device ids of the I/O modules whose channels the diagram editor maps (a system
    /// instance the controller families add their modules to).
    /// </summary>
    public interface IIoModulesList
    {
        void AddIoModule(string deviceId);
    }
}
