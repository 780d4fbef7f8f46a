/*
 * Finds the device descriptions in a repository that fit the child slot of a parent device. A
 * description fits when any of its connectors offers an interface the parent accepts at insert
 * position 0. This can be its main interface or, for IConnector7 connectors, one of its additional
 * interfaces. If the parent is not an IDeviceObject4, or reports no interfaces, the result is
 * empty.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Extensions
{
    public static class DeviceCollectionExtension
    {
        /// <summary>
        /// gets a List of the device descriptions which are allowed to add to the nested spot of the device
        /// </summary>
        public static List<IDeviceDescription> GetMatchingChildDeviceDescriptions(
            this IDeviceCollection repo,
            IDeviceObject parentDevice)
        {
            List<IDeviceDescription> devdescs = new List<IDeviceDescription>();

            // Only position 0 is asked, so the match reflects the first insert position of the
            // parent.
            string[] stAllowedInterfaces = (parentDevice as IDeviceObject4)?.GetPossibleInterfacesForInsert(0);

            if (stAllowedInterfaces?.Any() ?? false)
            {
                devdescs.AddRange(
                    repo
                    .Cast<IDeviceDescription>()
                    .Where(devdesc =>
                        devdesc.Connectors
                        .Cast<IConnector>()
                        .Any(con =>
                        {
                            // When the main interface is not allowed, the additional interfaces
                            // are tried. Connectors without that extension cannot match this way.
                            if (!stAllowedInterfaces.Contains(con.Interface))
                            {
                                var conex = con as IConnector7;
                                if (conex is null)
                                    return false;
                                return conex
                                    .AdditionalInterfaces
                                    .Cast<string>()
                                    .Intersect(stAllowedInterfaces.ToList())
                                    .Any();
                            }
                            return true;
                        })));
            }
            return devdescs;
        }
    }
}
