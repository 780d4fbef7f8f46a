/*
 * A command that deletes the safety objects left by an import, also callable in batch form as
 * "project deleteimporteddevices". It is enabled only while ObjectsImportedManager.Instance
 * reports imported objects, shows only outside context menus and takes no batch arguments. Running
 * it hands the whole deletion to the manager reached through AP.Deps.
 */
namespace SafetySupport.Commands
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Implements <see cref="IStandardCommand"/>
    /// </summary>
    [TypeGuid("0cb0dda7-749a-4943-a451-be1e7bdfb4d3")]
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "TODO: Fix and remove this when possible.")]
    internal class DeleteSafetyObjectsImportedCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] BatchCommand
        {
            // The two words form the batch command path, and each read returns a new array, so a
            // caller that changes it affects no other caller.
            get { return new string[] { "project", "deleteimporteddevices" }; }
        }

        public Icon LargeIcon
        {
            // The large icon reuses the small one, so both are null.
            get { return this.SmallIcon; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public String Name
        {
            get { return Strings.DeleteSafetyObjectsImportedCommand_Name; }
        }

        public String Description
        {
            get { return Strings.DeleteSafetyObjectsImportedCommand_Description; }
        }

        public String ToolTipText
        {
            get { return this.Description; }
        }

        public Guid Category
        {
            get { return Constants.ObjectCommandCategoryGuid; }
        }

        public bool Enabled
        {
            // This is read again on every query, so it follows the manager's current state rather
            // than a cached value.
            get { return ObjectsImportedManager.Instance.AreObjectsImported; }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // True for menus and toolbars, false when asked for a context menu.
            return !bContextMenu;
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public String[] CreateBatchArguments()
        {
            // An empty array because the command needs no arguments; ExecuteBatch ignores whatever
            // it receives.
            return new String[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments are not read, and the deletion is done entirely by the manager.
            AP.Deps.ObjectsImportedManager.DeleteSafetyObjectsImported();
        }

        #endregion
    }
}
