/*
 * Swaps the device behind an existing project object for another identification. It runs the
 * replace-device command through the command manager with positional string arguments.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using System;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Guids;
    using CodeObject;
    using CommunityToolkit.Diagnostics;

    internal class ReplaceDevice 
        : IReplaceDevice
    {
        private readonly PELTELOR.ElreVia.Core.ICommandManager2 commandManager;

        /// <summary>
        /// Unlike most services in this folder, it has no parameterless constructor, so the command
        /// manager must always be supplied.
        /// </summary>
        public ReplaceDevice(PELTELOR.ElreVia.Core.ICommandManager2 commandManager)
        {
            Guard.IsNotNull(commandManager, nameof(commandManager));
            this.commandManager = commandManager;
        }

        public void Execute(ObjectRef deviceRef, IDeviceIdentification newIdentification)
        {
            Guard.IsNotNull(newIdentification, nameof(newIdentification));

            int newType = newIdentification.Type;
            string newId = newIdentification.Id;
            string newVersion = newIdentification.Version;

            // The order is positional: project handle, type, id, version, object guid. Example:
            // handle 3 and type 4096 give ["3", "4096", id, version, guid text].
            string[] args =
            {
                $"{deviceRef.ProjectHandle}",
                $"{newType}",
                newId,
                newVersion,
                $"{deviceRef.ObjectGuid}"
            };

            this.commandManager.ExecuteCommand(CommandGuids.ReplaceDeviceCommandGuid, args);
        }
    }
}
