/*
 * Builds and drives the two sorted tables of the CodeSpy sorted-signatures view: one of compiled
 * signatures with a code location, one of variables with an absolute data location. The view calls
 * ShowSortedSignatures first; it fills a CodeTableModel and a VariableTableModel and passes each
 * to the view through ISortedSignaturesModelListener. Later Sort and Export calls from the view
 * act on those two stored models, chosen by EEditorPosition.
 */
namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures
{
    using System.Collections.Generic;
    using System.Linq;

    using Common;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.CodeSpy.SortedSignatures.TableModel;
    using PELTELOR.ElreVia.CodeSpy.SortedSignatures.Nodes;



    /// <summary>
    /// This class implments the interface ISortedSignaturesViewListener and reacts on the user interaction coming from the view
    /// </summary>
    internal sealed class SortedSignaturesController : AbstractCodeSpyController, ISortedSignaturesViewListener
    {
        #region members
        /// <summary>
        /// The view that receives each finished table model. It is set once in the constructor.
        /// </summary>
        ISortedSignaturesModelListener _sortedSignaturesModelListener;
        /// <summary>
        /// Both table models are null until ShowSortedSignatures runs, and each call replaces them.
        /// Sort needs that call to have happened first.
        /// </summary>
        CodeTableModel _tableModelCode;
        VariableTableModel _tableModelVariables;
        #endregion


        internal SortedSignaturesController(ISortedSignaturesModelListener sortedSignaturesModelListener)
        {
            _sortedSignaturesModelListener = sortedSignaturesModelListener;
        }


        /// <summary>
        /// Builds the display name of a signature as parent name, dot, own name, then the library
        /// path in parentheses. Example: OrgName "Inner", parent OrgName "Outer", LibraryPath "Lib"
        /// gives "Outer.Inner (Lib)".
        /// </summary>
        internal static string FormatSignatureName(ILMCompiledApplicationSet compiledApplicationSet, ISignature sign)
        {
            string result = sign.OrgName;

            // A parent id of -1 leaves the name unprefixed. Only the direct parent's name is
            // prepended, not any further ancestors.
            if (sign.ParentSignatureId != -1)
            {
                result = compiledApplicationSet.GetSignatureById(sign.ParentSignatureId).OrgName + "." + result;
            }

            // A null or empty library path adds no suffix, so the result is the bare or
            // parent-qualified name.
            if (!string.IsNullOrEmpty(sign.LibraryPath))
            {
                result += string.Format(" ({0})", sign.LibraryPath);
            }

            return result;
        }


        /// <summary>
        /// Takes the text between a known prefix and suffix and parses it as an int. The caller
        /// must have checked both with StartsWith/EndsWith. Example: "SIGNATURE__42__FP__ADDRESS"
        /// has prefix length 11, suffix length 13 and total length 26, so it reads Substring(11,
        /// 2), which is "42".
        /// </summary>
        private int ParseIdFromMiddleOfString(string st, string start, string end)
        {
            return int.Parse(st.Substring(start.Length, st.Length - end.Length - start.Length));
        }

        /// <summary>
        /// Gives the text for the additional-info column. For three special signature names it
        /// reads a signature id out of the variable name and returns that signature's formatted
        /// name. Every other variable gets an empty string.
        /// </summary>
        private string TryDeriveAdditionalInfo(ILMCompiledApplicationSet compiledApplicationSet, ISignature sign, IVariable var)
        {
            try
            {
                if (sign.Name == "CODE__INIT__VFTABLES" && var.Name.StartsWith("VFTABLE__"))
                {
                    // Example: a variable "VFTABLE__17" parses 17 as the id of the signature to
                    // look up.
                    int signId = int.Parse(var.Name.Substring("VFTABLE__".Length));
                    ISignature origSign = compiledApplicationSet.GetSignatureById(signId);
                    return FormatSignatureName(compiledApplicationSet, origSign);
                }
                else if (sign.Name == "IMPLICIT_FUNCTION_POINTERS" && var.Name.StartsWith("SIGNATURE__") && var.Name.EndsWith("__FP__ADDRESS"))
                {
                    int signId = ParseIdFromMiddleOfString(var.Name, "SIGNATURE__", "__FP__ADDRESS");
                    ISignature origSign = compiledApplicationSet.GetSignatureById(signId);
                    return FormatSignatureName(compiledApplicationSet, origSign);
                }
                else if (sign.Name == "IMPLICIT__DEFINITIONS" && var.Name.StartsWith("POU__") && var.Name.EndsWith("__START__ADDRESS"))
                {
                    int signId = ParseIdFromMiddleOfString(var.Name, "POU__", "__START__ADDRESS");
                    ISignature origSign = compiledApplicationSet.GetSignatureById(signId);
                    return FormatSignatureName(compiledApplicationSet, origSign);
                }

                // Variables that match none of the three name patterns show nothing in the
                // additional-info column.
                return string.Empty;
            }
            catch
            {
                // Any exception from parsing a non-numeric id, or from the lookup and formatting,
                // becomes this fixed text instead of failing the whole table build.
                return "Could not derive";
            }
        }


        #region ISortedSignaturesViewListener Members
        /// <summary>
        /// Rebuilds both tables from the compiled application set and hands each to the view,
        /// sorted by its first column. It returns true if at least one of them got a row.
        /// </summary>
        public bool ShowSortedSignatures(ILMCompiledApplicationSet compiledApplicationSet)
        {
            IEnumerable<ISignature> sigSet = compiledApplicationSet.SignatureSet;


            //
            // create the code table
            //
            _tableModelCode = new CodeTableModel();
            _tableModelVariables = new VariableTableModel();

            foreach (ISignature sign in sigSet)
            {
                // Top-level signatures and their direct subsignatures are all added as root rows,
                // so the code table is flat. Deeper nesting is not walked.
                ICompiledPOU pou = compiledApplicationSet.GetCompiledPOUById(sign.Id);

                // only add the top level node if it can be found in the code table, i.e. ICompiledPOU.Location is not null
                if (pou?.CompiledCode?.Location != null)
                {
                    _tableModelCode.AddNode(new SignatureNode(compiledApplicationSet, sign));
                }


                // add the nested subsignatures but only if they can be found in the code table, i.e. ICompiledPOU.Location is not null
                foreach (ISignature subSignature in sign.SubSignatures)
                {
                    // A subsignature is checked on its own, so it can appear even when its parent
                    // had no code location and was skipped.
                    if (compiledApplicationSet.GetCompiledPOUById(subSignature.Id)?.CompiledCode?.Location != null)
                    {
                        _tableModelCode.AddNode(new SignatureNode(compiledApplicationSet, subSignature));
                    }
                }
            }
            // Sorting by column 0 (Area) before SetTableModel means the view shows a sorted table
            // at once.
            _tableModelCode.SortByColumn(0);
            _sortedSignaturesModelListener.SetTableModel(_tableModelCode);




            //
            // create the variables table
            //
            List<KeyValuePair<IVariable3, ISignature>> allVars = new List<KeyValuePair<IVariable3, ISignature>>();

            // Variables are first gathered with their owning signature, and nodes are built
            // afterwards in a second pass.
            foreach (ISignature sign in sigSet)
            {
                foreach (IVariable var in sign.All)
                {
                    IVariable3 var3 = var as IVariable3;
                    IDataLocation dl = var3?.DataLocation;

                    // Only IVariable3 instances with a data location that is not relative and
                    // whose Area differs from ushort.MaxValue are kept. Other variables are left
                    // out of the table.
                    if (dl != null && !dl.IsRelativ && dl.Area != ushort.MaxValue)
                    {
                        allVars.Add(new KeyValuePair<IVariable3, ISignature>(var3, sign));
                    }
                }
            }
            
            // The typification is fetched once for the application and shared by every
            // VariableNode.
            ILMCompiledApplicationTypification typificator = APEnvironment.LMServiceProvider.CompileService.GetTypificator(compiledApplicationSet.ApplicationGuid);

            foreach (KeyValuePair<IVariable3, ISignature> kvp in allVars)
            {
                ISignature sign = kvp.Value;
                IVariable3 var = kvp.Key;
                string additionalInfo = TryDeriveAdditionalInfo(compiledApplicationSet, sign, var);

                _tableModelVariables.AddNode(new VariableNode(typificator, compiledApplicationSet, sign, var, additionalInfo));
            }

            _tableModelVariables.SortByColumn(0);
            _sortedSignaturesModelListener.SetTableModel(_tableModelVariables);


            
            // The sentinel's child count is the number of root rows added, so an application with
            // no located code and no absolute variables returns false.
            return 0 < _tableModelCode.Sentinel.ChildCount || 0 < _tableModelVariables.Sentinel.ChildCount;
        }

        /// <summary>
        /// Re-sorts the model of the table whose header was clicked. EEditorPosition values other
        /// than Code and Variables are ignored.
        /// </summary>
        public void Sort(int iWhichColumn, EEditorPosition eWhichTable)
        {
            switch (eWhichTable)
            {
                case EEditorPosition.Code:
                    _tableModelCode.SortByColumn(iWhichColumn);
                    break;

                case EEditorPosition.Variables:
                    _tableModelVariables.SortByColumn(iWhichColumn);
                    break;
            }
        }

        /// <summary>
        /// Picks the model for the given table and writes it to the file through the inherited
        /// Export.
        /// </summary>
        public void Export(string stFilePath, EEditorPosition eWhichTableModel)
        {
            AbstractSortableExportableTableModel tableModel = null;

            switch (eWhichTableModel)
            {
                case EEditorPosition.Code:
                    tableModel = _tableModelCode;
                    break;

                case EEditorPosition.Variables:
                    tableModel = _tableModelVariables;
                    break;
            }

            // An Undefined or unknown table position, or a table not built yet, leaves tableModel
            // null, so nothing is written.
            if (tableModel != null)
                Export(tableModel, stFilePath);
        }

        #endregion
    }
}
