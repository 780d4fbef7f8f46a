/*
 * Finds compiled POUs whose machine code differs between two compiled application sets and turns
 * each pair into a ChangedSignature with code sizes, changed variables, declaration and
 * disassembly. Compare indexes both sets by a name-and-library key, pairs each old entry with its
 * new counterpart, and fills two result lists: one with all POUs and one with implicit POUs left
 * out. Compare must run before GetChangedCPOUsTableModel, which otherwise finds both lists null
 * and adds nothing. A POU that exists only in the new set is never reported.
 */
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.CodeSpy.Disassembler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    class NodesChangedComparison
    {
        internal NodesChangedComparison(ILMCompiledApplicationSet cc1, ILMCompiledApplicationSet cc2, string fileNameOld, string fileNameNew)
        {
            _cc1 = cc1;
            _cc2 = cc2;
            _fileNameOld = fileNameOld;
            _fileNameNew = fileNameNew;
        }

        #region Internal Methods
        /// <summary>
        /// Both sets are indexed the same way so their keys can be matched; each call builds fresh
        /// dictionaries and replaces both result lists.
        /// </summary>
        internal void Compare()
        {
            //init dictionaries for easier comparison access
            InitCPOUDictionary(_cc1, out Dictionary<CompilerObject, ICompiledPOU> cc1_dictCPOUs, out Dictionary<CompilerObject, ICompiledPOU> cc1_dictCPOUNoImplicit); //implicit POUs are excluded
            InitCPOUDictionary(_cc2, out Dictionary<CompilerObject, ICompiledPOU> cc2_dictCPOUs, out Dictionary<CompilerObject, ICompiledPOU> cc2_dictCPOUNoImplicit); //implicit POUs are excluded

            //fill collection with all CPOUs which have codesize changes
            CalculateChanges(GetChangedCPOUs(cc1_dictCPOUs, cc2_dictCPOUs, _cc1), _cc1, _cc2, _fileNameOld, _fileNameNew, out _changedSigs);

            //fill collection with all CPOUs which have codesize changes - implicit POUs excluded
            CalculateChanges(GetChangedCPOUs(cc1_dictCPOUNoImplicit, cc2_dictCPOUNoImplicit, _cc1), _cc1, _cc2, _fileNameOld, _fileNameNew, out _changedSigsNoImplicit);
        }

        /// <summary>
        /// Passes the list Compare built to the table model in the order the old set's dictionary
        /// yielded the pairs; includeImplicit selects the list that keeps implicit POUs.
        /// </summary>
        internal void GetChangedCPOUsTableModel(CompareCompileInfoModelChanged tableModel, bool includeImplicit)
        {
            var collection = includeImplicit ? _changedSigs : _changedSigsNoImplicit;
            if (collection != null)
            {
                foreach (var changeSig in collection)
                {
                    tableModel.AddNode(changeSig, tableModel);
                }
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Builds one ChangedSignature per old/new pair, reading signatures from the set each
        /// compiled POU came from, while name, parent and library are taken from the new side.
        /// </summary>
        private static void CalculateChanges(List<KeyValuePair<ICompiledPOU, ICompiledPOU>> changedCPOUs, ILMCompiledApplicationSet cc1, ILMCompiledApplicationSet cc2, string fileNameOld, string fileNameNew, out List<ChangedSignature> changedSigs)
        {
            changedSigs = new List<ChangedSignature>();

            foreach (var item in changedCPOUs)
            {
                ICompiledPOU cpou_old = item.Key;
                ICompiledPOU cpou_new = item.Value;
                ISignature sign_old = cc1.GetSignatureById(cpou_old.SignatureId);
                ISignature sign_new = cc2.GetSignatureById(cpou_new.SignatureId);

                //get parent signature to get library info in case of "child pous"
                ISignature sign_parent_new = cc2.GetSignatureById(sign_new.ParentSignatureId);

                // Library comes from the new signature, else from its parent, so a method of a
                // library block is still tagged with that library; it stays empty when neither has
                // a path.
                string lib = string.Empty;

                //library
                if (!string.IsNullOrEmpty(sign_new.LibraryPath))
                {
                    lib = sign_new.LibraryPath;
                }
                else if (!string.IsNullOrEmpty(sign_parent_new?.LibraryPath))
                {
                    lib = sign_parent_new?.LibraryPath;
                }

                // NamePOUParent keeps its "null" default when there is no parent name, and
                // FullName then returns only the POU name; with parent A and POU M it returns
                // "A.M".
                ChangedSignature changeInfo = new ChangedSignature();

                //org name
                changeInfo.NamePOU = sign_new.OrgName;


                //org parent name
                if (sign_parent_new != null && !string.IsNullOrEmpty(sign_parent_new.OrgName))
                {
                    changeInfo.NamePOUParent = sign_parent_new.OrgName;
                }

                //lib
                changeInfo.Library = lib;

                //single cpou code sizes
                changeInfo.CodeSizeOld = cpou_old.CompiledCode.CodeSize;
                changeInfo.CodeSizeNew = cpou_new.CompiledCode.CodeSize;

                //changed vars
                changeInfo.ChangedVariables = GetChangedVariables(sign_old, sign_new);

                //Helpers for the Report
                changeInfo.FileNameOld = fileNameOld;
                changeInfo.FileNameNew = fileNameNew;

                //Declaration and Disassembly
                var declarationOld = GetDeclaration(cc1, sign_old);
                // Each side renders its declaration from the signature and its disassembly from
                // the compiled code, and GetDisassemblyText joins the two.
                var declarationNew = GetDeclaration(cc2, sign_new);
                var codeFlowAndDisassemblyOld = GetDisassembly(cc1, cpou_old);
                var codeFlowAndDisassemblyNew = GetDisassembly(cc2, cpou_new);

                changeInfo.DisassemblyOld = GetDisassemblyText(declarationOld, codeFlowAndDisassemblyOld);
                changeInfo.DisassemblyNew = GetDisassemblyText(declarationNew, codeFlowAndDisassemblyNew);
                changedSigs.Add(changeInfo);
            }
        }

        /// <summary>
        /// Walks the old set's dictionary and pairs each entry with its match from FindCPOU; a pair
        /// is reported when the code sizes differ or when bytes differ in a POU outside any
        /// library.
        /// </summary>
        private static List<KeyValuePair<ICompiledPOU, ICompiledPOU>> GetChangedCPOUs(Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC1, Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous_CC2, ILMCompiledApplicationSet cc1)
        {
            var changedPous = new List<KeyValuePair<ICompiledPOU, ICompiledPOU>>();

            /*
             * first compare code sizes to see if they are not the same
             * if the sizes are the same compare the bytes of them
             */
            foreach (var item in dictCompiledPous_CC1)
            {
                ICompiledPOU cpou1 = item.Value;
                ICompiledPOU cpou2 = FindCPOU(dictCompiledPous_CC2, item.Key);

                var cppou2Comp = cpou2;

                // Entries with no new counterpart, or where either side has no compiled code, are
                // skipped and appear in neither result list.
                if (cpou2 != null && cpou1.CompiledCode != null && cppou2Comp.CompiledCode != null)
                {
                    //compare sizes for faster comparison
                    if (cpou1.CompiledCode.CodeSize != cppou2Comp.CompiledCode.CodeSize)
                    {
                        // Different sizes, for example 120 against 128 bytes, mark a change
                        // without the bytes being read.
                        changedPous.Add(new KeyValuePair<ICompiledPOU, ICompiledPOU>(cpou1, cpou2));
                    }
                    else
                    {
                        //compare all bytes
                        BinaryWriter stream1 = new BinaryWriter(new MemoryStream());
                        // With equal sizes, both code blocks are written into memory streams and
                        // read back so they can be compared byte by byte.
                        BinaryWriter stream2 = new BinaryWriter(new MemoryStream());

                        cpou1.CompiledCode.GetCode(stream1);
                        cppou2Comp.CompiledCode.GetCode(stream2);

                        stream1.Flush();
                        stream2.Flush();

                        BinaryReader reader1 = new BinaryReader(stream1.BaseStream);
                        BinaryReader reader2 = new BinaryReader(stream2.BaseStream);

                        // Both streams sit at their end after writing, so they are rewound before
                        // reading, or ReadBytes would return nothing.
                        stream1.BaseStream.Position = 0;
                        stream2.BaseStream.Position = 0;

                        byte[] bytes1 = reader1.ReadBytes(cpou1.CompiledCode.CodeSize);
                        byte[] bytes2 = reader2.ReadBytes(cpou1.CompiledCode.CodeSize);

                        // Stops at the first differing byte; if the old signature or its base
                        // signature has a library path, the pair is dropped, otherwise it is added
                        // once.
                        for (int i = 0; i < bytes1.Length; i++)
                        {
                            if (bytes1[i] != bytes2[i])
                            {
                                //check if the CPOU is in a library
                                ISignature thisSignature = cc1.GetSignatureById(cpou1.SignatureId);
                                ISignature baseSignature = cc1.GetSignatureById(thisSignature.BaseSignatureId);

                                //Signature in library
                                if (!string.IsNullOrEmpty(thisSignature.LibraryPath))
                                {
                                    break;
                                }
                                //Base signature in library
                                if (!string.IsNullOrEmpty(baseSignature?.LibraryPath))
                                {
                                    break;
                                }

                                changedPous.Add(new KeyValuePair<ICompiledPOU, ICompiledPOU>(cpou1, cpou2));
                                break;
                            }
                        }
                    }
                }
            }
            return changedPous;
        }

        /// <summary>
        /// Matches variables by Name between the two signatures and compares only initial values,
        /// given as text with a missing initial value read as empty.
        /// </summary>
        private static List<ChangedVar> GetChangedVariables(ISignature oldSig, ISignature newSig)
        {
            var changedVars = new List<ChangedVar>();

            var allVarsOld = ((_ISignature)oldSig).AllVariables;
            var allVarsNew = ((_ISignature)newSig).AllVariables;

            // Each old variable is looked up in the new signature: if it is absent it becomes
            // Delete, and if the initial value was added or changed it becomes Change.
            foreach (var varOld in allVarsOld)
            {
                var varNew = newSig[varOld.Name];
                string varname = varOld.OrgName;
                string vartype = varOld.Type.ToString();
                string oldinit = varOld.Initial == null ? string.Empty : varOld.Initial.ToString();
                string newinit = string.Empty;
                EVarChangeType changetype = EVarChangeType.None;

                if (varNew == null)
                {
                    changetype = EVarChangeType.Delete;
                }
                else
                {
                    newinit = varNew.Initial == null ? string.Empty : varNew.Initial.ToString();

                    // Old initial null and new "5" gives Change; old "5" and new "7" gives Change
                    // with "5" and "7"; equal texts stay None and are not recorded.
                    if (varOld.Initial == null && !string.IsNullOrEmpty(newinit))
                    {
                        changetype = EVarChangeType.Change;
                    }

                    if (!string.IsNullOrEmpty(oldinit) && !string.IsNullOrEmpty(newinit) && !string.Equals(oldinit, newinit))
                    {
                        changetype = EVarChangeType.Change;
                    }
                }

                if (changetype != EVarChangeType.None)
                {
                    changedVars.Add(new ChangedVar(varname, vartype, oldinit, newinit, changetype));
                }
            }

            // A second pass adds new variables that have no match in the old signature as Add,
            // with an empty old value, so they come after every Delete and Change entry.
            foreach (var varNew in allVarsNew)
            {
                var varOld = oldSig[varNew.Name];

                if (varOld == null)
                {
                    string newInit = varNew.Initial == null ? string.Empty : varNew.Initial.ToString();

                    changedVars.Add(new ChangedVar(varNew.Name, varNew.Type.ToString(), string.Empty, newInit, EVarChangeType.Add));
                }
            }

            return changedVars;
        }

        /// <summary>
        /// Probes every id below CPOU_COUNT_MAX in one set and keys each POU that has both compiled
        /// code and a signature, filling the full dictionary and the one that leaves out implicit
        /// POUs.
        /// </summary>
        private static void InitCPOUDictionary(ILMCompiledApplicationSet cc, out Dictionary<CompilerObject, ICompiledPOU> dictCPOUs, out Dictionary<CompilerObject, ICompiledPOU> dictCPOUsNoImplicit)
        {
            dictCPOUs = new Dictionary<CompilerObject, ICompiledPOU>();
            dictCPOUsNoImplicit = new Dictionary<CompilerObject, ICompiledPOU>();

            if (cc == null) { return; }
            // iterate over all possible CPOU ids
            for (int i = 0; i < CPOU_COUNT_MAX; i++)
            {
                // Compiled POU and signature are fetched with the same id, and ids where either is
                // missing are skipped.
                ICompiledPOU cpou = cc.GetCompiledPOUById(i);
                ISignature sign = cc.GetSignatureById(i);

                // A compiled POU at the last probed id, 99999, throws and aborts Compare.
                if (cpou != null && i == (CPOU_COUNT_MAX - 1))
                {
                    throw new Exception(Strings.CCCManyCompPOUs);
                }

                if (cpou != null && sign != null)
                {
                    var lib = sign.LibraryPath;
                    ISignature child = null;
                    // child is set to the signature at ParentSignatureId, and its library path
                    // fills lib only when the POU's own path is empty.
                    if (sign.ParentSignatureId != -1)
                    {
                        child = cc.GetSignatureById(sign.ParentSignatureId);
                        if (!string.IsNullOrEmpty(child?.LibraryPath) && string.IsNullOrEmpty(lib))
                        {
                            lib = child?.LibraryPath;
                        }
                    }

                    // A POU with a parent is keyed by the parent's name and its own name, and a
                    // POU without one by its own name and an empty string, both with lib.
                    CompilerObject key = new CompilerObject(child != null ? child.Name : sign.Name, child != null ? sign.Name : "", lib);
                    // On a duplicate key the POU with the lower id is kept, and the no-implicit
                    // dictionary only takes keys the full one accepted.
                    if (!dictCPOUs.TryGetValue(key, out _))
                    {
                        dictCPOUs.Add(key, cpou);
                        //implicit POUs are excluded
                        if (!IsImplicit(sign, child) && !dictCPOUsNoImplicit.TryGetValue(key, out _))
                        {
                            dictCPOUsNoImplicit.Add(key, cpou);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decide if the compiled pou is relevant for the diff page /
        /// if the compiled pou is implicit and therefore should not be shown
        /// </summary>
        /// <param name="sign"> Signature of the Compiled POU </param>
        /// <param name="signParent"> Signature of the parent of the Compiled POU </param>
        /// <returns>true if the POU must not be displayed</returns>
        private static bool IsImplicit(ISignature sign, ISignature signParent)
        {
            // Counts a null signature, or any POU whose own signature or parent has a library
            // path, as implicit, so library POUs appear only in the list that keeps implicit POUs.
            if (sign == null) { return true; }

            if (string.IsNullOrEmpty(sign.LibraryPath))
            {
                if (string.IsNullOrEmpty(signParent?.LibraryPath))
                {
                    bool isImplicit = false;
                    var name = sign.OrgName.ToUpper();

                    //list of other pous with implicit behaviour
                    List<string> containsImplicit = new List<string>();
                    containsImplicit.Add("FB_INIT");
                    containsImplicit.Add("__SETUP");
                    containsImplicit.Add("IOCONFIG");
                    containsImplicit.Add("__GetInterfaceReference");

                    // implicit system pous start with __ or are in a list
                    if (sign.OrgName.Contains("__"))
                    {
                        isImplicit = true;

                        //exceptions, user defined getter/setter/main
                        if (name.Contains("__SET") || name.Contains("__GET") || name.EndsWith("__MAIN"))
                        {
                            isImplicit = false;
                        }
                    }

                    // Name matching is done on the upper-cased OrgName and is checked last, so it
                    // overrides the exceptions: "FB__SETUP" contains "__" and "__SET", yet
                    // "__SETUP" makes it implicit, while "PROG__MAIN" stays visible.
                    if (containsImplicit.Exists(x => name.Contains(x.ToUpper())))
                    {
                        isImplicit = true;
                    }

                    return isImplicit;
                }
            }
            return true;
        }
        /// <summary>
        /// Try searching for a ICompiledPOU first by its name and suffix, then by its library and suffix
        /// </summary>
        /// <param name="dictCompiledPous"> Dictionary data readaptation of the list of all the compiled pous </param>
        /// <param name="toSearch"> Currently compiled pou to search for </param>
        /// <returns> 
        /// In success case: ICompiledPou object found
        /// In failure case: null
        /// </returns>
        private static ICompiledPOU FindCPOU(Dictionary<CompilerObject, ICompiledPOU> dictCompiledPous, CompilerObject toSearch)
        {
            // Try searching for a ICompiledPOU first by its name and suffix
            if (dictCompiledPous.TryGetValue(toSearch, out ICompiledPOU result))
            {
                return result;
            }
            else
            {
                // Try searching for a ICompiledPOU by its library and suffix
                if (!string.IsNullOrEmpty(toSearch.Lib))
                {
                    // Get LibraryLoader from Componentmanager
                    ILibraryLoader3 libLoader = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ILibraryLoader3>();

                    // Split the library into its components: name, version and company
                    libLoader.ParseDisplayName(toSearch.Lib, out string nameToSearch, out _, out string companyToSearch);

                    // This fallback is reached only for keys with a library: the first entry with
                    // the same POU and sub-POU names and the same library name and company,
                    // compared without regard to case, wins, and the version is not compared.
                    foreach (var pouCompiled in dictCompiledPous)
                    {
                        // Check if the library, the pou name and the pou suffix are all identical
                        // Only than we want to continue comparing the files
                        if (!string.IsNullOrEmpty(pouCompiled.Key.Lib)
                            && pouCompiled.Key.Pou.Equals(toSearch.Pou, StringComparison.OrdinalIgnoreCase)
                            && pouCompiled.Key.SubPou.Equals(toSearch.SubPou, StringComparison.OrdinalIgnoreCase))
                        {
                            // Get all 3 components of the library
                            libLoader.ParseDisplayName(pouCompiled.Key.Lib, out string name, out _, out string company);

                            // Check if at least the library name and the company are the same
                            if (name.Equals(nameToSearch, StringComparison.OrdinalIgnoreCase) && company.Equals(companyToSearch, StringComparison.OrdinalIgnoreCase))
                                return pouCompiled.Value;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A blank line separates the declaration from the disassembly only when the declaration
        /// has lines; with both empty, the result is whatever an empty STWriterHelper holds.
        /// </summary>
        private static List<STCodeLine> GetDisassemblyText(List<STCodeLine> declaration, List<STCodeLine> disassembly)
        {
            STWriterHelper helper = new STWriterHelper();
            if (declaration != null && declaration.Count > 0)
            {
                helper.AppendCodeLines(declaration);
                helper.NewLine();
            }

            if (disassembly != null && disassembly.Count > 0)
            {
                helper.AppendCodeLines(disassembly);
            }

            return helper.CodeLines;
        }

        /// <summary>
        /// Renders the full declaration; the editor position passed by ref is discarded.
        /// </summary>
        private static List<STCodeLine> GetDeclaration(ILMCompiledApplicationSet cc, ISignature sign)
        {
            ESTDisplayOptions options = ESTDisplayOptions.All;
            DetailViews.Signature.EEditorPosition pos = DetailViews.Signature.EEditorPosition.Undefined;
            return STCodeController.ProcessDeclaration(sign, cc, options, ref pos);
        }

        /// <summary>
        /// Returns an empty list when the set is null, no disassembler can be created for it, or
        /// the writer finds no disassembly.
        /// </summary>
        private static List<STCodeLine> GetDisassembly(ILMCompiledApplicationSet cc, ICompiledPOU cpou)
        {
            List<STCodeLine> disassembly = new List<STCodeLine>();

            if (cc != null)
            {
                var disassemblerCreateParams = Common.Utils.DetermineDisassemblerParams(cc);
                var disassembler = DisassemblerFactory.Instance.Create(disassemblerCreateParams);
                if (disassembler != null)
                {
                    DisassemblerWriter writer = new DisassemblerWriter(cpou, disassembler, true);
                    writer.DetermineDisassembly();
                    if (writer.DisassemblyExists)
                    {
                        disassembly = writer.WriteDisassemblyWhole();
                    }
                }
            }
            return disassembly;
        }
        #endregion

        #region Fields
        //number of compilerobjects
        private const int CPOU_COUNT_MAX = 100000;

        ILMCompiledApplicationSet _cc1;
        ILMCompiledApplicationSet _cc2;
        List<ChangedSignature> _changedSigs;
        List<ChangedSignature> _changedSigsNoImplicit;

        //Helpers for report
        string _fileNameOld = "Old file";
        /// <summary>
        /// These defaults are replaced by the constructor arguments, and CalculateChanges copies
        /// the values onto every ChangedSignature for the report.
        /// </summary>
        string _fileNameNew = "New file";
        #endregion
    }
}
