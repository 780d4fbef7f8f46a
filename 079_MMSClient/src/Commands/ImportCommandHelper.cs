/*
 * Shares checks and actions around the first selected node of the primary project, read again on
 * every call. IsCommandEnable and ExecuteAction both resolve that node to a stub and test it
 * against a device type. ShouldImportNewConfiguration asks the user for a file.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;

namespace MMS.Client.Commands
{
    [TypeGuid("{E98359F6-7E09-4FAA-84FE-79EC2846367D}")]
    public class ImportCommandHelper : IImportCommandHelper
    {
        public bool IsCommandEnable(int deviceType)
        {
            var selectedStub = GetSelectedStub();

            // Returns false when there is no primary project or when CheckIfLoggedIn returns true
            // for the selected stub; the device type is checked only after both pass.
            if (AP.Deps.Engine.Projects.PrimaryProject == null || AP.Deps.CheckIfLoggedIn.Execute(selectedStub))
                return false;

            return Devicer.IsDevice(selectedStub, deviceType);
        }

        public void ExecuteAction(int deviceType, Action<IMetaObjectStub> importAction)
        {
            var selectedStub = GetSelectedStub();
            if (Devicer.IsDevice(selectedStub, deviceType))
            {
                importAction.Invoke(selectedStub);
            }
        }

        public (bool, string) ShouldImportNewConfiguration(string fileFilter, string windownTittle)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Filter = fileFilter;
                openFileDialog.Title = windownTittle;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    return (true, openFileDialog.FileName);
                }
            }

            return (false, string.Empty);
        }

        private IMetaObjectStub GetSelectedStub()
        {
            // Every step is null-conditional, so a missing engine, project or empty selection
            // yields a null stub rather than an exception.
            return AP.Deps.Engine?.Projects?.PrimaryProject?.SelectedSVNodes?.FirstOrDefault()?.ToStub();
        }
    }
}
