/*
 * Collects implicit variables under names built from an action name, a major id and a minor id,
 * and stores each name at most once. Add, GetVar, GetName and Contains all derive the key through
 * GetImplicitVariableName, so the same three inputs always reach the same entry. The name's layout
 * depends on the active compiler version, so lookups only match entries added under the same
 * version checks. Lookups that find nothing return null or an empty string instead of throwing.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.NWLObject
{
    public class ImplicitVariablesList
	{
        /// <summary>
        /// Keyed by the generated name, which is also the name given to the stored variable, so
        /// there is one entry per distinct name.
        /// </summary>
        private LDictionary<string, ImplicitVariable> _implVariables = new LDictionary<string, ImplicitVariable>();
		
        public ImplicitVariablesList()
		{
		}

        /// <summary>
        /// Builds a new list on each read, so adding to or removing from the result leaves the
        /// stored variables unchanged.
        /// </summary>
        public LList<ImplicitVariable> List
		{
			get
			{
                LList<ImplicitVariable> list = new LList<ImplicitVariable>();
                list.AddRange(_implVariables.Values);
				return list;
			}
		}

        /// <summary>
        /// A second Add that produces the same generated name is ignored, and the first variable is
        /// kept.
        /// </summary>
        public void Add(string stActionName, long lIdMajor, int nIdMinor)
		{
            string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
            if (!_implVariables.ContainsKey(stImplVarName))
			{
                _implVariables.Add(stImplVarName, new ImplicitVariable(stImplVarName));
			}
        }

        public void RemoveAll()
        {
            _implVariables.Clear();
        }

        /// <summary>
        /// Returns null for an unknown name, so callers must check the result before using it.
        /// </summary>
        public ImplicitVariable GetVar(string stImplVarName)
        {
            ImplicitVariable implVar;
            if (! _implVariables.TryGetValue(stImplVarName, out implVar))
            {
                return null;
            }
            return implVar;
        }

        public ImplicitVariable GetVar(string stActionName, long lIdMajor, int nIdMinor)
        {
            ImplicitVariable implVar;
            string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
            if (! _implVariables.TryGetValue(stImplVarName, out implVar))
            {
                return null;
            }
            return implVar;
        }

        /// <summary>
        /// Returns an empty string when no variable has that name.
        /// </summary>
        public string GetName(string stImplVarName)
		{			
            ImplicitVariable implVar = GetVar(stImplVarName);
            if (implVar != null)
            {
                return implVar.Name;
            }
            return string.Empty;
        }

        public string GetName(string stActionName, long lIdMajor, int nIdMinor)
		{
            ImplicitVariable implVar = GetVar(stActionName, lIdMajor, nIdMinor);
            if (implVar != null)
            {
                return implVar.Name;
            }
            return string.Empty;
        }

        public bool Contains(string stImplVarName)
        {
            return _implVariables.ContainsKey(stImplVarName);
        }

        public bool Contains(string stActionName, long lIdMajor, int nIdMinor)
        {
            string stImplVarName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
            return _implVariables.ContainsKey(stImplVarName);
        }

        private string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
        {
            string stActionPrefix = stActionName;
            if (stActionName != null)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                {
                    stActionPrefix = "__" + stActionPrefix;
                }
                else
                {
                    stActionPrefix = stActionPrefix + "__";
                }
            }
            else
            {
                stActionPrefix = string.Empty;
            }

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
            {
                if (nIdMinor != 0)
                {
                    return String.Format("{0}__ImpVar{1}", stActionPrefix, lIdMajor) + "_" + nIdMinor.ToString();
                }
                return String.Format("{0}__ImpVar{1}", stActionPrefix, lIdMajor);
            }
            else
            {
                if (nIdMinor != 0)
                {
                    return String.Format("{0}ImpVar__{1}", stActionPrefix, lIdMajor) + "_" + nIdMinor.ToString();
                }
                return String.Format("{0}ImpVar__{1}", stActionPrefix, lIdMajor);
            }
        }
	}
}
