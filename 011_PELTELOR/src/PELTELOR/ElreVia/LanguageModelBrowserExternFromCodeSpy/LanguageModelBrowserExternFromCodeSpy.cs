/*
 * Compares two sets of compiled applications and returns a plain-text report of where their
 * compiled pous differ; it also holds a view factory for a language model browser. Compare walks
 * each set by id into a dictionary keyed by pou name, sub-pou name and library path. Compiled pous
 * without a signature are set aside as ignored, and only the first pou per key is kept.
 * CompareByCompiledPous then pairs entries across the two dictionaries, by exact key or else by
 * pou, sub-pou, library title and company with the library version ignored. It collects unmatched
 * keys, size mismatches and a count of equal-size pous whose bytes differ. CompileInfoDiffOptions
 * switches extra report sections on, and any exception during the run becomes the returned text
 * instead of escaping.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelBrowserFromCodeSpy;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.OptionStorage;
using System.Collections.Concurrent;
using APEnvironment = PELTELOR.ElreVia.CodeSpy.APEnvironment;


namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    /// <summary>
    /// Each call to Compare rebuilds both dictionaries from the two sets, so the same instance can
    /// be compared again; the only writes beyond local data are the CodeSize values set on freshly
    /// created keys.
    /// </summary>
    class CompileContextComparison
    {
        /// <summary>
        /// Side 1 of every '&lt;-&gt;' line in the report; differences such as the total code size
        /// are computed as side 1 minus side 2.
        /// </summary>
        private ILMCompiledApplicationSet _cc1;
        private ILMCompiledApplicationSet _cc2;
        //Name der Contexte/OPCs/Apps/... aus denen diese CompilecCnotext stammen koennen
        private string _stNameHint1;
        private string _stNameHint2;

        //Willkuerlicher Wert, sollte oberhalb der hoechsten ID liegen die in einem CompileContext vorkommen koennen
        private const int MaxId = 100000;

        private CompileInfoDiffOptions _diffOptions;

        /// <summary>
        /// Both sets must be non-null or ArgumentNullException is thrown; diffOptions is not
        /// checked here, so a null one only shows up when Compare reads it, as the 'Exception:'
        /// text it returns.
        /// </summary>
        public CompileContextComparison(ILMCompiledApplicationSet comcon1, string stNameHint1, ILMCompiledApplicationSet comcon2, string stNameHint2, CompileInfoDiffOptions diffOptions)
        {
            if (comcon1 == null)
                throw new ArgumentNullException("comcon1");
            if (comcon2 == null)
                throw new ArgumentNullException("comcon2");

            _cc1         = comcon1;
            // Null hints become empty strings so Compare and the report lines can use them without
            // null checks; an empty hint then shows as a blank in 'Not found in' lines.
            _stNameHint1 = stNameHint1 == null ? string.Empty : stNameHint1;
            _stNameHint2 = stNameHint2 == null ? string.Empty : stNameHint2;
            _cc2 = comcon2;
            _diffOptions = diffOptions;
        }

        public string Compare()
        {
            // Reference equality short-circuits before any scanning; two distinct objects holding
            // identical data still go through the full comparison.
            if (_cc1 == _cc2)
                return "Equal by reference";

            try
            {
                StringBuilder sbCompare = new StringBuilder();

                sbCompare.AppendLine("Comparison result");
                // The header naming both sides is written only when both hints are non-empty.
                if (_stNameHint1.Length > 0 && _stNameHint2.Length > 0)
                {
                    sbCompare.AppendLine(string.Format("Comparing '{0}' <-> '{1}'", _stNameHint1, _stNameHint2));
                }

                Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC1;
                List<ICompiledPOU> lstIgnored_CC1;
                List<CompiledPouObject> lstDuplicate_CC1;
                FillCompiledPouDictionary(_cc1, out dictCompiledPous_CC1, out lstIgnored_CC1, out lstDuplicate_CC1);
                Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC2;
                List<ICompiledPOU> lstIgnored_CC2;
                List<CompiledPouObject> lstDuplicate_CC2;
                FillCompiledPouDictionary(_cc2, out dictCompiledPous_CC2, out lstIgnored_CC2, out lstDuplicate_CC2);
                
                // An empty dictionary only adds a warning; the comparison continues, so every pou
                // of the other side will then be listed as not found.
                if (dictCompiledPous_CC1.Count == 0 || dictCompiledPous_CC2.Count == 0)
                {
                    if (dictCompiledPous_CC1.Count == 0)
                    {
                        sbCompare.AppendLine(string.Format("No compiled pous found in {0}! Was there a problem loading the compileinfo?", _stNameHint1));
                    }
                    if (dictCompiledPous_CC2.Count == 0)
                    {
                        sbCompare.AppendLine(string.Format("No compiled pous found in {0}! Was there a problem loading the compileinfo?", _stNameHint2));
                    }
                    sbCompare.AppendLine();
                }

                // Counts are of distinct keys after duplicates and ignored pous are removed, e.g.
                // '120 <-> 118'.
                if (dictCompiledPous_CC1.Count != dictCompiledPous_CC2.Count)
                {
                    sbCompare.AppendLine(string.Format("Different Number of Compiled Pous: {0} <-> {1}", dictCompiledPous_CC1.Count, dictCompiledPous_CC2.Count));
                    sbCompare.AppendLine();
                }

                // Optional sections follow the option switches and are written before the per-pou
                // differences.
                if (_diffOptions.bDumpInspectedCodeSizes)
                {
                    DumpInspectedCodeSizes(sbCompare, dictCompiledPous_CC1, dictCompiledPous_CC2);
                }
                if (_diffOptions.bDumpIgnoredCompiledPous)
                {
                    DumpIgnoredCompiledPous(sbCompare, lstIgnored_CC1, lstIgnored_CC2);
                }

                // The lists, size map and byte difference count filled here are written to the report
                // below.
                List<CompilerObject> lstNotFoundInCC1;
                List<CompilerObject> lstNotFoundInCC2;
                Dictionary<CompilerObject, KeyValuePair<int, int>> dictDifferentCodeSizes;
                int iDifferentCount;
                CompareByCompiledPous(dictCompiledPous_CC1, dictCompiledPous_CC2, out lstNotFoundInCC1, out lstNotFoundInCC2, out dictDifferentCodeSizes, out iDifferentCount);
                // lstNotFoundInCC1 holds keys from side 2 that had no match in side 1, hence they
                // are labelled with the first hint; the keys carry their code size, which ToString
                // adds to the line.
                foreach (CompilerObject co in lstNotFoundInCC1)
                {
                    sbCompare.AppendLine(string.Format("Not found in {0}: {1}", _stNameHint1, co));
                }
                foreach (CompilerObject co in lstNotFoundInCC2)
                {
                    sbCompare.AppendLine(string.Format("Not found in {0}: {1}", _stNameHint2, co));
                }
                foreach (KeyValuePair<CompilerObject, KeyValuePair<int, int>> pairSize in dictDifferentCodeSizes)
                {
                    sbCompare.AppendLine(string.Format("Different code size {0}: {1} bytes <-> {2} bytes", pairSize.Key, pairSize.Value.Key, pairSize.Value.Value));
                }
                // Pous with equal sizes but different bytes are only counted, not named.
                if (iDifferentCount > 0)
                {
                    sbCompare.AppendLine(string.Format("Different code bytes in {0} compiled pou(s) of equal size", iDifferentCount));
                }

                return sbCompare.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, including one from the library loader or a compiled pou, is
                // turned into this string so the caller always gets text back.
                return "Exception: " + ex.Message;
            }
        }

        private void DumpCrossRefsComparison(StringBuilder sbCompare)
        {
            foreach (ISignature sig1 in _cc1.SignatureSet)
            {
                bool bVerificationStop = false;
                    if(String.IsNullOrEmpty(sig1.LibraryPath) && !(sig1.GetFlag(SignatureFlag.IsCompilerGenerated)) && !(sig1.Name.StartsWith("__")))
                {
                    ISignature sig2 = _cc2.GetSignatureById(sig1.Id);
                    if (sig2 != null)
                    {
                        foreach (IVariable variable1 in sig1.All)
                        {
                            if (bVerificationStop) break;

                            IVariable variable2 = sig2[variable1.Id];
                            if (variable2 != null)
                            {
                                int iNoOfCref1 = variable1.CrossReferences.Length;
                                int iNoOfCref2 = variable2.CrossReferences.Length;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Totals include only pous that made it into the dictionaries, not ignored ones; with 1200
        /// and 1000 bytes the line reports a difference of 200, and a negative value means side 2
        /// is larger.
        /// </summary>
        private void DumpInspectedCodeSizes(StringBuilder sbCompare, Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC1, Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC2)
        {
            int iCodeSizes_CC1 = CalculateCodeSize(dictCompiledPous_CC1.Values);
            int iCodeSizes_CC2 = CalculateCodeSize(dictCompiledPous_CC2.Values);
            sbCompare.AppendLine(String.Format("Codesizes we compared {0} bytes <-> {1} bytes, difference (<1> - <2>) {2} bytes", iCodeSizes_CC1, iCodeSizes_CC2, iCodeSizes_CC1 - iCodeSizes_CC2));
            sbCompare.AppendLine();
        }

        /// <summary>
        /// Looks up toSearch first by exact key (case-sensitive on pou, sub-pou and the full
        /// library string). If that fails and the key belongs to a library, it scans linearly for
        /// an entry with the same pou and sub-pou (case-insensitive) whose library has the same
        /// title and company, so a different library version still matches. Returns null when
        /// nothing matches or when toSearch has no library.
        /// </summary>
        private static ICompiledPOU FindCompiledPOU(Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous, CompilerObject toSearch)
        {
            ICompiledPOU cpou;
            if (dictCompiledPous.TryGetValue(toSearch, out cpou))
            {
                return cpou;
            }

            if (!string.IsNullOrEmpty(toSearch.Lib))
            {
                // The library loader is fetched on each call that reaches the fallback; it splits
                // a library display name into title, version and company.
                ILibraryLoader3 libLoader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILibraryLoader3>();
                string stTitle1;
                string stVersion1;
                string stCompanyName1;

                libLoader.ParseDisplayName(toSearch.Lib, out stTitle1, out stVersion1, out stCompanyName1);

                foreach (KeyValuePair<CompilerObject, ICompiledPOU> pair in dictCompiledPous)
                {
                    // Only library entries are candidates; the first one in dictionary enumeration
                    // order that passes both checks is returned.
                    if (!string.IsNullOrEmpty(pair.Key.Lib) &&
                        pair.Key.Pou.Equals(toSearch.Pou, StringComparison.OrdinalIgnoreCase) &&
                        pair.Key.SubPou.Equals(toSearch.SubPou, StringComparison.OrdinalIgnoreCase))
                    {
                        string stTitle2;
                        string stVersion2;
                        string stCompanyName2;

                        libLoader.ParseDisplayName(pair.Key.Lib, out stTitle2, out stVersion2, out stCompanyName2);

                        if (stTitle2.Equals(stTitle1, StringComparison.OrdinalIgnoreCase) &&
                            stCompanyName2.Equals(stCompanyName1, StringComparison.OrdinalIgnoreCase))
                        {
                            return pair.Value;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs two passes: the first walks side 1, pairing each key with its side 2 match and
        /// classifying the pair; the second walks side 2 only to collect keys with no match in side
        /// 1. Because matching goes through FindCompiledPOU, a library pou whose version changed is
        /// paired rather than reported as missing on both sides.
        /// </summary>
        private static void CompareByCompiledPous(Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC1, Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC2,
                                                  out List<CompilerObject> lstNotFoundInCC1, out List<CompilerObject> lstNotFoundInCC2, out Dictionary<CompilerObject, KeyValuePair<int, int>> dictDifferentCodeSizes, out int iDifferentCount)
        {
            lstNotFoundInCC1 = new List<CompilerObject>();
            lstNotFoundInCC2 = new List<CompilerObject>();
            dictDifferentCodeSizes = new Dictionary<CompilerObject, KeyValuePair<int, int>>();

            List<CompilerObject> lstSamePous = new List<CompilerObject>();

            iDifferentCount = 0;

            foreach (var pair in dictCompiledPous_CC1)
            {
                ICompiledPOU cpou1 = pair.Value;
                ICompiledPOU cpou2 = FindCompiledPOU(dictCompiledPous_CC2, pair.Key);

                if (cpou2 != null)
                {
                    // If either side has no compiled code the pair counts as matched and nothing
                    // is reported for it.
                    if (cpou1.CompiledCode == null || cpou2.CompiledCode == null)
                    {
                        lstSamePous.Add(pair.Key);
                    }
                    else if (cpou1.CompiledCode.CodeSize != cpou2.CompiledCode.CodeSize)
                    {
                        // Recorded as (size in side 1, size in side 2), e.g. 64 and 72 bytes give
                        // the report line '64 bytes <-> 72 bytes'.
                        dictDifferentCodeSizes.Add(pair.Key, new KeyValuePair<int, int>(cpou1.CompiledCode.CodeSize, cpou2.CompiledCode.CodeSize));
                    }
                    else
                    {
                        // Equal sizes: both codes are written into memory streams and read back
                        // for a byte-by-byte check.
                        BinaryWriter bwCC1 = new BinaryWriter(new MemoryStream());
                        BinaryWriter bwCC2 = new BinaryWriter(new MemoryStream());
                        cpou1.CompiledCode.GetCode(bwCC1);
                        cpou2.CompiledCode.GetCode(bwCC2);
                        // Flush before reading and rewind to position 0, otherwise the readers
                        // would start at the end of the written data and return no bytes.
                        bwCC1.Flush();
                        bwCC2.Flush();
                        BinaryReader brCC1 = new BinaryReader(bwCC1.BaseStream);
                        BinaryReader brCC2 = new BinaryReader(bwCC2.BaseStream);
                        bwCC1.BaseStream.Position = 0;
                        bwCC2.BaseStream.Position = 0;
                        // Both reads use side 1's size, which equals side 2's in this branch.
                        byte[] abCC1 = brCC1.ReadBytes(cpou1.CompiledCode.CodeSize);
                        byte[] abCC2 = brCC2.ReadBytes(cpou1.CompiledCode.CodeSize);
                        // The loop stops at the first differing byte, so each pou adds at most one
                        // to iDifferentCount however many bytes differ; e.g. two 8-byte codes
                        // differing at bytes 3 and 5 add 1.
                        for(int i = 0; i < abCC1.Length; i++)
                        {
                            if(abCC1[i] != abCC2[i])
                            {
                                iDifferentCount++;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Storing the code size on the key makes the report line show it, with 0
                    // standing for a pou without compiled code; CodeSize takes no part in key
                    // equality or hashing, so changing it does not disturb the dictionary.
                    if (pair.Value.CompiledCode == null)
                    {
                        pair.Key.CodeSize = 0;
                    }
                    else
                    {
                        pair.Key.CodeSize = pair.Value.CompiledCode.CodeSize;
                    }

                    lstNotFoundInCC2.Add(pair.Key);
                }
            }

            // Side 2 entries that did match are not revisited; their differences were already
            // recorded in the first pass.
            foreach (var pair in dictCompiledPous_CC2)
            {
                ICompiledPOU cpou2 = FindCompiledPOU(dictCompiledPous_CC1, pair.Key);

                if (cpou2 == null)
                {
                    if (pair.Value.CompiledCode == null)
                    {
                        pair.Key.CodeSize = 0;
                    }
                    else
                    {
                        pair.Key.CodeSize = pair.Value.CompiledCode.CodeSize;
                    }

                    lstNotFoundInCC1.Add(pair.Key);
                }
            }
        }

        /// <summary>
        /// The count mismatch line is written only when the counts differ, and each side's total
        /// only when that side ignored at least one pou.
        /// </summary>
        private void DumpIgnoredCompiledPous(StringBuilder sbCompare, List<ICompiledPOU> lstIgnored_CC1, List<ICompiledPOU> lstIgnored_CC2)
        {
            if (lstIgnored_CC1.Count != lstIgnored_CC2.Count)
            {
                sbCompare.AppendLine(string.Format("Different Number of ignored Pous: {0} <-> {1}", lstIgnored_CC1.Count, lstIgnored_CC2.Count));
            }
            if (lstIgnored_CC1.Count > 0)
            {
                sbCompare.AppendLine(string.Format("{0} compiled pou(s) were ignored ({1}), total size of these pous ({2} bytes)", lstIgnored_CC1.Count, _stNameHint1, CalculateCodeSize(lstIgnored_CC1)));
                sbCompare.AppendLine();
            }
            if (lstIgnored_CC2.Count > 0)
            {
                sbCompare.AppendLine(string.Format("{0} compiled pou(s) were ignored ({1}), total size of these pous ({2} bytes)", lstIgnored_CC2.Count, _stNameHint2, CalculateCodeSize(lstIgnored_CC2)));
                sbCompare.AppendLine();
            }
        }

        /// <summary>
        /// Pous without compiled code add nothing; an empty sequence gives 0.
        /// </summary>
        private static int CalculateCodeSize(IEnumerable<ICompiledPOU> lstPous)
        {
            Debug.Assert(lstPous != null);

            int iCodeSize = 0;
            foreach (ICompiledPOU icpou in lstPous)
            {
                if (icpou.CompiledCode != null)
                {
                    iCodeSize += icpou.CompiledCode.CodeSize;
                }
            }
            return iCodeSize;
        }

        /// <summary>
        /// Sums code size per library display name, then keys the sums by title and company; the
        /// version is parsed but takes no part in equality, so the sums of two names that differ
        /// only in version are added up under one key.
        /// </summary>
        internal Dictionary<LibraryIdentification, int> DetermineAggregatedCodeSizeSums(Dictionary<CompilerObject, ICompiledPOU> htCompiledPous)
        {
            // The first pass groups sizes under the raw library string (empty for pous outside a
            // library); the second pass sums each group and merges groups whose parsed
            // identification is equal.
            Dictionary<string, List<int>> htLibraryCodeSizes = new Dictionary<string, List<int>>();

            foreach (KeyValuePair<CompilerObject, ICompiledPOU> de in htCompiledPous)
            {
                ICompiledPOU cPou = de.Value;
                // Pous without compiled code are left out of every sum.
                if (cPou.CompiledCode != null)
                {
                    string stLib = de.Key.Lib;
                    List<int> lstCodeSize = null;
                    if (!htLibraryCodeSizes.TryGetValue(stLib, out lstCodeSize))
                    {
                        lstCodeSize = new List<int>();
                        htLibraryCodeSizes.Add(stLib, lstCodeSize);
                    }
                    lstCodeSize.Add(cPou.CompiledCode.CodeSize);
                }
            }

            Dictionary<LibraryIdentification, int> htAggregatedCodeSizes = new Dictionary<LibraryIdentification, int>();
            foreach (KeyValuePair<string, List<int>> keypair in htLibraryCodeSizes)
            {
                int iCodeSizeSum = 0;
                foreach (int cpouCodeSize in keypair.Value)
                {
                    iCodeSizeSum += cpouCodeSize;
                }
                string stTitle = null;
                string stVersion = null;
                string stCompany = null;
                APEnvironment.LibraryLoader.ParseDisplayName(keypair.Key, out stTitle, out stVersion, out stCompany);
                LibraryIdentification libIdent = new LibraryIdentification(stTitle, stVersion, stCompany);
                int iExistingSum;
                if (htAggregatedCodeSizes.TryGetValue(libIdent, out iExistingSum))
                    htAggregatedCodeSizes[libIdent] = iExistingSum + iCodeSizeSum;
                else
                    htAggregatedCodeSizes.Add(libIdent, iCodeSizeSum);
            }

            return htAggregatedCodeSizes;
        }

        /// <summary>
        /// Probes every id from 0 to MaxId - 1, so ids at or above MaxId are never seen and each
        /// call does that many lookups whatever the set's size. A compiled pou with no signature of
        /// the same id goes to lstIgnored; otherwise its key is built from the signature. When two
        /// ids produce the same key, the first pou stays in the dictionary and the later compiled
        /// pou is dropped, while lstDuplicate records the stored pou with the key.
        /// </summary>
        private static void FillCompiledPouDictionary(ILMCompiledApplicationSet cc, out Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous, out List<ICompiledPOU> lstIgnored, out List<CompiledPouObject> lstDuplicate)
        {
            Debug.Assert(cc != null);

            dictCompiledPous = new Dictionary<CompilerObject, ICompiledPOU>();
            lstIgnored = new List<ICompiledPOU>();
            lstDuplicate = new List<CompiledPouObject>();

            for (int iId = 0; iId < MaxId; iId++)
            {
                ICompiledPOU cpou = cc.GetCompiledPOUById(iId);
                if (cpou != null)
                {
                    ISignature sig = cc.GetSignatureById(iId);
                    if (sig != null)
                    {
                        ISignature sigParent = null;
                        // A ParentSignatureId of -1 means no parent; an id that resolves to no
                        // signature is treated the same way.
                        if (sig.ParentSignatureId != -1)
                        {
                            sigParent = cc.GetSignatureById(sig.ParentSignatureId);
                        }

                        // With a parent the key is (parent name, own name), e.g. a signature 'M'
                        // under 'FB' becomes Pou 'FB', SubPou 'M', shown as 'FB.M'; without one it
                        // is (own name, empty).
                        CompilerObject co = new CompilerObject(sigParent != null ? sigParent.Name : sig.Name, sigParent != null ? sig.Name : "", sig.LibraryPath);
                        ICompiledPOU cpouExisting;
                        if (dictCompiledPous.TryGetValue(co, out cpouExisting))
                        {
                            lstDuplicate.Add(new CompiledPouObject(cpouExisting, co));
                        }
                        else
                        {
                            dictCompiledPous.Add(co, cpou);
                        }
                    }
                    else
                    {
                        lstIgnored.Add(cpou);
                    }
                }
            }
        }

        /// <summary>
        /// Identifies a library by title, version and company, where equality and hashing use only
        /// title and company.
        /// </summary>
        internal class LibraryIdentification
        {
            private string _stTitle;
            private string _stVersion;
            private string _stCompany;

            internal LibraryIdentification(string stTitle, string stVersion, string stCompany)
            {
                _stTitle = stTitle;
                _stVersion = stVersion;
                _stCompany = stCompany;
            }

            /// <summary>
            /// Version check kept apart from Equals: a null version matches only a null one, and
            /// other values compare ordinally and case-sensitively.
            /// </summary>
            internal bool HaveSameVersions(LibraryIdentification other)
            {
                if (_stVersion == null)
                    return other._stVersion == null;
                return _stVersion.Equals(other._stVersion);
            }

            /// <summary>
            /// When this instance has both title and company, both must match exactly (ordinal,
            /// case-sensitive); when it lacks either, it equals only an instance lacking both.
            /// </summary>
            public override bool Equals(object obj)
            {
                LibraryIdentification lib = obj as LibraryIdentification;
                if (lib == null)
                    return false;

                if (!string.IsNullOrEmpty(_stTitle) && !string.IsNullOrEmpty(_stCompany))
                {
                    return _stTitle.Equals(lib._stTitle) && _stCompany.Equals(lib._stCompany);
                }
                return string.IsNullOrEmpty(lib._stTitle) && string.IsNullOrEmpty(lib._stCompany);
            }

            /// <summary>
            /// Hashes 'title;company' with nulls replaced by empty strings, matching the fields
            /// Equals compares.
            /// </summary>
            public override int GetHashCode()
            {
                string title = _stTitle;
                string hashString = _stCompany;
                if (title == null)
                {
                    title = string.Empty;
                }
                if (hashString == null)
                {
                    hashString = string.Empty;
                }
                return string.Format("{0};{1}", title, hashString).GetHashCode();
            }

            /// <summary>
            /// Formats as 'Title, Version (Company)', e.g. 'A, 1.0 (B)'; yields an empty string
            /// when title or company is missing.
            /// </summary>
            public override string ToString()
            {
                if (!string.IsNullOrEmpty(_stTitle) && !string.IsNullOrEmpty(_stCompany))
                {
                    return string.Format("{0}, {1} ({2})", _stTitle, _stVersion, _stCompany);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Pairs a library identification with a code size in bytes.
        /// </summary>
        private class LibraryCodeSize
        {
            LibraryIdentification _lib;
            int _iCodeSize;

            internal LibraryCodeSize(LibraryIdentification lib, int iCodeSize)
            {
                _lib = lib;
                _iCodeSize = iCodeSize;
            }

            internal LibraryIdentification Library
            {
                get { return _lib; }
            }

            internal int CodeSize
            {
                get { return _iCodeSize; }
            }
        }

        /// <summary>
        /// Holds the two sides' library sizes; the DebuggerDisplay attribute shows both in the
        /// debugger.
        /// </summary>
        [DebuggerDisplay("LibraryComparisonData {CodeSize1.Library}: {CodeSize1.CodeSize} vs. {CodeSize2.Library}: {CodeSize2.CodeSize}")]
        private class LibraryComparisonData
        {
            LibraryCodeSize _libCodeSize1;
            LibraryCodeSize _libCodeSize2;
            internal LibraryComparisonData(LibraryCodeSize libCodeSize1, LibraryCodeSize libCodeSize2)
            {
                _libCodeSize1 = libCodeSize1;
                _libCodeSize2 = libCodeSize2;
            }

            internal LibraryCodeSize CodeSize1
            {
                get { return _libCodeSize1; }
            }

            internal LibraryCodeSize CodeSize2
            {
                get { return _libCodeSize2; }
            }
        }



        /// <summary>
        /// Records a key seen more than once together with the compiled pou that was kept for it.
        /// </summary>
        private class CompiledPouObject
        {
            private ICompiledPOU _cpou;
            private CompilerObject _co;

            public CompiledPouObject(ICompiledPOU cpou, CompilerObject co)
            {
                Debug.Assert(cpou != null && co != null);

                _cpou = cpou;
                _co = co;
            }

            public ICompiledPOU CompiledPOU
            {
                get { return _cpou; }
            }

            public CompilerObject CompilerObject
            {
                get { return _co; }
            }
        }

        /// <summary>
        /// Key for a compiled pou: pou name, sub-pou name (empty if none) and library path (empty
        /// if none); none of the three may be null.
        /// </summary>
        internal class CompilerObject
        {
            private string _stPou;
            private string _stSubPou;
            private string _stLib;
            private int _iCodeSize;

            public CompilerObject(string stPou, string stSubPou, string stLib)
            {
                Debug.Assert(stPou != null && stSubPou != null && stLib != null);

                _stPou = stPou;
                _stSubPou = stSubPou;
                _stLib = stLib;
                // -1 means no code size is known; ToString omits the size until
                // CompareByCompiledPous sets it.
                _iCodeSize = -1;

            }

            public string Pou
            {
                get { return _stPou; }
            }

            public string SubPou
            {
                get { return _stSubPou; }
            }

            public string Lib
            {
                get { return _stLib; }
            }

            internal int CodeSize
            {
                get { return _iCodeSize; }
                set { _iCodeSize = value; }
            }

            /// <summary>
            /// Ordinal, case-sensitive comparison of all three names; CodeSize is ignored so keys
            /// stay stable in dictionaries after it is set.
            /// </summary>
            public override bool Equals(object obj)
            {
                CompilerObject ico = obj as CompilerObject;
                if (ico == null)
                    return false;

                return _stPou == ico._stPou && _stSubPou == ico._stSubPou && _stLib == ico._stLib;
            }

            /// <summary>
            /// Hashes 'lib;pou;sub-pou' from the same three fields Equals compares, so equal keys
            /// hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return string.Format("{0};{1};{2}", _stLib, _stPou, _stSubPou).GetHashCode();
            }

            /// <summary>
            /// E.g. Pou 'FB', SubPou 'M', Lib 'L' and CodeSize 12 give 'FB.M (L) CodeSize = 12';
            /// empty parts and a negative size are left out.
            /// </summary>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(_stPou);
                if (_stSubPou.Length > 0)
                {
                    sb.AppendFormat(".{0}", _stSubPou);
                }
                if (_stLib.Length > 0)
                {
                    sb.AppendFormat(" ({0})", _stLib);
                }
                if ((0 <= _iCodeSize))
                {
                    sb.AppendFormat(" CodeSize = {0}", _iCodeSize);
                }
                
                return sb.ToString();
            }


            /// <summary>
            /// Same as ToString without library and size, e.g. 'FB.M'.
            /// </summary>
            internal string GetPou()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(_stPou);
                if (_stSubPou.Length > 0)
                {
                    sb.AppendFormat(".{0}", _stSubPou);
                }

                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Registers the view under a fixed type GUID; Create returns a new browser view on every call.
    /// </summary>
    [TypeGuid("{4CEE7FBE-C59C-4A87-85CA-C3CE4A0A24A5}")]
    public class LMBrowserFactory : IViewFactory
    {
        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public string Description
        {
            get { return "TODO"; }
        }

        public IView Create()
        {
            return new LMMBrowser();
        }

        public string Name
        {
            get { return "Language Model Browser INTERN"; }
        }

        public System.Drawing.Icon SmallIcon
        {
            // The small icon is loaded from an embedded resource through the engine's resource
            // manager, while the large icon is null.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CodeSpy.Resources.LanguageModel.ico"); }
        }

        public static Guid TypeGuid
        {
            // Reads the GUID from the TypeGuid attribute on this class; indexing [0] relies on
            // that attribute being present.
            get { return ((TypeGuidAttribute)typeof(LMBrowserFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }
}
