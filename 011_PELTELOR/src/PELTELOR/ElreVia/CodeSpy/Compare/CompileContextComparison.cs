/*
 * Compares two compiled application sets POU by POU and library by library, and feeds the results
 * into the table models. Compare must run first. It builds one dictionary per set, keyed by
 * CompilerObject (parent name, sub name, library path), and then the two lists of keys that have
 * no counterpart in the other set. The Dump methods read that state: DumpGlobalComparisons and
 * DumpNotFoundCompiledPous read it directly, and DumpAggregatedCodeSizeSums regroups the
 * dictionaries per library. Lookup tries an exact key first, then a match on POU name, sub name,
 * library name and namespace with the version ignored, so a POU from another version of the same
 * library counts as found.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	/// <summary>
	/// Nimmt den Vergleich zweier <c>CompileContext</c>-Instanzen vor.
    /// Die Ergebnisse des Vergleichs werden in Dictionaries abgelegt.
	/// </summary>
    internal class CompileContextComparison
	{
        ILMCompiledApplicationSet _cc1, _cc2;
		string _stNameHint1, _stNameHint2;

        /// <summary>
        /// Both sets must be non-null, or an ArgumentNullException is thrown. Null name hints
        /// become empty strings, so the filename summary row always has text.
        /// </summary>
        public CompileContextComparison(ILMCompiledApplicationSet comcon1, string stNameHint1, ILMCompiledApplicationSet comcon2, string stNameHint2) {
			if (null == comcon1)
                throw new ArgumentNullException(Strings.CCCcomcon1);
            if (null == comcon2)
                throw new ArgumentNullException(Strings.CCCcomcon2);

			_cc1 = comcon1;

		    _stNameHint1 = stNameHint1 == null ? String.Empty : stNameHint1;
            _stNameHint2 = stNameHint2 == null ? String.Empty : stNameHint2;

            _cc2 = comcon2;
		}

        /// <summary>
        /// The keys are the library comparison rows; the values are always null and only the key
        /// set is used. DumpAggregatedCodeSizeSums fills it, and nothing here clears it between
        /// calls.
        /// </summary>
        Dictionary<LibraryComparisonData, object> _htLibraryComparison = new Dictionary<LibraryComparisonData, object>();

        /// <summary>
        /// Upper bound for the id probe in FillCompiledPouDictionary. Ids 0 through 100000
        /// inclusive are tried, and POUs with higher ids are not collected.
        /// </summary>
        const int MAX_CPOU_COUNT = 100000;
        Dictionary<CompilerObject, ICompiledPOU> _dictCompiledPous_CC1;
        Dictionary<CompilerObject, ICompiledPOU> _dictCompiledPous_CC2;
        List<CompilerObject> _lstNotFoundInCC1, _lstNotFoundInCC2;

        /// <summary>
        /// Vergleicht die CompiledPous innerhalb der CompileContexts anhand ihrer Namen und
        /// Libraries. Die Ergebnisse der Suche stehen in den Dictionaries <see cref="FillCompiledPouDictionary"/>
        /// </summary>
        internal void Compare() {
            // Both dictionaries must be filled before FindNotFoundCpous, because it searches each
            // one against the other.
            FillCompiledPouDictionary(_cc1, out _dictCompiledPous_CC1);
            FillCompiledPouDictionary(_cc2, out _dictCompiledPous_CC2);

            FindNotFoundCpous(_dictCompiledPous_CC1, _dictCompiledPous_CC2, out _lstNotFoundInCC1, out _lstNotFoundInCC2);
        }

        internal void DumpGlobalComparisons(CompareCompileInfoModelSummary tableModel) {
            // Each AddNode call adds one summary row: a label, then the value for set 1, then the
            // value for set 2.
            tableModel.AddNode(Strings.CCCSummaryFilename, _stNameHint1, _stNameHint2, tableModel);
            tableModel.AddNode(Strings.CCCSummaryApplGuids, String.Format("{0}", _cc1.ApplicationGuid), String.Format("{0}", _cc2.ApplicationGuid), tableModel);
            // TimeStamp is passed to the DateTime constructor as ticks and formatted with the
            // current culture.
            tableModel.AddNode(Strings.CCCSummaryTS, String.Format("{0}", new DateTime(_cc1.TimeStamp)), String.Format("{0}", new DateTime(_cc2.TimeStamp)), tableModel);
            // The counts are of distinct keys, because FillCompiledPouDictionary keeps only the
            // first POU for each key.
            tableModel.AddNode(Strings.CCCSummaryCompPOUs, String.Format("{0}", _dictCompiledPous_CC1.Count), String.Format("{0}", _dictCompiledPous_CC2.Count), tableModel);

            // Sums the code size of all collected POUs and skips those without compiled code.
            int compCount1 = CalculateCodeSize(_dictCompiledPous_CC1.Values);
            int compCount2 = CalculateCodeSize(_dictCompiledPous_CC2.Values);

            tableModel.AddNode(Strings.CCCSummaryInspCS, String.Format("{0}", compCount1), String.Format("{0}", compCount2), tableModel);
        }

        private static ICompiledPOU FindCompiledPOU(Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous, CompilerObject toSearch) {
            // try exact match
            ICompiledPOU foundPou;
            // The exact match relies on CompilerObject's own equality and hashing.
            if (dictCompiledPous.TryGetValue(toSearch, out foundPou)) {
                return foundPou;
            }

            // try find in library
            if (string.IsNullOrEmpty(toSearch.Lib)) {
                // A key without a library path gets no fallback search, so application POUs must
                // match exactly.
                return null;
            }

            // Splits the library display name into name, version and namespace. The version is
            // parsed but not compared below.
            ILibraryLoader3 loader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILibraryLoader3>();
            string lib, ver, ns;
            loader.ParseDisplayName(toSearch.Lib, out lib, out ver, out ns);
                
            // search only in libraries of same namespace
            foreach (KeyValuePair<CompilerObject, ICompiledPOU> pair in dictCompiledPous) {
                // A candidate needs a library path and the same POU and sub-POU names, compared
                // ordinally and ignoring case.
                if (string.IsNullOrEmpty(pair.Key.Lib) ||
                    !pair.Key.Pou.Equals(toSearch.Pou, StringComparison.OrdinalIgnoreCase) ||
                    !pair.Key.SubPou.Equals(toSearch.SubPou, StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                
                string lib_key, ver_key, ns_key;
                loader.ParseDisplayName(pair.Key.Lib, out lib_key, out ver_key, out ns_key);
                // Library name and namespace must agree, ignoring case, while the version may
                // differ. The first such entry in dictionary enumeration order wins.
                if (lib_key.Equals(lib, StringComparison.OrdinalIgnoreCase) &&
                    ns_key.Equals(ns, StringComparison.OrdinalIgnoreCase)) {
                    return pair.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the search in both directions. Keys of set 1 absent from set 2 go to
        /// lstNotFoundInCC2, and keys of set 2 absent from set 1 go to lstNotFoundInCC1. Each
        /// unmatched key gets its CodeSize written onto it from its compiled code, or 0 if it has
        /// none, because the missing tables read the size from the key.
        /// </summary>
        private static void FindNotFoundCpous(Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC1, Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC2, out List<CompilerObject> lstNotFoundInCC1, out List<CompilerObject> lstNotFoundInCC2) {
            lstNotFoundInCC1 = new List<CompilerObject>();
            lstNotFoundInCC2 = new List<CompilerObject>();

            foreach (KeyValuePair<CompilerObject, ICompiledPOU> kvp in dictCompiledPous_CC1) {
                ICompiledPOU cpouCorresponding = FindCompiledPOU(dictCompiledPous_CC2, kvp.Key);

                if (cpouCorresponding == null) {
                    if (kvp.Value.CompiledCode == null)
                        kvp.Key.CodeSize = 0;
                    else
                        kvp.Key.CodeSize = kvp.Value.CompiledCode.CodeSize;
                    lstNotFoundInCC2.Add(kvp.Key);
                }
            }
            foreach (KeyValuePair<CompilerObject, ICompiledPOU> kvp in dictCompiledPous_CC2) {
                ICompiledPOU cpouCorresponding = FindCompiledPOU(dictCompiledPous_CC1, kvp.Key);

                if (cpouCorresponding == null) {
                    if (kvp.Value.CompiledCode == null)
                        kvp.Key.CodeSize = 0;
                    else
                        kvp.Key.CodeSize = kvp.Value.CompiledCode.CodeSize;
                    lstNotFoundInCC1.Add(kvp.Key);
                }
            }
        }

        /// <summary>
        /// A null sequence yields -1, and an empty one yields 0. POUs without compiled code add
        /// nothing.
        /// </summary>
        private static int CalculateCodeSize(IEnumerable<ICompiledPOU> lstPous) {
            if (null == lstPous) {
                return -1;
            }

            int iCodeSize = 0;
            foreach (ICompiledPOU pou in lstPous) {
                if (null != pou.CompiledCode) {
                    iCodeSize += pou.CompiledCode.CodeSize;
                }
                
            }
            return iCodeSize;
        }

        /// <summary>
        /// Identifier 1 lists the POUs of set 2 that were not found in set 1, and identifier 2
        /// lists the POUs of set 1 that were not found in set 2; any other value adds nothing.
        /// Compare must have run, because the lists are created there.
        /// </summary>
        internal void DumpNotFoundCompiledPous(int iTableIdentifier, CompareCompileInfoModelMissing tableModel) {
            // When both lists are empty, nothing is added to either table.
            if (_lstNotFoundInCC1.Count > 0 || _lstNotFoundInCC2.Count > 0) {
				switch (iTableIdentifier){
                    //missing in first compile context
                    case 1:
                        foreach (CompilerObject kvp in _lstNotFoundInCC1) {
                            tableModel.AddNode(String.Format("{0}", kvp.GetPou()), kvp.Lib, kvp.CodeSize, tableModel);
                        }
                        break;
                    //Missing in second compile context
                    case 2:
                        foreach (CompilerObject kvp in _lstNotFoundInCC2) {
                            tableModel.AddNode(String.Format("{0}", kvp.GetPou()), kvp.Lib, kvp.CodeSize, tableModel);
                        }
                        break;
				}
			}
        }

        /// <summary>
        /// Groups a set's code sizes by the raw library path string, sums each group, and re-keys
        /// the sums by LibraryIdentification. POUs without compiled code are skipped. For example,
        /// sizes 10 and 30 under one path give a single entry of 40.
        /// </summary>
        private Dictionary<LibraryIdentification, int> DetermineAggregatedCodeSizeSums(Dictionary<CompilerObject, ICompiledPOU> htCompiledPous) {
            Dictionary<string, List<int>> htKeyLibraryValueCodeSize = new Dictionary<string, List<int>>();
            foreach (KeyValuePair<CompilerObject, ICompiledPOU> curKVP in htCompiledPous) {
                if (curKVP.Value.CompiledCode == null)
                    continue;
                string stCurLibrary = curKVP.Key.Lib;
                List<int> listDuplikate = null;
                // The first POU of a library path creates its list, and later ones append to it.
                if (!htKeyLibraryValueCodeSize.TryGetValue(stCurLibrary, out listDuplikate)) {
                    listDuplikate = new List<int>();
                    htKeyLibraryValueCodeSize.Add(stCurLibrary, listDuplikate);
                }
                listDuplikate.Add((int)curKVP.Value.CompiledCode.CodeSize);
            }
            int iUniqueDummy = 0;
            Dictionary<LibraryIdentification, int> htLibraryCodeSize = new Dictionary<LibraryIdentification, int>();
            foreach (KeyValuePair<string, List<int>> curKVP in htKeyLibraryValueCodeSize) {
                int iSumCodeSize = 0;
                foreach (int iCurCodeSize in curKVP.Value) {
                    iSumCodeSize += iCurCodeSize;
                }
                // determine LibraryIdentification
                string lib;
                string ver;
                string ns;
                // A path that does not parse is named Application, with a running counter as its
                // version. Each such path therefore stays a separate entry instead of merging with
                // the others.
                if (!((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(curKVP.Key, out lib, out ver, out ns))
                {
                    lib = "Application";
                    ver = iUniqueDummy.ToString();
                    ns = "not a library";
                    ++iUniqueDummy;
                }
                
                // If two path strings yield equal identifications, the second sum is added to the
                // entry of the first.
                LibraryIdentification libId = new LibraryIdentification(lib, ver, ns);
                // add size
                if (htLibraryCodeSize.ContainsKey(libId)) {
                    htLibraryCodeSize[libId] += iSumCodeSize;
                } else {
                    htLibraryCodeSize.Add(libId, iSumCodeSize);
                }
            }
            return htLibraryCodeSize;
        }

        /// <summary>
        /// Builds comparison rows in three passes: libraries present in both sets, then those only
        /// in set 1, then those only in set 2. The missing side of a row gets an identification of
        /// three nulls and size 0. Each row then goes to the table with delta equal to size2 minus
        /// size1 and percent equal to delta times 100 divided by size1.
        /// </summary>
        internal void DumpAggregatedCodeSizeSums(CompareCompileInfoModelAggregated tableModel) {
            Dictionary<LibraryIdentification, int> htLibraryCodeSize1 = DetermineAggregatedCodeSizeSums(_dictCompiledPous_CC1);
            Dictionary<LibraryIdentification, int> htLibraryCodeSize2 = DetermineAggregatedCodeSizeSums(_dictCompiledPous_CC2);
            


            // Libraries in both compilecontexts
            foreach (KeyValuePair<LibraryIdentification, int> kvp1 in htLibraryCodeSize1) {
                foreach (KeyValuePair<LibraryIdentification, int> kvp2 in htLibraryCodeSize2) {
                    // Pairs are found by a nested scan, so the work grows with the product of the
                    // two library counts.
                    if (kvp1.Key.Equals(kvp2.Key)) {
                        LibraryCodeSize szCodeStanding = new LibraryCodeSize(kvp1.Key, kvp1.Value);
                        LibraryCodeSize szCodeCoexisting = new LibraryCodeSize(kvp2.Key, kvp2.Value);
                        LibraryComparisonData cd = new LibraryComparisonData(szCodeStanding, szCodeCoexisting);
                        _htLibraryComparison.Add(cd, null);
                    }
                }
            }
            Dictionary<LibraryIdentification, object> htLibrariesInBoth = new Dictionary<LibraryIdentification, object>();

            // Collect Library idents in both compilecontexts
            foreach (LibraryComparisonData lcd in _htLibraryComparison.Keys) {
                // Only set 1's identification of each pair is recorded. Because the paired
                // identifications are equal, this one set decides which libraries on either side
                // were already paired.
                htLibrariesInBoth.Add(lcd.CodeSize1.Library, null);
            }
            // Libraries only in compilecontext 1 (not in 2)
            foreach (KeyValuePair<LibraryIdentification, int> kvp2 in htLibraryCodeSize1) {
                if (!htLibrariesInBoth.ContainsKey(kvp2.Key)) {
                    LibraryCodeSize szCodeStanding = new LibraryCodeSize(kvp2.Key, kvp2.Value);
                    LibraryCodeSize szCodeCoexisting = new LibraryCodeSize(new LibraryIdentification(null, null, null), 0);
                    LibraryComparisonData cd = new LibraryComparisonData(szCodeStanding, szCodeCoexisting);
                    _htLibraryComparison.Add(cd, null);
                }
            }
            // Libraries only in compilecontext 2 (not in 1)
            foreach (KeyValuePair<LibraryIdentification, int> kvp2 in htLibraryCodeSize2) {
                if (!htLibrariesInBoth.ContainsKey(kvp2.Key)) {
                    LibraryCodeSize szCodeStanding = new LibraryCodeSize(new LibraryIdentification(null, null, null), 0);
                    LibraryCodeSize szCodeCoexisting = new LibraryCodeSize(kvp2.Key, kvp2.Value);
                    LibraryComparisonData cd = new LibraryComparisonData(szCodeStanding, szCodeCoexisting);
                    _htLibraryComparison.Add(cd, null);
                }
            }
            foreach (LibraryComparisonData kvp in _htLibraryComparison.Keys) {
                double percent = 0.0;
                // LibraryIdentification decides version equality, also for rows whose other side
                // is the null placeholder.
                bool bLibversionEqual = kvp.CodeSize1.Library.HaveSameVersions(kvp.CodeSize2.Library);
                int iDelta = kvp.CodeSize2.CodeSize - kvp.CodeSize1.CodeSize;
                // Rows with size 0 in set 1, including libraries only in set 2, keep percent 0.
                // For example, 200 to 250 gives delta 50 and 25.0 percent, while 0 to 80 gives
                // delta 80 and 0 percent.
                if (kvp.CodeSize1.CodeSize != 0) {
                    percent = ((double)iDelta * 100.0) / (double)kvp.CodeSize1.CodeSize;
                }
                tableModel.AddNode(String.Format("{0}",kvp.CodeSize1.Library), String.Format("{0}",kvp.CodeSize2.Library), bLibversionEqual, kvp.CodeSize1.CodeSize, kvp.CodeSize2.CodeSize, iDelta, percent, tableModel);
            }
        }

        /// <summary>
        /// Probes every id from 0 to MAX_CPOU_COUNT and keeps the ids that have both a compiled POU
        /// and a signature. A null set gives an empty dictionary.
        /// </summary>
        private static void FillCompiledPouDictionary(ILMCompiledApplicationSet cc, out Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous) {
            dictCompiledPous = new Dictionary<CompilerObject, ICompiledPOU>();

            if (null == cc)
                return;

            for (int i = 0; i <= MAX_CPOU_COUNT; i++) {
                ICompiledPOU cpou = cc.GetCompiledPOUById(i);
                ISignature signOfCpou = cc.GetSignatureById(i);
                if (null != cpou && signOfCpou != null) {
                    string strLibPath = signOfCpou.LibraryPath;
                    ISignature sParentSignature = cc.GetSignatureById(signOfCpou.ParentSignatureId);
                    // A nested signature without a library path of its own inherits its parent's
                    // library path.
                    if (sParentSignature != null && !string.IsNullOrEmpty(sParentSignature.LibraryPath) && string.IsNullOrEmpty(strLibPath)){
                        strLibPath = sParentSignature.LibraryPath;    
                    }
                    
                    // With a parent signature the key is (parent name, own name); without one it
                    // is (own name, empty string).
                    CompilerObject cobj = new CompilerObject((sParentSignature != null) ? sParentSignature.Name : signOfCpou.Name, (sParentSignature != null) ? signOfCpou.Name : "", strLibPath);
                    ICompiledPOU dummy;
                    // On a duplicate key the POU with the lowest id is kept, and later ones are
                    // dropped.
                    if (!dictCompiledPous.TryGetValue(cobj, out dummy)) {
                        dictCompiledPous.Add(cobj, cpou);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a display name of the form Parent.Child (library path). The parent's OrgName is
        /// prefixed when ParentSignatureId is not -1, and the library path is appended in
        /// parentheses when it is non-empty.
        /// </summary>
        internal static string FormatSignatureName(ILMCompiledApplicationSet comcon, ISignature sign) {
            string stName = sign.OrgName;
            if (sign.ParentSignatureId != -1){
                stName = comcon.GetSignatureById(sign.ParentSignatureId).OrgName + "." + stName;
            }
            if (!string.IsNullOrEmpty(sign.LibraryPath)) {
                stName += String.Format(" ({0})", sign.LibraryPath);
            }
            return stName;
        }
	}

    /// <summary>
    /// Pairs a compiled POU with its key. The constructor checks that both are non-null through
    /// Debug.Assert, which runs only in debug builds.
    /// </summary>
    internal class CompiledPouObject{
        public CompiledPouObject(ICompiledPOU cpou, CompilerObject co) {
            Debug.Assert(null != cpou && null != co);
            _cpou = cpou;
            _co = co;
        }
        ICompiledPOU _cpou;
        public ICompiledPOU CompiledPOU{
            get{ return _cpou;}
        }
        CompilerObject _co;
        public CompilerObject CompilerObject{
            get{return _co;}
        }
    }
}
