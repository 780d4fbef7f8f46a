using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// A helper class to manage lists of implicit variable within a pou or snippet (action).<br />
    /// Note that this class replaces the old SortedList with string keys and IImplicitVariable Values, because
    /// now there are different names for one Id - depending on the parallel branch names which are used in the name);
    /// so we have different keys to the same list index... Same problems with Remove and the Indexer. As long
    /// as we don't need this in the LMB, I implemented the functionality of ILanguageModelBuilder here.<br/>
    ///  When implementing a new ImplVar by hand, please do not forget to adapt ImplVarFix tool which is branched from 
    ///  PELCAP_RP accordingly.
    /// </summary>
    public class ImplVarList
    {
        /// <summary>
        /// The implicit variables for a pou of action (snippet).
        /// </summary>
        private LDictionary<string, ImplicitVariable> _implVariables =
            new LDictionary<string, ImplicitVariable>();

        /// <summary>
        /// The name of the POU (or action, in a snippet context to create unique variable names).
        /// </summary>
        private string _stPOUName = string.Empty;

        /// <summary>
        /// Constructor with pou name.
        /// </summary>
        /// <param name="stPouName">The name of the pou.</param>
        public ImplVarList(string stPouName)
        {
            // May be empty or null. GetPrefix then gives no prefix, so names stay unqualified.
            _stPOUName = stPouName;
        }

        /// <summary>
        /// Gets the list of implicit variables.
        /// </summary>
        public LList<ImplicitVariable> List
        {
            // Returns a new copy on each call, so changing the result leaves the stored set
            // unchanged. Order follows the dictionary's enumeration.
            get
            {
                LList<ImplicitVariable> IVList = new LList<ImplicitVariable>();
                IVList.AddRange(_implVariables.Values);
                return IVList;
            }
        }

        #region Add implicit variable.
        /// <summary>
        /// Adds a implicit variable to the list. Throws no exception if already present.
        /// </summary>
        /// <param name="lIdMajor">Major id.</param> 
        /// <param name="nIdMinor">Minor id.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable Add(long lIdMajor, int nIdMinor)
        {
            return AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor));
        }

        /// <summary>
        /// Adds a implicit variable to the list. Throws no exception if already present.
        /// </summary>
        /// <param name="lIdMajor">Major id.</param> 
        /// <param name="nIdMinor">Minor id.</param>
        /// <param name="stType">Type of the ImplVar.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable Add(long lIdMajor, int nIdMinor, string stType)
        {
            return AddVariable(GetImplicitVariableName(lIdMajor, nIdMinor), stType);
        }

        /// <summary>
        /// Adds an IVI for the EN at a network op (funcion, method) or an action call of an op with given unique NWS object ID.
        /// </summary>
        /// <param name="Id">unique NWL object id</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddEn(long Id)
        {
            // EN, EN/ENO and parallel-branch variables are always BOOL. Plain ImpVars use the lazy
            // type.
            return AddVariable(GetImpliciteEnVariableName(Id), "BOOL");
        }

        /// <summary>
        /// Adds an IVI for the EN/ENOs at a network op (funcion, method) or an action call of an op with given unique NWS object ID.
        /// </summary>
        /// <param name="Id">unique NWL object id</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddEnEno(long Id)
        {
            return AddVariable(GetImpliciteEnEnoVariableName(Id), "BOOL");
        }

        /// <summary>
        /// Adds a implicit variable to the list. Throws no exception if already present.
        /// </summary>
        /// <param name="Id">The Unique Id of the object.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddTrigger(long Id, bool bRTrig)
        {
            // The variable's type is the standard R_TRIG or F_TRIG block, so the rising or falling
            // choice sets both the name and the type.
            return AddVariable(GetImplicitTriggerVariableName(Id, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");
        }

        public ImplicitVariable AddTrigger(long IdMajor, int nIdMinor, bool bRTrig)
        {
            return AddVariable(GetImplicitTriggerVariableName(IdMajor, nIdMinor, bRTrig), bRTrig ? "R_TRIG" : "F_TRIG");
        }


        /// <summary>
        /// Adds an implicit variable for Demux-Branches.
        /// </summary>
        /// <param name="varId">Variable Id.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddBranch(int varId)
        {
            return AddVariable(GetImplicitBranchVariableName(varId));
        }

        /// <summary>
        /// Adds a legacy branch variable.
        /// </summary>
        /// <param name="stVariable">THe variable name that shall be connected to.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddLegacyBranch(string stVariable)
        {
            return AddVariable(GetImplicitLegacyBranchVariableName(stVariable));
        }

        /// <summary>
        /// Adds an implicit variable for parallel traces. (non-pure)
        /// </summary>
        /// <param name="Id">Id of the object.</param>
        /// <param name="bInput">Identifies the input (or output side) of the parallel structure.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddParallelBranch(long Id, bool bInput)
        {
            return AddVariable(GetImplicitParallelBranchVariableName(Id, bInput), "BOOL");
        }

        /// <summary>
        /// Adds an variable with no special name etc.
        /// </summary>
        /// <param name="stVariable">Variable name.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        public ImplicitVariable AddVerbatim(string stVariable)
        {
            return AddVariable(stVariable);
        }

        /// <summary>
        /// Adds an implicit variable.
        /// </summary>
        /// <param name="stVarName">The implicit variable name.</param>
        /// <param name="stType">Variable type.</param>
        /// <returns>The ImplicitVariable if the variable doesn't exist.</returns>
        private ImplicitVariable AddVariable(string stVarName, string stType = "__LAZY")
        {
            // The name is the only key. Two requests that build the same name keep the first
            // variable and its type, and return null for the second.
            if (!_implVariables.ContainsKey(stVarName))
            {
                ImplicitVariable var = new ImplicitVariable(stVarName, stType);
                // Every generated variable gets the "hide" attribute, so declared helpers stay
                // hidden.
                var.AddAttribute(new Attribute("hide"));
                _implVariables.Add(stVarName, var);
                return var;
            }
            // Null means "already present", not failure. Callers must check for null before adding
            // attributes.
            return null;
        }

        #endregion

        #region Access implicit variables.
        /// <summary>
        /// Removes all implicit variables.
        /// </summary>
        public void RemoveAll()
        {
            // Clears all entries, after which the same names can be added again as new variables.
            _implVariables.Clear();
        }

        /// <summary>
        /// Gets the specified implicit variable.
        /// </summary>
        /// <param name="stImplVarName">Name of the variable.</param>
        /// <returns>The implicit variable or null if non existent.</returns>
        public ImplicitVariable GetVar(string stImplVarName)
        {
            if (!_implVariables.TryGetValue(stImplVarName, out ImplicitVariable var))
            {
                return null;
            }
            return var;
        }

        /// <summary>
        /// Checks if an implicit variable is present.
        /// </summary>
        /// <param name="lIdMajor">The Major ID.</param>
        /// <param name="nIdMinor">The Minor ID.</param>
        /// <returns>The wrapped implvar or null if non existent.</returns>
        public ImplicitVariable GetVar(long lIdMajor, int nIdMinor)
        {
            ImplicitVariable var;
            string stName = GetImplicitVariableName(lIdMajor, nIdMinor);
            if (!_implVariables.TryGetValue(stName, out var))
            {
                return null;
            }
            return var;
        }

        /// <summary>
        /// Gets the name of the specified implicit variable.
        /// </summary>
        /// <param name="stImplVarName">The variable name.</param>
        /// <returns>The name or String.Empty if the variable is not present.</returns>
        public string GetName(string stImplVarName)
        {
            ImplicitVariable var = GetVar(stImplVarName);
            // Returns the name that was passed in if it exists, otherwise an empty string. Callers
            // can therefore use it as an existence test.
            return var != null ? var.Name : string.Empty;
        }

        /// <summary>
        /// Gets the name of the specified implicit variable.
        /// </summary>
        /// <param name="lIdMajor">The Major ID.</param>
        /// <param name="nIdMinor">The Minor ID.</param>
        /// <returns>The variable name or String.Empty if the variable is not present.</returns>
        public string GetName(long lIdMajor, int nIdMinor)
        {
            ImplicitVariable var = GetVar(lIdMajor, nIdMinor);
            return var != null ? var.Name : string.Empty;
        }

        /// <summary>
        /// Checks whether an implicit variable is present.
        /// </summary>
        /// <param name="stImplVarName">The variable name.</param>
        /// <returns>True if the variable is contained.</returns>
        public bool Contains(string stImplVarName)
        {
            return _implVariables.ContainsKey(stImplVarName);
        }

        /// <summary>
        /// Checks whether an implicit variable is present.
        /// </summary>
        /// <param name="lIdMajor">The Major ID.</param>
        /// <param name="nIdMinor">The Minor ID.</param>
        /// <returns>True if the variable is contained.</returns>
        public bool Contains(long lIdMajor, int nIdMinor)
        {
            return _implVariables.ContainsKey(GetImplicitVariableName(lIdMajor, nIdMinor));
        }
        #endregion

        #region Names of implicit variables.

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="lIdMajor">The Major ID.</param>
        /// <param name="nIdMinor">The Minor ID.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImplicitVariableName(long lIdMajor, int nIdMinor)
        {
            return GetImplicitVariableName(_stPOUName, lIdMajor, nIdMinor);
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="Id">The id.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImpliciteEnVariableName(long Id)
        {
            return GetImpliciteEnVariableName(_stPOUName, Id);
        }

         /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="Id">The id.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImpliciteEnEnoVariableName(long Id)
        {
            return GetImpliciteEnEnoVariableName(_stPOUName, Id);
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="Id">The id.</param>
        /// <param name="bRTrig">Identifier which kind of trigger is used.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImplicitTriggerVariableName(long Id, bool bRTrig)
        {
            return GetImplicitTriggerVariableName(_stPOUName, Id, bRTrig);
        }

        private string GetImplicitTriggerVariableName(long IdMajor, int nIdMinor, bool bRTrig)
        {
            return GetImplicitTriggerVariableName(_stPOUName, IdMajor, nIdMinor, bRTrig);
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="varId">The variable id.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImplicitBranchVariableName(int varId)
        {
            return GetImplicitBranchVariableName(_stPOUName, varId);
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stVariable">Variable.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImplicitLegacyBranchVariableName(string stVariable)
        {
            return GetImplicitLegacyBranchVariableName(_stPOUName, stVariable);
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="Id">The id.</param>
        /// <param name="bInput">Identifies the input (or output side) of the parallel structure.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        private string GetImplicitParallelBranchVariableName(long Id, bool bInput)
        {
            return GetImplicitParallelBranchVariableName(_stPOUName, Id, bInput);
        }

        /// <summary>
        /// Gets the prefix of variables and triggers in actions.
        /// </summary>
        /// <param name="stActionName">The action name if given.</param>
        /// <returns>The prefix. (String.Empty if the action name is empty).</returns>
        static public string GetPrefix(string stActionName)
        {
            // Null and empty action names both give no prefix. An action named "A" gives "__A".
            if (!string.IsNullOrEmpty(stActionName))
                return "__" + stActionName;
            return string.Empty;
        }

        #region Static members to create ImplicitVariable names for an action.
        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="lIdMajor">The Major Id.</param>
        /// <param name="nIdMinor">The Minor ID.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
        {
            string stPrefix = GetPrefix(stActionName);
            // Minor Id 0 drops the suffix. With no action, (5, 0) gives "__ImpVar5" and (5, 2)
            // gives "__ImpVar5_2". This is why pin 0 and the box share one name.
            if (nIdMinor != 0)
                return  string.Format("{0}__ImpVar{1}", stPrefix, lIdMajor) + "_" + nIdMinor.ToString();
            return string.Format("{0}__ImpVar{1}", stPrefix, lIdMajor);
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="Id">The id.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImpliciteEnEnoVariableName(string stActionName, long Id)
        {
            // "__ENENO" + Id. With no action, Id 7 gives "__ENENO7", which is distinct from
            // "__EN7".
            return GetPrefix(stActionName) + "__ENENO" + Id.ToString();
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="Id">The id.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImpliciteEnVariableName(string stActionName, long Id)
        {
            return GetPrefix(stActionName) + "__EN" + Id.ToString();
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="Id">The id.</param>
        /// <param name="bRTrig">Identifier which kind of trigger is used.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImplicitTriggerVariableName(string stActionName, long Id, bool bRTrig)
        {
            // With no action, Id 12 gives "__RT12" for a rising trigger and "__FT12" for a falling
            // one.
            return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + Id.ToString();
        }

        /// <param name="stActionName">The name of the action (may be empty).</param>
        static public string GetImplicitTriggerVariableName(string stActionName, long IdMajor, int nIdMinor, bool bRTrig)
        {
            // Pin triggers add "_" and the pin index, such as "__RT12_3", so they never collide
            // with the box-level "__RT12".
            return GetPrefix(stActionName) + (bRTrig ? "__RT" : "__FT") + IdMajor.ToString() + "_" + nIdMinor.ToString();
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="varId">The variable id.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImplicitBranchVariableName(string stActionName, int varId)
        {
            // Branch names use the demux's int VarId rather than its long object Id.
            return GetPrefix(stActionName) + "__B" + varId.ToString();
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="stVariable">Variable.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImplicitLegacyBranchVariableName(string stActionName, string stVariable)
        {
            // A single underscore plus the operand text. With no action, operand "x" gives "_x".
            // This differs from the other generated names, which begin with two underscores.
            return GetPrefix(stActionName) + "_" + stVariable;
        }

        /// <summary>
        /// Gets the name of a ImplicitVariable at a IBoxTree.
        /// </summary>
        /// <param name="stActionName">The name of the action (may be empty).</param>
        /// <param name="Id">The id.</param>
        /// <param name="bInput">Identifies the input (or output side) of the parallel structure.</param>
        /// <returns>The ImplicitVariable name of the expression.</returns>
        static public string GetImplicitParallelBranchVariableName(string stActionName, long Id, bool bInput)
        {
            // With no action, Id 4 gives "__P_IN4" for the input side and "__P_OUT4" for the
            // output side.
            return GetPrefix(stActionName) + (bInput ? "__P_IN" : "__P_OUT") + Id.ToString();
        }
        #endregion
        #endregion
    }
}
