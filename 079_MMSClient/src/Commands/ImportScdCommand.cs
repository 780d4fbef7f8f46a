/*
 * Exposes SCD import as a device command for client devices. Enabled and IsVisible use the
 * helper's IsCommandEnable with the client device type. ExecuteBatch passes the import service's
 * Import method to the helper's ExecuteAction, which invokes it with the selected stub only when
 * that stub is a client device. Name, description and tooltip share one localized string, and no
 * icons or batch arguments are given.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Guids;
using System;
using System.Drawing;

namespace MMS.Client.Commands
{
    [TypeGuid("{9F0874F5-B6B0-4419-8709-EAD877CDDD0C}")]
    public class ImportScdCommand : IStandardCommand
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
                return Strings.ImportScdFileCommand;
            }
        }

        public string Description
        {
            get
            {
                return Strings.ImportScdFileCommand;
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

        public bool Enabled => AP.Deps.ImportCommandHelper.IsCommandEnable(MmsConstants.ClientDeviceType);

        public string[] BatchCommand => null;

        public string[] CreateBatchArguments()
        {
            return Array.Empty<string>();
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments array is ignored; the target always comes from the current selection.
            AP.Deps.ImportCommandHelper.ExecuteAction(MmsConstants.ClientDeviceType, AP.Deps.ImportSCDService.Import);
        }

        public bool IsVisible(bool bContextMenu)
        {
            // Only context menus show the command; elsewhere the helper is not asked.
            return bContextMenu && AP.Deps.ImportCommandHelper.IsCommandEnable(MmsConstants.ClientDeviceType);
        }

        public void RemovedFromUI()
        {
        }

        public void AddedToUI()
        {
        }
    }
}
