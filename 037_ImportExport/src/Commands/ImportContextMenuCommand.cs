using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using ImportExport.Guids;

namespace ImportExport.Commands
{
    /// <summary>
    /// Imports a file written by the export command into the selected device, the counterpart of
    /// <see cref="ExportContextMenuCommand"/>.
    /// </summary>
    [TypeGuid(CommandGuids.ImportContextMenuCommandGuidText)]
    public class ImportContextMenuCommand : IStandardCommand
    {
        #region IStandardCommand メンバ
        public string[] BatchCommand => null;

        public Guid Category => CodeBase.Guids.CommandCategoryGuids.DeviceCommandCategoryGuid;

        public string Description => null;

        public Icon LargeIcon => null;

        public string Name => Strings.ImportCommand_Name;

        public Icon SmallIcon => null;

        public string ToolTipText => null;
        #endregion

        public virtual bool Enabled => CommonRoutines.IsImportMenuEnable(AP.Deps.Engine.Projects.PrimaryProject);

        #region IStandardCommand メンバー
        /// <summary>
        /// Returns only the chosen file name, so ExecuteBatch then imports into the current
        /// selection. Returns null when the dialog is cancelled.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = Strings.SaveFileDialog_Filter;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return new string[] { dialog.FileName };
                }
            }
            return null;
        }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Accepts either one argument (the file) or three (the file, the project handle as an
        /// integer and the object id as a GUID), as the export command does. The import shows its
        /// own messages.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            int handle = 0;
            Guid objectGuid = Guid.Empty;
            bool success = false;
            if (arguments.Length == 1 && !string.IsNullOrEmpty(arguments[0]))
            {
                success = GetTarget(AP.Deps.Engine.Projects.PrimaryProject, out handle, out objectGuid);
            }
            else if (arguments.Length == 3 && !string.IsNullOrEmpty(arguments[0])
                  && int.TryParse(arguments[1], out handle) && Guid.TryParse(arguments[2], out objectGuid))
            {
                success = true;
            }

            if (success)
            {
                IStoreExportableDeviceBinding binding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
                string content = File.ReadAllText(arguments[0], Encoding.UTF8);
                new CommonRoutines().Import(Path.GetFileName(arguments[0]), content, handle, binding.GetTypes(), objectGuid);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return Enabled;
        }

        public void RemovedFromUI()
        {
        }
        #endregion

        /// <summary>
        /// The import goes into the one selected node; without exactly one, nothing is imported.
        /// </summary>
        protected virtual bool GetTarget(IProject project, out int handle, out Guid objectGuid)
        {
            handle = 0;
            objectGuid = Guid.Empty;
            if (project == null || project.SelectedSVNodes.Length != 1)
            {
                return false;
            }

            handle = project.SelectedSVNodes[0].ProjectHandle;
            objectGuid = project.SelectedSVNodes[0].ObjectGuid;
            return true;
        }
    }

    /// <summary>
    /// Imports a file into every device of the primary project that the file names.
    /// </summary>
    [TypeGuid(CommandGuids.ImportMainMenuCommandGuidText)]
    public class ImportMainMenuCommand : ImportContextMenuCommand
    {
        public override bool Enabled => AP.Deps.Engine.Projects.PrimaryProject != null;

        protected override bool GetTarget(IProject project, out int handle, out Guid objectGuid)
        {
            handle = project?.Handle ?? 0;
            objectGuid = Guid.Empty;
            return project != null;
        }
    }
}
