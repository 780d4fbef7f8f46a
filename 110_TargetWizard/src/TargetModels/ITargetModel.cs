/*
 * Describes one selectable target: several names, a device identification, grouping by category
 * and series, a description, an unavailability reason and untyped options.
 */
using PELTELOR.ElreVia.Core.Device;
using System.Collections.Generic;

namespace TargetWizard.TargetModels
{
    public interface ITargetModel
    {
        string Name { get; }

        string ShortName { get; }

        string DetailedName { get; }


		IDeviceIdentification DeviceIdentification { get; }

        string Category { get; }

		string Series { get; }

		string UnavailableReason { get; }

        string Description { get; }

        IList<object> Options { get; }
    }
}
