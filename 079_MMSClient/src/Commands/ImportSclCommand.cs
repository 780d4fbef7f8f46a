/*
 * Exposes SCL file import as a device command for IED devices. Enabled and IsVisible ask the
 * shared helper's IsCommandEnable with the IED device type. ExecuteBatch passes the SCL import
 * service's Import method to ExecuteAction, which invokes it with the selected stub only when that
 * stub is an IED device. Name, description and tooltip share one localized string, and no icons or
 * batch arguments are provided.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Guids;
using System;
using System.Drawing;

namespace MMS.Client.Commands
{
    [TypeGuid("{CF951B04-C946-43FC-A48D-5C964BDB3CBC}")]
    public class ImportSclCommand : IStandardCommand
    {
        public Guid Category
        {
            get
            {
                return CommandCategoryGuids.DeviceCommandCategoryGuid;
            }
        }

        public string Name
        {
            get
            {
                return Strings.ImportSclFileCommand;
            }
        }

        public string Description
        {
            get
            {
                return Strings.ImportSclFileCommand;
            }
        }

        public string ToolTipText
        {
            get
            {
                return Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public bool Enabled => AP.Deps.ImportCommandHelper.IsCommandEnable(MmsConstants.IedDeviceType);

        public string[] BatchCommand => null;

        public string[] CreateBatchArguments()
        {
            return Array.Empty<string>();
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments array is ignored; the target is always the node selected at call time.
            AP.Deps.ImportCommandHelper.ExecuteAction(MmsConstants.IedDeviceType, AP.Deps.ImportSCLService.Import);
        }

        public bool IsVisible(bool bContextMenu)
        {
            // When bContextMenu is false this yields false without calling the helper.
            return bContextMenu && AP.Deps.ImportCommandHelper.IsCommandEnable(MmsConstants.IedDeviceType);
        }

        public void RemovedFromUI()
        {
        }

        public void AddedToUI()
        {
        }
    }
}
