namespace PELTELOR.ElreVia.SFCObject
{
    #region using

    using System;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.Utilities;

    #endregion

    /// <summary>
    /// this class implements the input assistant category for sfc action qualifiers
    /// </summary>
    [TypeGuidAttribute("{34EC8F59-E7F5-49ca-9CB3-12A62137035F}")]
    public class QualifierInputAssistantCategory : IInputAssistantCategory2
    {        
        private string _stName;
        
        /// <summary>
        /// standard constructor. sets the name of this category to Strings.InputAssistantCategory_Qualifiers_Name
        /// </summary>
        public QualifierInputAssistantCategory()
        {
            _stName = Strings.InputAssistantCategory_Qualifiers_Name;
        }

        /// <summary>
        /// get the category name
        /// </summary>
        public string Name
        {
            get
            {
                return _stName;
            }
            set
            {
                _stName = value;
            }
        }

        /// <summary>
        /// We don't need any flags, so all flags are false.
        /// </summary>
        public bool GetFlag(CategoryFlags cfFlag)
        {
            return false;
        }

        /// <summary>
        /// no flags can be set here.
        /// </summary>
        public void SetFlag(CategoryFlags cfFlag, bool bSetTrue)
        {
            // do nothing
        }

        /// <summary>
        /// Check whether this category is empty
        /// </summary>
        /// <param name="nProjectHandle">handle of the current project</param>
        /// <param name="objectGuid">guid of the current object</param>
        /// <returns>true when the category is empty</returns>
        public bool IsEmpty(int nProjectHandle, Guid objectGuid)
        {
            // Builds the full item list only to test for emptiness. GetItems returns null when
            // there are no items, and that case counts as empty.
            IInputAssistantItem[] qualifiers = this.GetItems(false, nProjectHandle, objectGuid);
            if (qualifiers == null || qualifiers.Length == 0)
            {
                return true;                
            }

            return false;
        }

        /// <summary>
        /// supports no qualifiers with arguments
        /// </summary>
        public bool EnableWithArguments
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// if true, the qualifier items are sorted in this category
        /// </summary>
        public bool Sorted
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// supports no structured view
        /// </summary>
        public bool EnableStructuredView
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// returns the action qualifiers of the sfc library for this project
        /// </summary>
        /// <param name="bStructuredView">structured view flag (not supported here)</param>
        /// <param name="nProjectHandle">target project</param>
        /// <param name="objectGuid">object guid of the calling editor instance</param>
        /// <returns></returns>
        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
        {
            LList<IInputAssistantItem> itemsList = new LList<IInputAssistantItem>();

            //get internal sfc actioncontrol struct
            IPreCompileContext pcc = null;
            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).FindSignature(objectGuid, out pcc);
            IPrecompileScope2 scope = pcc.CreatePrecompileScope(objectGuid) as IPrecompileScope2;

            // The unqualified type name is the fallback when there is no scope, when simple
            // library handling is on, or when the property has no namespace.
            string stFullSfcActionControlTypeName = "SFCActionControl";
            if (null != scope && !Common.UseSimpleLibraryHandling)
            {
                SFCProperty sfcProperty = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).GetProperty(SFCProperty.Guid) as SFCProperty;
                if (null != sfcProperty && !string.IsNullOrEmpty(sfcProperty.LibNamespace))
                {
                    // For example, a LibNamespace of "X" gives "X.SFCActionControl".
                    stFullSfcActionControlTypeName = sfcProperty.LibNamespace + ".SFCActionControl";
                }
            }

            IExpression expression = null;
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(
                stFullSfcActionControlTypeName, false, false, false, false);
            IParser parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner);
            System.Diagnostics.Debug.Assert(parser != null);
            expression = (parser as IParser2).ParseExpression();
            if (expression != null && scope != null)
            {
                // scope is checked for null here, since the namespace step above
                // allows for a null scope.
                ISignature tagSignature = scope.FindSignatureGlobal(expression);
                if (null != tagSignature)
                {
                    foreach (IVariable variable in tagSignature.AllInputs)
                    {
                        // Only visible BOOL inputs of the control struct become qualifiers. The
                        // hiding check uses the MacroWizard flag.
                        if (variable.Type.Class == TypeClass.Bool && !VisibilityUtil.IsHiddenVariable(tagSignature, variable, GUIHidingFlags.MacroWizard))
                        {
                            string stName = variable.OrgName;
                            // The inputs S0 and R0 are shown as "S" and "R". Any letter case is
                            // matched.
                            if (stName.Equals("S0", StringComparison.CurrentCultureIgnoreCase))
                            {
                                stName = "S";
                            }
                            else if (stName.Equals("R0", StringComparison.CurrentCultureIgnoreCase))
                            {
                                stName = "R";
                            }
                            itemsList.Add(new SimpleInputAssistantItem(stName, null));
                        }
                    }
                }
            }
            // An empty list becomes null, in the same way as in the other GetItems methods.
            IInputAssistantItem[] items = null;
            if (itemsList.Count > 0)
            {
                items = itemsList.ToArray();
            }
            return items;
        }
    }
}
