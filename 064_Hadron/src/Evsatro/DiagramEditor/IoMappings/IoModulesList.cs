namespace Evsatro.DiagramEditor.IoMappings
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// The list of the I/O modules' device ids; an id added twice is kept once.
    /// </summary>
    [TypeGuid("{4E8B7F5C-2A61-4C1D-9B3E-7D0A6F2C8E15}")]
    [SystemInterface("Evsatro.DiagramEditor.IoMappings.IIoModulesList")]
    public class IoModulesList : IIoModulesList
    {
        private readonly List<string> ioModules = new List<string>();

        public void AddIoModule(string deviceId)
        {
            if (!this.ioModules.Contains(deviceId))
            {
                this.ioModules.Add(deviceId);
            }
        }
    }
}
