/*
 * Exposes SCD export as a device command for client devices. Enabled and IsVisible ask the shared
 * helper's IsCommandEnable with the client device type. ExecuteBatch hands the export service's
 * Export method to the helper's ExecuteAction, which invokes it with the selected stub only when
 * that stub is a client device. Name, description and tooltip all use one localized string, and no
 * icons or batch arguments are supplied.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Guids;
using System;
using System.Drawing;

namespace MMS.Client.Commands
{
    [TypeGuid("{12C557F1-D1C7-4DF9-BAE2-BCC63DA9D4F6}")]
    public class ExportScdCommand : IStandardCommand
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
                return Strings.ExportScdFileCommand;
            }
        }

        public string Description
        {
            get
            {
                return Strings.ExportScdFileCommand;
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
            AP.Deps.ImportCommandHelper.ExecuteAction(MmsConstants.ClientDeviceType, AP.Deps.ExportSCDService.Export);
        }

        /// <summary>
        /// The command appears only in context menus: with bContextMenu false the result is false
        /// and the helper is never consulted.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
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
