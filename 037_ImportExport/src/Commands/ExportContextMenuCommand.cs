/*
 * Exposes device export as a standard command. CreateBatchArguments asks the user for a target
 * file, and ExecuteBatch works out which device object to export, then writes it to that file.
 * ExecuteBatch takes the project handle and object GUID either from the single selected node or
 * from explicit arguments. It then registers every exportable binding type on a fresh adapter and
 * writes the text returned by CommonRoutines.Export. Menu visibility and enablement both follow
 * the primary project's export state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace ImportExport.Commands
{
    [TypeGuid("{444ee3df-e25a-487d-9052-c9a900399c1f}")]
    public class ExportContextMenuCommand : IStandardCommand
    {
        #region IStandardCommand メンバ
        public string[] BatchCommand
        {
            get
            {
                return null;
            }
        }

        public Guid Category
        {
            get
            {
                return CodeBase.Guids.CommandCategoryGuids.DeviceCommandCategoryGuid;
            }
        }

        public string Description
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

        public string Name
        {
            get
            {
                return Strings.ExportCommand_Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public string ToolTipText
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// StandardCommandインタフェースでの有効化の設定。
        /// </summary>
        public bool Enabled
        {
            get
            {
                // Evaluated on every access, so the command follows whichever project is currently
                // primary; what makes it true is decided by CommonRoutines.
                return CommonRoutines.IsExportMenuEnable(AP.Deps.Engine.Projects.PrimaryProject);
            }
        }

        #region IStandardCommand メンバー
        public string[] CreateBatchArguments()
        {
            // The only element of the result is the chosen path, which ExecuteBatch reads as
            // arguments[0]; cancelling the dialog yields null instead.
            using (SaveFileDialog dialog = new SaveFileDialog())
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

        public void ExecuteBatch(string[] arguments)
        {
            // Two argument shapes are accepted: {path}, which exports the currently selected node,
            // or {path, handle, guid}. Any other count, an empty element or a failed parse leaves
            // success false, and nothing is written.
            int handle = 0;
            Guid subObjectGuid = Guid.Empty;
            bool success = false;
            // exportする機器の情報が入っていたら
            if (arguments.Length == 1 && !string.IsNullOrEmpty(arguments[0]))
            {
                // プロジェクト切り替えはサポートしない。
                IProject project = AP.Deps.Engine.Projects.PrimaryProject;
                // Exactly one selected node is required; zero or several selected nodes means no
                // export.
                if (project != null && project.SelectedSVNodes.Length == 1)
                {
                    PELTELOR.ElreVia.Core.Objects.ISVNode node = project.SelectedSVNodes[0];
                    handle = node.ProjectHandle;
                    subObjectGuid = node.ObjectGuid;
                    success = true;
                }
            }
            else if (arguments.Length == 3 && !string.IsNullOrEmpty(arguments[0])
                  && !string.IsNullOrEmpty(arguments[1]) && !string.IsNullOrEmpty(arguments[2])
                  && int.TryParse(arguments[1], out handle) && Guid.TryParse(arguments[2], out subObjectGuid))
            {
                success = true;
            }

            // 成功なら出力
            if (success)
            {
                // Every type reported by the binding is registered on the adapter before Export
                // runs.
                IStoreExportableDeviceBinding binding = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreExportableDeviceBinding>();
                DeviceBinding.IDeviceAdapter adapter = AP.Deps.DeviceAdapterFactory.Create();
                foreach (Type type in binding.GetTypes())
                {
                    adapter.AddDeviceBindType(new Type[] { type });
                }

                CommonRoutines routine = new CommonRoutines();
                // The single requested GUID is expanded through CommonRoutines into the set of
                // sub-object GUIDs that gets exported.
                IEnumerable<Guid> guids = CommonRoutines.GetSubObjectGuids(handle, new Guid[] { subObjectGuid });
                string body = routine.Export(adapter, handle, guids);
                // The whole export is one string written as one line, so the file ends with a
                // newline; Encoding.UTF8 also writes a byte-order mark. Any existing file is
                // overwritten.
                File.WriteAllLines(arguments[0], new string[] { body }, Encoding.UTF8);
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The context-menu flag is ignored, so the command shows wherever it is enabled.
            return Enabled;
        }

        public void RemovedFromUI()
        {
        }
        #endregion
    }
}
