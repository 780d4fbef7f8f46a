// Disable style cop warnings because we will do this: tab positions for description texts
// SA1027: TabsMustNotBeUsed
#pragma warning disable SA1027
namespace CodeBase.Mappings
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.IECTextEditor;

    /// <summary>
    /// Provides shared functionality for the <see cref="MappingVariableEditingControl"/>.
    /// </summary>
    public static class MappingVariableControlCommon
    {
        /// <summary>
        /// A function that delivers all possible entries for an access path.
        /// </summary>
        /// <param name="accessPath">Path to a dependent element that is to be selected by the user.
        /// </param>
        /// <param name="icons">Symbol representing an element of the items collection.</param>
        /// <param name="texts">Elements of the items collection.</param>
        /// <param name="descriptions">Comments on the elements of the items collection.</param>
        /// <param name="includeKeywordsIfAppropriate">True if keywords shall be included.</param>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameters are defined by ElreVia interfaces.")]
        [SuppressMessage("Microsoft.Performance", "CA1825:AvoidZeroLengthArrayAllocations", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        public static void EditorIntellisenseItemsCallback(string accessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool includeKeywordsIfAppropriate)
        {
            // A null or empty path gives zero parts, and the root query "." is used below.
            string[] arrAccessPathParts = accessPath != null && accessPath.Length > 0
                ? accessPath.Split('.') : new string[0];

            // get empty icon
            Icon icon = AP.Deps.Engine.Frame.GetCommonIcon("Empty.ico");

            // No items in Intellisense
            icons = new Icon[0];
            // The outputs are set to empty arrays before any early return, so callers always
            // receive non-null arrays.
            texts = new string[0];
            descriptions = new string[0];
            includeKeywordsIfAppropriate = false;

            // build path for IDependenceProvider.DependentElements from the array arrAccessPathParts
            // note that arrAccessPathParts can just contain a "leading fragment" of a C-style path
            string dependenceProviderPath = string.Empty;

            if (arrAccessPathParts.Length != 0)
            {
                for (int nPathFragmentNo = 0; nPathFragmentNo < arrAccessPathParts.Length; nPathFragmentNo++)
                {
                    if (nPathFragmentNo > 0)
                    {
                        dependenceProviderPath += ".";
                    }

                    // The parts are joined again with ".", so the result equals accessPath, empty
                    // segments included. For example, "a..b" splits into "a", "", "b" and comes
                    // back as "a..b".
                    dependenceProviderPath += arrAccessPathParts[nPathFragmentNo];
                }
            }
            else
            {
                dependenceProviderPath = ".";
            }

            // A primary project must be open here, because ActiveApplication is read from it
            // without a check.
            IProject project = AP.Deps.Engine.Projects.PrimaryProject;
            Guid activeAppGuid = project.ActiveApplication;
            // With no active application there is no precompile context, and the lists stay empty.
            IPreCompileContext ctxPreCompile = activeAppGuid != Guid.Empty ? AP.Deps.LanguageModelMgr.GetPrecompileContext(activeAppGuid) : null;
            if (ctxPreCompile == null)
            {
                return;
            }

            bool hasIncompleteResults = true;
            // Lookups start from Guid.Empty with qualified names, so the path is resolved from the
            // top level.
            var subelements = ctxPreCompile.FindSubelements(Guid.Empty, dependenceProviderPath, FindSubelementsFlags.FindQualified, out hasIncompleteResults);
            if (subelements == null || subelements.Length == 0)
            {
                return;
            }

            icons = new Icon[subelements.Length];
            texts = new string[subelements.Length];
            descriptions = new string[subelements.Length];

            for (int i = 0; i < subelements.Length; i++)
            {
                // Every entry gets the same icon. Only name and comment differ.
                icons[i] = icon;
                texts[i] = subelements[i].Name;
                descriptions[i] = subelements[i].Comment;
            }
        }

        /// <summary>
        /// Opens the not-modal input assistant.
        /// </summary>
        /// <param name="handle">Parent window handle for the input assistant.</param>
        /// <returns>Contains the selected variable name done by the programmer.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The ElreVia documentation does not describe the exceptions that can be thrown by Invoke method. In this sense, we are capturing all exceptions.")]
        public static string TriggerInputAssistant(IWin32Window handle)
        {
            try
            {
                IVariablesInputAssistantCategory category = ComponentManager.Singleton.CreateInstance<IVariablesInputAssistantCategory>(CodeBase.Guids.ObjectGuids.WatchVariablesInputAssistantCategoryGuid);
                // Constants are left out of the picker, so only variables can be chosen.
                category.SetFlag(CategoryFlags.IncludeConstantVariables, false);
                IInputAssistantCategory[] inputAssistantCategories = new IInputAssistantCategory[] { category };
                int handleProject = AP.Deps.Engine.Projects.PrimaryProject.Handle;
                return ComponentManager.Singleton.CreateInstance<IInputAssistantService>(CodeBase.Guids.ObjectGuids.InputAssistantServiceGuid).Invoke(inputAssistantCategories, null, null, null, null, null, handleProject, Guid.Empty, handle);
            }
            catch (Exception)
            {
                // Any failure while creating or showing the assistant gives null. Callers read
                // null as "nothing selected" and keep the cell unchanged.
                return null;
            }
        }
    }

    /// <summary>
    /// The editing control for variable inputs.
    /// </summary>
    public class MappingVariableEditingControl : GenericVariableEditingControl
    {
        /// <inheritdoc />
        public override void OnButtonClick(object sender, EventArgs e)
        {
            if (this.SingleLineIECTextEditor3 != null)
            {
                string variable = MappingVariableControlCommon.TriggerInputAssistant(this);
                if (variable != null)
                {
                    this.SingleLineIECTextEditor3.Text = variable;
                    // Value is read back from the editor rather than copied from variable, so it
                    // holds whatever text the editor keeps.
                    this.Value = this.SingleLineIECTextEditor3.Text;
                }
            }
        }

        /// <inheritdoc />
        public override void SetIntelliSenseItemsCallback()
        {
            // This relies on SingleLineIECTextEditor3 being set. The base class calls it only
            // after it has created the editor in PrepareEditingControlForEdit.
            this.SingleLineIECTextEditor3.SetIntelliSenseItemsCallback(MappingVariableControlCommon.EditorIntellisenseItemsCallback);
        }
    }
}
#pragma warning restore SA1027
