/*
 * Converts between a project's GVL or structured-text POU objects and a semicolon-separated table,
 * in both directions. Export reads one object's precompiled signature and writes four parts: a
 * header row, an object row with a folder-prefixed name, attributes and code, a variables header,
 * and one eight-cell row per variable. Import first folds line breaks inside quoted cells. It then
 * narrows the table to the selected object's rows, parses them with ParseCsvRow into signatures
 * and variables, rebuilds the declaration text and replaces the object's interface and code. Rows
 * are split on "\r\n", while breaks inside cells are kept as "\n".
 */
namespace ImportExport.Commands
{
    using global::System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.STObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using Protocols.PreventModification;
    using AP = ImportExport.AP;
    using Strings = ImportExport.Strings;

    /// <summary>
    /// This static class has all the logic of import and export.
    /// </summary>
    public static class SignatureRoutines
    {
        /// <summary>
        /// Delimiter for separate the columns
        /// </summary>
        public const string Delimiter = ";";

        /// <summary>
        /// Scope Column and content
        /// </summary>
        private const string ScopeColumn = "Scope";

        /// <summary>
        /// Name column and content
        /// </summary>
        private const string NameColumn = "Name";

        /// <summary>
        /// Address column and content
        /// </summary>
        private const string AddressColumn = "Address";

        /// <summary>
        /// Datatype column and content
        /// </summary>
        private const string DatatypeColumn = "Datatype";

        /// <summary>
        /// Initialization column and content
        /// </summary>
        private const string InitializationColumn = "Initialization";

        /// <summary>
        /// Comment column and content
        /// </summary>
        private const string CommentColumn = "Comment";

        /// <summary>
        /// Attributes column and content
        /// </summary>
        private const string AttributesColumn = "Attributes";

        /// <summary>
        /// GVL column and content
        /// </summary>
        private const string GvlColumn = "GVL";

        /// <summary>
        /// Return column and content
        /// </summary>
        private const string ReturnColumn = "Return";

        /// <summary>
        /// Function object header (CSV First line)
        /// </summary>
        private const string FunctionColumn = "FUNCTION";

        /// <summary>
        /// Function block object header (CSV First line)
        /// </summary>
        private const string FunctionBlockColumn = "FUNCTION_BLOCK";

        /// <summary>
        /// GVL_Variables object header (CSV First line)
        /// </summary>
        private const string GvlVariablesColumn = "GVL_Variables";

        /// <summary>
        /// FUNCTION_BLOCK_Variables object header (CSV First line)
        /// </summary>
        private const string FunctionBlockVariablesColumn = "FUNCTION_BLOCK_Variables";

        /// <summary>
        /// FUNCTION_Variables object header (CSV First line)
        /// </summary>
        private const string FunctionVariablesColumn = "FUNCTION_Variables";

        /// <summary>
        /// Code column and content
        /// </summary>
        private const string PouCodeColumn = "Code";

        /// <summary>
        /// PROGRAM_Variables column and content
        /// </summary>
        private const string PouVariablesColumn = "PROGRAM_Variables";

        /// <summary>
        /// Tab Character Description
        /// </summary>
        private const string Tab = "\t";

        /// <summary>
        /// End Line Description
        /// </summary>
        private const string BreakLine = "\n";

        /// <summary>
        /// End Line Description
        /// </summary>
        private const string CsvBreakLine = "\r\n";

        /// <summary>
        /// Comment Slash
        /// </summary>
        private const string DoubleSlash = "//";

        /// <summary>
        /// Attribute character left bracket '{'
        /// </summary>
        private const char AttributeLeftBracket = '{';

        /// <summary>
        /// Attribute character right bracket '}'
        /// </summary>
        private const char AttributeRightBracket = '}';

        /// <summary>
        /// Variable colon and title
        /// </summary>
        private const string VariableColon = " : ";

        /// <summary>
        /// Variable Initialization
        /// </summary>
        private const string VariableInitialization = " := ";

        /// <summary>
        /// Variable AT (Hard-way)
        /// </summary>
        private const string VariableAt = " AT ";

        /// <summary>
        /// End the scope of variables description
        /// </summary>
        private const string EndVar = "END_VAR";

        /// <summary>
        /// Global variables of the PLC description to GVL
        /// </summary>
        private const string GvlBeginVar = "VAR_GLOBAL";

        /// <summary>
        /// Input variables of the PLC description
        /// </summary>
        private const string BeginVarImput = "VAR_INPUT";

        /// <summary>
        /// Output variables of the PLC description
        /// </summary>
        private const string BeginVarOutput = "VAR_OUTPUT";

        /// <summary>
        /// Simple variables of the PLC description
        /// </summary>
        private const string BeginVar = "VAR";

        /// <summary>
        /// Default Format attribute
        /// </summary>
        private const string AttributeFormat = "attribute '{0}' := '{1}'";

        /// <summary>
        /// Normal comment attribute
        /// </summary>
        private const string NormalComment = "''NORMAL__COMMENT";

        /// <summary>
        /// Scope variables for externals variables
        /// </summary>
        private const string ScopeVarExternal = "VAR_EXTERNAL";

        /// <summary>
        /// Scope variables for Access variables
        /// </summary>
        private const string ScopeVarAccess = "VAR_ACCESS";

        /// <summary>
        /// Scope variables for Config variables
        /// </summary>
        private const string ScopeVarConfig = "VAR_CONFIG";

        /// <summary>
        /// Identification of VarGlobal Type
        /// </summary>
        private const string VarGlobal = "VarGlobal";

        /// <summary>
        /// Identification of FunctionBlock Type
        /// </summary>
        private const string FunctionBlock = "FunctionBlock";

        /// <summary>
        /// Identification of Program Type
        /// </summary>
        private const string Program = "Program";

        /// <summary>
        /// Check the object selected is a valid signature
        /// </summary>
        /// <param name="projectHandle">Project handle where the signature is located</param>
        /// <param name="metaObjStub">Meta object stub</param>
        /// <returns>True, in case it is a valid signatura. Otherwise, false</returns>
        public static bool IsValidSignature(int projectHandle, IMetaObjectStub metaObjStub)
        {
            // Returns true only when the stub is non-null and several checks all pass: its type is
            // a GVL, or a POU not named PIDControlObject; the ModifyText flag is not set; and the
            // PID retain check says no. Every other path reaches the final false.
            if (metaObjStub != null)
            {
                // The decision uses the stub's ObjectType, so no object has to be loaded to make
                // it. The type-name test excludes PIDControlObject even though that type passes
                // the POU check.
                if (typeof(IGVLObject).IsAssignableFrom(metaObjStub.ObjectType) ||
                    (typeof(IPOUObject).IsAssignableFrom(metaObjStub.ObjectType) &&
                     (metaObjStub.ObjectType.Name != "PIDControlObject")))
                {
                    // The protection state is read from the prevent-modification service for this
                    // project handle and object guid.
                    IPreventObjectModification po = ComponentManager.Singleton.InstanceFactory
                        .GetSystemInstance<IPreventObjectModification>();
                    ModificationOption mOptions =
                        po.GetModificationOption(projectHandle, metaObjStub.ObjectGuid);
                    // The object is treated as unmodifiable when its text is protected against
                    // modification.
                    if (!mOptions.HasFlag(
                            ModificationOption.ModifyText) && !CommonRoutines.IsPidRetainGVL(metaObjStub))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Return a content correct with "//" if exist separate line of comment in the same cell of CSV
        /// </summary>
        /// <param name="csvContent">String of csv content</param>
        /// <returns>String correct</returns>
        public static string GetCorrectCodeAndAttributes(string csvContent)
        {
            // posBeginIndex is the first quote in the whole content, and posEndIndex is the
            // distance from it to the next quote. Substring(posBeginIndex, posEndIndex) therefore
            // holds the opening quote and the cell text but not the closing quote. Example: in
            // X;"a\r\nb";"c\r\nd" the quotes sit at 2, 7, 9 and 14, which gives 2 and 5.
            int posBeginIndex = csvContent.IndexOf("\"", StringComparison.Ordinal);
            int posEndIndex = csvContent.IndexOf("\"", posBeginIndex + 1, StringComparison.Ordinal) - posBeginIndex;
            int posBeginIndex2 = 0;
            int posEndIndex2 = 0;

            // With no quote at all both values become 0, and the check below treats that as
            // nothing to fold.
            if (posBeginIndex < 0)
            {
                posBeginIndex = 0;
                posEndIndex = 0;
            }

            string topcontent = csvContent;
            // Only the first quoted segment of the content is handled here. Its "\r\n" pairs
            // become "\n", so the later split on CsvBreakLine does not cut a multi-line cell into
            // separate rows. Replace acts on every occurrence of that exact segment text.
            if (posBeginIndex != 0)
            {
                // A missing closing quote makes IndexOf return -1, so the length goes negative.
                // Clamping it to 0 yields an empty segment, which is skipped.
                if (posEndIndex < 0)
                {
                    posEndIndex = 0;
                }

                if (posBeginIndex2 != -1)
                {
                    string strbetweenlines = csvContent.Substring(posBeginIndex, posEndIndex);
                    if (!string.IsNullOrEmpty(strbetweenlines))
                    {
                        string strwithnewlines = csvContent.Substring(posBeginIndex, posEndIndex).Replace(CsvBreakLine, BreakLine);
                        topcontent = topcontent.Replace(strbetweenlines, strwithnewlines);
                    }
                }
            }

            // Content that starts with "#GVL", which includes "#GVL_Variables", returns after the
            // first segment. A second quoted segment is folded only for the other tables.
            if (csvContent[0] == '#')
            {
                string typeImportObj = csvContent.Substring(0, 4);
                if (typeImportObj == "#GVL")
                {
                    return topcontent;
                }
            }

            // The second pass searches for the next quote from posBeginIndex + posEndIndex + 1,
            // which is just past the first closing quote. In the example above the search starts
            // at 8, finds 9, and the quote at 14 gives a length of 5. The segment "c\r\nd then
            // becomes "c\nd, and the result is X;"a\nb";"c\nd".
            string bottomcontent = topcontent;
            if (csvContent.IndexOf("\"", posBeginIndex + posEndIndex + 1, StringComparison.Ordinal) != -1)
            {
                posBeginIndex2 = posBeginIndex;
                posEndIndex2 = posEndIndex;
                posBeginIndex2 = csvContent.IndexOf("\"", posBeginIndex2 + posEndIndex2 + 1, StringComparison.Ordinal);
                posEndIndex2 = csvContent.IndexOf("\"", posBeginIndex2 + 1, StringComparison.Ordinal) - posBeginIndex2;
                if (posEndIndex2 < 0)
                {
                    posEndIndex2 = 0;
                }
            }

            // When no further quote exists, posBeginIndex2 and posEndIndex2 keep their initial 0,
            // the segment is empty and the content is returned as it stands. At most two quoted
            // segments, counted from the start of the whole content, are folded per call.
            if (posBeginIndex2 != -1)
            {
                string strbetweenlines2 = csvContent.Substring(posBeginIndex2, posEndIndex2);
                if (!string.IsNullOrEmpty(strbetweenlines2))
                {
                    string strwithnewlines2 = csvContent.Substring(posBeginIndex2, posEndIndex2).Replace(CsvBreakLine, BreakLine);
                    bottomcontent = bottomcontent.Replace(strbetweenlines2, strwithnewlines2);
                }
            }

            return bottomcontent;
        }

        /// <summary>
        /// POU, GVL Variables or Attributes import
        /// </summary>
        /// <param name="csvFileName">csv file name</param>
        /// <param name="csvContent">The csv file content</param>
        /// <param name="projectHandle">The project handle</param>
        /// <param name="selectedObject">ELREVIA object selected</param>
        /// <param name="folders">Folders name</param>
        /// <param name="menuProjectImport">Project Menu on bar information</param>
        /// <returns>empty string if no error</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static string Import(string csvFileName, string csvContent, int projectHandle, Guid selectedObject, string folders = "", bool menuProjectImport = false)
        {  
            // This check runs before the try block, so this exception reaches the caller instead
            // of coming back as a returned message.
            if (string.IsNullOrEmpty(csvContent))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImport, csvFileName));
            }

            // Stays empty when the import succeeds, which is how the caller tells success from
            // failure.
            string msgResult = string.Empty;
            try
            {
                // Line breaks inside quoted cells have to be folded before any split on
                // CsvBreakLine, both here and inside GetCSVContentForSelectObjct.
                csvContent = GetCorrectCodeAndAttributes(csvContent);
                if (!menuProjectImport)
                {
                    // Outside the project-menu path the table is cut down to the selected object's
                    // rows. An empty result means the file holds nothing for that object, and the
                    // object's name is read only to build the message.
                    csvContent = GetCSVContentForSelectObjct(csvContent, selectedObject, projectHandle, csvFileName);
                    if (string.IsNullOrEmpty(csvContent))
                    {
                        string objectName = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, selectedObject).Name;
                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_NoContentToImportByObject, objectName, csvFileName));
                    }
                }

                // RemoveEmptyEntries drops blank rows, so linha counts only non-empty rows. The
                // row number in an error message can therefore be lower than the file line when
                // blank lines occur.
                List<string> linhas = new List<string>(csvContent.Split(
                    new[] { CsvBreakLine }, StringSplitOptions.RemoveEmptyEntries));
                List<Signature> signatures = new List<Signature>();
                List<Variable> variables = new List<Variable>();

                // currentTable is set by each '#' header row and decides how the following data
                // rows are read. fullCode and codeReturn hold the Code and Return cells of the
                // last object row. openLine records whether the last checked header matched the
                // selected object's kind. isGvl stays false throughout this method.
                int linha = 0;
                string currentTable = string.Empty;
                bool isGvl = false;
                string fullCode = string.Empty;
                string codeReturn = string.Empty;
                bool openLine = true;

                foreach (string line in linhas)
                {
                    // Data rows are trimmed to the current table's column count before the length
                    // checks. Header rows keep all their cells, so lines[0] is the tag itself.
                    string[] lines = ParseCsvRow(Delimiter[0], line);
                    if (lines[0][0] != '#')
                    {
                        lines = RemoveEmptyPositions(lines, currentTable);
                    }

                    linha++;

                    // openLine is tested before the row is interpreted. A header that does not
                    // match the selected object's kind therefore fails with
                    // ImportCommand_WrongType when the row after it is read.
                    if (!openLine)
                    {
                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_WrongType, csvFileName));
                    }

                    if (lines != null && lines[0].Length > 0)
                    {
                        // A recognised tag switches the table. Any other '#' row clears
                        // currentTable, and the data rows after it are ignored until a known
                        // header appears.
                        if (lines[0][0] == '#')
                        {
                            if (lines[0] == "#GVL")
                            {
                                currentTable = GvlColumn;
                                // Only the object tags #GVL, #PROGRAM, #FUNCTION_BLOCK and
                                // #FUNCTION check the selected object; the variables tags only
                                // change the table. FUNCTION_BLOCK and FUNCTION pass "PROGRAM", so
                                // VerifyCSVImportIsCorrectObj requires a POU for them just as for
                                // a program.
                                openLine = VerifyCSVImportIsCorrectObj(GvlColumn, selectedObject, projectHandle);
                            }
                            else if (lines[0] == "#GVL_Variables")
                            {
                                currentTable = GvlVariablesColumn;
                            }
                            else if (lines[0] == "#PROGRAM")
                            {
                                currentTable = "PROGRAM";
                                openLine = VerifyCSVImportIsCorrectObj("PROGRAM", selectedObject, projectHandle);
                            }
                            else if (lines[0] == "#PROGRAM_Variables")
                            {
                                currentTable = PouVariablesColumn;
                            }
                            else if (lines[0] == "#FUNCTION_BLOCK_Variables")
                            {
                                currentTable = FunctionBlockVariablesColumn;
                            }
                            else if (lines[0] == "#FUNCTION_BLOCK")
                            {
                                currentTable = FunctionBlockColumn;
                                openLine = VerifyCSVImportIsCorrectObj("PROGRAM", selectedObject, projectHandle);
                            }
                            else if (lines[0] == "#FUNCTION_Variables")
                            {
                                currentTable = FunctionVariablesColumn;
                            }
                            else if (lines[0] == "#FUNCTION")
                            {
                                currentTable = FunctionColumn;
                                openLine = VerifyCSVImportIsCorrectObj("PROGRAM", selectedObject, projectHandle);
                            }
                            else
                            {
                                currentTable = string.Empty;
                            }
                        }
                        else if (!string.IsNullOrEmpty(currentTable))
                        {
                            if (currentTable == GvlColumn || currentTable == "PROGRAM" || currentTable == FunctionBlockColumn
                                || currentTable == FunctionColumn)
                            {
                                // After trimming, an object row needs 2 cells for a GVL (Name,
                                // Attributes), 3 for PROGRAM and FUNCTION_BLOCK (plus Code) and 4
                                // for FUNCTION (plus Return). A short row throws on the
                                // single-object path.
                                if (currentTable == FunctionColumn)
                                {
                                    if ((lines.Length) < 4)
                                    {
                                        if (!menuProjectImport)
                                        {
                                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, linha, csvFileName));
                                        }

                                        // On the project-menu path the raw row is returned instead
                                        // of throwing. This ends the import before anything is
                                        // written.
                                        return line;
                                    }
                                }
                                else if (currentTable == GvlColumn)
                                {
                                    if ((lines.Length) < 2)
                                    {
                                        if (!menuProjectImport)
                                        {
                                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, linha, csvFileName));
                                        }

                                        return line;
                                    }
                                }
                                else
                                {
                                    if ((lines.Length) < 3)
                                    {
                                        if (!menuProjectImport)
                                        {
                                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, linha, csvFileName));
                                        }

                                        return line;
                                    }
                                }

                                // The folder prefix is cut out where it first occurs in the name.
                                // With the default empty folders, IndexOf gives 0 and Remove(0, 0)
                                // keeps the name. A non-empty folders value that does not occur in
                                // the name gives -1, and Remove then throws
                                // ArgumentOutOfRangeException, which the catch below does not
                                // handle.
                                Signature owner = new Signature
                                {
                                    Name = lines[0].Remove(lines[0].IndexOf(folders, StringComparison.Ordinal), folders.Length),
                                    Attributes = lines[1],
                                    Variables = new Dictionary<string, List<Variable>>()
                                };

                                if (!menuProjectImport)
                                {
                                    // Splitting on the backslash keeps the last path segment, so
                                    // "\Drives\Motor" becomes "Motor". This bare name is compared
                                    // with the object lookup below and with the first cell of the
                                    // variable rows.
                                    string[] arraydelimirer = ParseCsvRow('\\', owner.Name);
                                    var name = arraydelimirer[arraydelimirer.Length - 1];

                                    owner.Name = name;
                                }

                                signatures.Add(owner);
                                if (currentTable == FunctionColumn)
                                {
                                    // A trimmed FUNCTION row is Name;Attributes;Return;Code, so
                                    // Length - 2 is index 2, the Return cell.
                                    codeReturn = lines[lines.Length - 2];
                                }

                                // The code is the first cell that is not empty and whose text
                                // differs from the name, the attributes and the return type. For a
                                // PROGRAM row Name;Attributes;Code that is index 2.
                                if (currentTable != GvlColumn)
                                {
                                    foreach (string column in lines)
                                    {
                                        if (!string.IsNullOrEmpty(column) && column != lines[0] && !column.Equals(owner.Attributes) && !column.Equals(codeReturn))
                                        {
                                            fullCode = column;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (currentTable == GvlVariablesColumn || currentTable == PouVariablesColumn
                                || currentTable == FunctionBlockVariablesColumn || currentTable == FunctionVariablesColumn)
                            {
                                // A variable row must have all eight cells:
                                // SignatureName;Scope;Name;Address;Datatype;Initialization;Comment;Attributes.
                                // A short row follows the same throw-or-return rule as an object
                                // row.
                                if (lines.Length < 8)
                                {
                                    if (!menuProjectImport)
                                    {
                                        throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_RowAndColumnNotMatch, linha, csvFileName));
                                    }

                                    return line;
                                }

                                // A row with an empty Scope cell is dropped without a message.
                                // Scope is upper-cased with the invariant culture, so "var_input"
                                // and "VAR_INPUT" fall into the same group. Export writes an empty
                                // Scope when GetScope finds no flag, and such rows end up here.
                                if (!string.IsNullOrEmpty(lines[1]))
                                {
                                    Variable variable = new Variable
                                    {
                                        SignatureName = lines[0],
                                        Scope = lines[1].ToUpper(CultureInfo.InvariantCulture),
                                        Name = lines[2],
                                        Address = lines[3],
                                        DataType = lines[4],
                                        Initialization = lines[5],
                                        Comment = lines[6],
                                        Attributes = lines[7]
                                    };

                                    variables.Add(variable);
                                }
                            }
                        }
                    }
                }

                // objectFound records whether any signature resolved to the selected object.
                // fullDeclaration collects declaration lines and csvAttributes collects "{...}"
                // attribute lines; both are declared outside the loop.
                bool objectFound = false;

                List<string> fullDeclaration = new List<string>();
                string currentScope = string.Empty;
                List<string> csvAttributes = new List<string>();

                foreach (Signature signature in signatures)
                {
                    if (!isGvl)
                    {
                        // Finds a POU or GVL that has the signature's name. Only the selected
                        // object is written. A signature for any other object is skipped, and
                        // objectFound stays false, which triggers the not-found message at the end.
                        Guid[] guids = AP.Deps.ObjectMgr.GetAllObjects(projectHandle, signature.Name);
                        Guid selectedGuid = Guid.Empty;
                        foreach (Guid guid in guids)
                        {
                            IMetaObject tempObj = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, guid);
                            if (tempObj.Object is IPOUObject || tempObj.Object is IGVLObject)
                            {
                                selectedGuid = guid;
                            }
                        }

                        if (!(selectedGuid != Guid.Empty) || !(selectedGuid == selectedObject))
                        {
                            continue;
                        }

                        objectFound = true;
                    }

                    // Variables are linked to their signature by exact, case-sensitive name and
                    // grouped by scope, so each scope yields one block. A variable whose
                    // SignatureName matches no signature is never written.
                    foreach (Variable var in variables)
                    {
                        if (var.SignatureName == signature.Name)
                        {
                            if (!signature.Variables.ContainsKey(var.Scope))
                            {
                                List<Variable> vars = new List<Variable>();
                                signature.Variables.Add(var.Scope, vars);
                            }

                            signature.Variables[var.Scope].Add(var);
                        }
                    }

                    // Each line of the signature's Attributes cell becomes one braced line placed
                    // above the POU header. For example, attribute 'symbol' := 'readwrite' yields
                    // {attribute 'symbol' := 'readwrite'}.
                    string textStart = AttributeLeftBracket.ToString(CultureInfo.InvariantCulture);
                    string textEnd = AttributeRightBracket.ToString(CultureInfo.InvariantCulture);

                    csvAttributes.AddRange(FormatText(signature.Attributes, textStart, textEnd));

                    foreach (List<Variable> variablesInnerList in signature.Variables.Values)
                    {
                        foreach (Variable variable in variablesInnerList)
                        {
                            // A new scope opens a block headed by the scope text, and an END_VAR
                            // is written first when an earlier block is still open. The last block
                            // is closed after this loop, inside the branch for the object kind.
                            if (variable.Scope != currentScope)
                            {
                                if (!string.IsNullOrEmpty(currentScope))
                                {
                                    fullDeclaration.Add(EndVar);
                                }

                                fullDeclaration.Add(variable.Scope);
                                currentScope = variable.Scope;
                            }

                            // Each comment line becomes a tab-indented "//" line and each
                            // attribute line a tab-indented braced line, both placed above the
                            // declaration they belong to.
                            fullDeclaration.AddRange(FormatText(variable.Comment, "\t" + DoubleSlash, string.Empty));
                            fullDeclaration.AddRange(FormatText(variable.Attributes, "\t" + AttributeLeftBracket, AttributeRightBracket.ToString(CultureInfo.InvariantCulture)));

                            // The declaration is built from the name, an optional " AT " address,
                            // " : " with the type, and an optional " := " with the first
                            // initialization line. Example: Name x, Address %MW10, Datatype INT
                            // and Initialization 5 give "\tx AT %MW10 : INT := 5", and the ";" is
                            // added below.
                            string at = !string.IsNullOrEmpty(variable.Address) ? VariableAt + variable.Address : string.Empty;
                            List<string> varInitialization = FormatText(variable.Initialization, string.Empty, string.Empty);
                            string initialization = !string.IsNullOrEmpty(variable.Initialization) ? VariableInitialization + varInitialization.FirstOrDefault() : string.Empty;
                            fullDeclaration.Add(Tab + variable.Name + at + VariableColon + variable.DataType + initialization);

                            // Further initialization lines are appended as they are after the
                            // declaration, so the ";" lands on the last of them and ends a
                            // multi-line initializer.
                            if (varInitialization != null && varInitialization.Count > 1)
                            {
                                varInitialization.RemoveAt(0);
                                fullDeclaration.AddRange(varInitialization);
                            }

                            // fullDeclaration[Count - 1] is the last line added for this variable:
                            // either the declaration or its last initialization line.
                            fullDeclaration[fullDeclaration.Count - 1] += Delimiter;
                        }
                    }

                    // The object kind comes from the start of the content. IndexOf with start 1
                    // and a count equal to the word's length matches only when the word begins at
                    // index 1, right after the '#'. The tests run in the order PROGRAM,
                    // FUNCTION_BLOCK, FUNCTION, so "#FUNCTION_BLOCK" never reaches the FUNCTION
                    // test, and any other start is treated as a GVL.
                    if (csvContent.IndexOf("PROGRAM", 1, "PROGRAM".Length, StringComparison.Ordinal) != -1)
                    {
                        // The declaration is laid out as the braced attribute lines, then the
                        // "PROGRAM name" line, then the VAR blocks.
                        List<string> declarationPou = new List<string>();
                        foreach (string csvAttr in csvAttributes)
                        {
                            declarationPou.Add(csvAttr);
                        }

                        declarationPou.Add("PROGRAM " + signature.Name);

                        // With variables, the open block gets its END_VAR. With none, an empty VAR
                        // block is written so the declaration still contains a block.
                        if (signature.Variables.Count > 0)
                        {
                            fullDeclaration.Add(EndVar);
                        }

                        if (signature.Variables.Count == 0)
                        {
                            fullDeclaration.Add(BeginVar);
                            fullDeclaration.Add(EndVar);
                        }

                        foreach (string csvDeclaration in fullDeclaration)
                        {
                            declarationPou.Add(csvDeclaration);
                        }

                        // The object is first read to check its language and only then opened for
                        // modification, so a non-ST implementation throws before anything is
                        // changed.
                        IPOUObject pou = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, selectedObject).Object as IPOUObject;
                        if (pou.Implementation is ISTImplementationObject)
                        {
                            // The interface text is replaced whole by the joined declaration. The
                            // implementation is then emptied and fullCode inserted, so nothing of
                            // the old code remains, and SetObject stores the modified object.
                            pou = AP.Deps.ObjectMgr.GetObjectToModify(projectHandle, selectedObject).Object as IPOUObject;
                            (pou.Interface as ITextVarDeclObject).TextDocument.Text = string.Join(
                                                                                        CsvBreakLine,
                                                                                        declarationPou.ToArray());

                            int length = (pou.Implementation as ISTImplementationObject).TextDocument.Length;
                            (pou.Implementation as ISTImplementationObject).TextDocument.Remove(0, length);
                            (pou.Implementation as ISTImplementationObject).TextDocument.Insert(0, fullCode);
                            AP.Deps.ObjectMgr.SetObject(pou.MetaObject, true, null);
                        }
                        else
                        {
                            // The message names "POU" when currentTable starts with FUN or PRO,
                            // and otherwise the table name itself.
                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_LanguageNotSupported, (currentTable.Substring(0, 3) == "FUN" || currentTable.Substring(0, 3) == "PRO") ? "POU" : currentTable)));
                        }
                    }
                    else if (csvContent.IndexOf(FunctionBlockColumn, 1, FunctionBlockColumn.Length, StringComparison.Ordinal) != -1)
                    {
                        // The scan below compares whole lines with "VAR_INPUT", "VAR_OUTPUT" and
                        // "VAR", so only a scope text exactly equal to one of them counts as
                        // present. Missing kinds are added as empty blocks after the imported
                        // ones. Example: a function block with only VAR_INPUT rows gets that
                        // block, then VAR_OUTPUT/END_VAR and VAR/END_VAR.
                        bool hasInputVars = false;
                        bool hasOutputVars = false;
                        bool hasVars = false;

                        List<string> declarationFb = new List<string>();
                        foreach (string csvDeclaration in csvAttributes)
                        {
                            declarationFb.Add(csvDeclaration);
                        }

                        // Adding a char to a string inserts a space here, which gives a header
                        // such as "FUNCTION_BLOCK Motor".
                        declarationFb.Add(FunctionBlockColumn + ' ' + signature.Name);
                        foreach (string declaration in fullDeclaration)
                        {
                            if (declaration.Equals(BeginVarImput))
                            {
                                hasInputVars = true;
                            }
                            else if (declaration.Equals(BeginVarOutput))
                            {
                                hasOutputVars = true;
                            }
                            else if (declaration.Equals(BeginVar))
                            {
                                hasVars = true;
                            }
                        }

                        // END_VAR closes the last open block. With no variables nothing is open,
                        // and the three empty blocks added below make up the whole declaration.
                        if (signature.Variables.Count > 0)
                        {
                            fullDeclaration.Add(EndVar);
                        }

                        foreach (string csvFullDeclaration in fullDeclaration)
                        {
                            declarationFb.Add(csvFullDeclaration);
                        }

                        if (!hasInputVars)
                        {
                            declarationFb.Add(BeginVarImput);
                            declarationFb.Add(EndVar);
                        }

                        if (!hasOutputVars)
                        {
                            declarationFb.Add(BeginVarOutput);
                            declarationFb.Add(EndVar);
                        }

                        if (!hasVars)
                        {
                            declarationFb.Add(BeginVar);
                            declarationFb.Add(EndVar);
                        }

                        IPOUObject pou = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, selectedObject).Object as IPOUObject;
                        if (pou.Implementation is ISTImplementationObject)
                        {
                            pou = AP.Deps.ObjectMgr.GetObjectToModify(projectHandle, selectedObject).Object as IPOUObject;
                            (pou.Interface as ITextVarDeclObject).TextDocument.Text = string.Join(CsvBreakLine, declarationFb.ToArray());

                            int length = (pou.Implementation as ISTImplementationObject).TextDocument.Length;
                            (pou.Implementation as ISTImplementationObject).TextDocument.Remove(0, length);
                            (pou.Implementation as ISTImplementationObject).TextDocument.Insert(0, fullCode);
                            AP.Deps.ObjectMgr.SetObject(pou.MetaObject, true, null);
                        }
                        else
                        {
                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_LanguageNotSupported, (currentTable.Substring(0, 3) == "FUN" || currentTable.Substring(0, 3) == "PRO") ? "POU" : currentTable)));
                        }
                    }
                    else if (csvContent.IndexOf(FunctionColumn, 1, FunctionColumn.Length, StringComparison.Ordinal) != -1)
                    {
                        // The header line carries the return type from the Return cell, as in
                        // "FUNCTION Name : INT". A function gets empty VAR_INPUT and VAR blocks
                        // when they are missing, but no VAR_OUTPUT block.
                        List<string> declarationFunction = new List<string>();

                        foreach (string csvAttr in csvAttributes)
                        {
                            declarationFunction.Add(csvAttr);
                        }

                        declarationFunction.Add(FunctionColumn + ' ' + signature.Name + VariableColon + codeReturn);

                        bool hasInputVars = false;
                        bool hasVars = false;

                        foreach (string declaration in fullDeclaration)
                        {
                            if (declaration.Equals(BeginVarImput))
                            {
                                hasInputVars = true;
                            }
                            else if (declaration.Equals(BeginVar))
                            {
                                hasVars = true;
                            }
                        }

                        if (signature.Variables.Count > 0)
                        {
                            fullDeclaration.Add(EndVar);
                        }

                        foreach (string csvFullDeclaration in fullDeclaration)
                        {
                            declarationFunction.Add(csvFullDeclaration);
                        }

                        if (!hasInputVars)
                        {
                            declarationFunction.Add(BeginVarImput);
                            declarationFunction.Add(EndVar);
                        }

                        if (!hasVars)
                        {
                            declarationFunction.Add(BeginVar);
                            declarationFunction.Add(EndVar);
                        }

                        IPOUObject pou = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, selectedObject).Object as IPOUObject;

                        if (pou.Implementation is ISTImplementationObject)
                        {
                            pou = AP.Deps.ObjectMgr.GetObjectToModify(projectHandle, selectedObject).Object as IPOUObject;
                            (pou.Interface as ITextVarDeclObject).TextDocument.Text = string.Join(CsvBreakLine, declarationFunction.ToArray());

                            int length = (pou.Implementation as ISTImplementationObject).TextDocument.Length;
                            (pou.Implementation as ISTImplementationObject).TextDocument.Remove(0, length);
                            (pou.Implementation as ISTImplementationObject).TextDocument.Insert(0, fullCode);
                            AP.Deps.ObjectMgr.SetObject(pou.MetaObject, true, null);
                        }
                        else
                        {
                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_LanguageNotSupported, (currentTable.Substring(0, 3) == "FUN" || currentTable.Substring(0, 3) == "PRO") ? "POU" : currentTable)));
                        }
                    }
                    else
                    {
                        // A GVL has no header line: its declaration is the braced attribute lines
                        // followed by the blocks, with an empty VAR_GLOBAL block when there are no
                        // variables. Only the interface text is replaced in this branch.
                        List<string> declarationGVL = new List<string>();
                        foreach (string csvAttr in csvAttributes)
                        {
                            declarationGVL.Add(csvAttr);
                        }

                        if (signature.Variables.Count > 0)
                        {
                            fullDeclaration.Add(EndVar);
                        }

                        if (signature.Variables.Count == 0)
                        {
                            fullDeclaration.Add(GvlBeginVar);
                            fullDeclaration.Add(EndVar);
                        }

                        foreach (string csvDeclaration in fullDeclaration)
                        {
                            declarationGVL.Add(csvDeclaration);
                        }

                        IGVLObject gvl = AP.Deps.ObjectMgr.GetObjectToModify(projectHandle, selectedObject).Object as IGVLObject;
                        (gvl.Interface as ITextVarDeclObject).TextDocument.Text = string.Join(CsvBreakLine, declarationGVL.ToArray());
                        AP.Deps.ObjectMgr.SetObject(gvl.MetaObject, true, null);
                    }

                    // Because isGvl stays false, the loop stops after the first signature that
                    // resolved to the selected object and was written. Later signatures are not
                    // processed.
                    if (!isGvl)
                    {
                        break;
                    }
                }

                // If no signature resolved to the selected object, ImportCommand_GvlNotFound is
                // thrown, using the same POU-or-table name as the messages above.
                if (!objectFound)
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, string.Format(CultureInfo.InvariantCulture, Strings.ImportCommand_GvlNotFound, (currentTable.Substring(0, 3) == "FUN" || currentTable.Substring(0, 3) == "PRO") ? "POU" : currentTable), csvFileName));
                }
            }
            catch (InvalidDataException ex)
            {
                // Only InvalidDataException is caught. Its message is shown as an error and also
                // returned, while any other exception propagates to the caller.
                AP.Deps.Engine.MessageService.Error(ex.Message);
                msgResult = ex.Message;
            }

            return msgResult;
        }

        /// <summary>
        /// POU, GVL Variables or Attributes Export
        /// </summary>
        /// <param name="projectHandle">The project handle</param>
        /// <param name="selectedObject">ELREVIA object selected</param>
        /// <param name="folders">Folders name</param>
        /// <param name="menuProjectImport">Project Menu on bar information</param>
        /// <returns>String of export</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static string Export(int projectHandle, Guid selectedObject, string folders = "", bool menuProjectImport = false)
        {
            // The selected object's signature is read from the precompile context of the active
            // application. If the project, the language model manager or the context is missing,
            // the method returns an empty string without a message.
            IProject project = AP.Deps.Engine.Projects.GetProjectByHandle(projectHandle);
            ILanguageModelManager17 lmManager = AP.Deps.LanguageModelMgr as ILanguageModelManager17;

            if (project != null && lmManager != null)
            {
                IPreCompileContext preCompileContext = lmManager.GetPrecompileContext(project.ActiveApplication);
                if (preCompileContext != null)
                {
                    List<string> finalContent = new List<string>();
                    List<Signature> signatures = new List<Signature>();
                    List<Variable> variables = new List<Variable>();
                    ISignature selectedSignature = preCompileContext.GetSignature(selectedObject);

                    // Any signature message whose severity text is "Error" cancels the export with
                    // ExportCommand_GvlCanceled.
                    bool errorInGlobalCode = false;
                    foreach (IMessage message in selectedSignature.Messages)
                    {
                        if (message.Severity.ToString() == "Error")
                        {
                            errorInGlobalCode = true;
                        }
                    }

                    if (!errorInGlobalCode)
                    {
                        Signature owner = new Signature();
                        owner.Variables = new Dictionary<string, List<Variable>>();
                        owner.Name = selectedSignature.OrgName;
                        // Signature mode of FormatAttribute also appends the signature's non-error
                        // messages, as lines such as "warning 'text'".
                        owner.Attributes = FormatAttribute(new Variable() as IVariable, selectedSignature, false);

                        signatures.Add(owner);

                        // Outside the project menu the folder prefix is taken from the project
                        // tree and replaces the folders argument. On the menu path the caller's
                        // value is used as given.
                        if (!menuProjectImport)
                        {
                            folders = GetFolderNameToObject(selectedObject, projectHandle);
                        }

                        // One row is built per variable in selectedSignature.All, in that order. A
                        // null Address or Initial becomes an empty cell, and Type is written
                        // through ToString.
                        foreach (IVariable selectedVariable in selectedSignature.All)
                        {
                            Variable signatureVariable = new Variable();
                            signatureVariable.Scope = GetScope(selectedVariable);
                            signatureVariable.Name = selectedVariable.OrgName;
                            signatureVariable.Address = selectedVariable.Address == null ? string.Empty : selectedVariable.Address.ToString();
                            signatureVariable.DataType = selectedVariable.Type.ToString();
                            signatureVariable.Initialization = selectedVariable.Initial == null ? string.Empty : selectedVariable.Initial.ToString();
                            // Variables declared in the object's own source have a non-empty
                            // source guid. The function and function-block branch below writes
                            // only rows whose guid is empty or the object's own guid.
                            signatureVariable.SourcePositionGuid = selectedVariable.SourcePosition.ObjectGuid;

                            // Comments are escaped the same way as code: "\r\n" becomes "\n",
                            // quotes are doubled, and the whole text is quoted. Example: say "hi"
                            // becomes "say ""hi""" with the outer quotes, which ParseCsvRow reads
                            // back as say "hi".
                            string comment = string.Empty;
                            if (selectedVariable.Comment != null)
                            {
                                comment = selectedVariable.Comment.ToString().Replace(CsvBreakLine, BreakLine).Replace("\"", "\"\"");
                                comment = "\"" + comment + "\"";
                            }

                            signatureVariable.Comment = comment;

                            signatureVariable.Attributes = FormatAttribute(
                                selectedVariable,
                                new Signature() as ISignature,
                                true);
                            // SignatureName is the bare object name without folders, while the
                            // object row carries folders + name. Import matches variable rows to
                            // their object by this first cell.
                            signatureVariable.SignatureName = owner.Name;

                            variables.Add(signatureVariable);
                        }

                        // These checks run after all rows are built. "none" stops the export with
                        // ExportCommand_NoContentToExport, and a non-GVL whose implementation is
                        // not structured text stops it with ExportCommand_LanguageNotSupported;
                        // both return an empty string.
                        if (selectedSignature.POUType.ToString() == "none")
                        {
                            AP.Deps.Engine.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Strings.ExportCommand_NoContentToExport, selectedSignature.Name));
                            return string.Empty;
                        }

                        if (selectedSignature.POUType.ToString() != VarGlobal
                            && !((AP.Deps.ObjectMgr.GetObjectToRead(AP.Deps.Engine.Projects.PrimaryProject.Handle,
                            selectedSignature.ObjectGuid).Object as IPOUObject).Implementation is ISTImplementationObject))
                        {
                            AP.Deps.Engine.MessageService.Error(Strings.ExportCommand_LanguageNotSupported);
                            return string.Empty;
                        }

                        // PROGRAM and GVL share one layout. Example for a program Main in folder
                        // F: "#PROGRAM;Attributes;Code;", then "\F\Main;" with the attributes and
                        // code cells, then
                        // "#PROGRAM_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;",
                        // then one row per variable. A GVL leaves out the Code column.
                        if (selectedSignature.POUType.ToString() == Program
                            ||
                            selectedSignature.POUType.ToString() == VarGlobal)
                        {
                            finalContent.Add("#" + (
                            selectedSignature.POUType.ToString()
                            ==
                            Program
                            ? "PROGRAM"
                            : GvlColumn
                            ) +
                            ";Attributes" + (selectedSignature.POUType.ToString() == Program ? ";Code" : string.Empty) + ";");

                            string code = string.Empty;

                            if (selectedSignature.POUType.ToString() == Program)
                            {
                                code = GetPOUCode(selectedSignature);
                            }

                            // signatures holds only the owner built above, so exactly one object
                            // row is written.
                            foreach (Signature signature in signatures)
                            {
                                finalContent.Add(folders + signature.Name + ";" + signature.Attributes + (selectedSignature.POUType.ToString() == Program ? ";" + code : string.Empty));
                            }

                            finalContent.Add("#" + (
                            selectedSignature.POUType.ToString()
                            ==
                            Program
                            ? PouVariablesColumn
                            : GvlVariablesColumn
                            ) + ";Scope;Name;Address;Datatype;Initialization;Comment;Attributes;");

                            foreach (Variable variable in variables)
                            {
                                // Variable rows carry eight cells without a trailing ";", while
                                // the header rows end with one.
                                finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                            }

                            // Rows are joined with "\r\n" and no break follows the last row.
                            return string.Join(CsvBreakLine, finalContent.ToArray());
                        }
                        else
                        {
                            // Function blocks use the FUNCTION_BLOCK layout without a Return
                            // column. Every other POU type that gets this far uses the FUNCTION
                            // layout with one. The Return cell is the type of Outputs[0].
                            finalContent.Add("#" + (selectedSignature.POUType.ToString() == FunctionBlock ? FunctionBlockColumn : FunctionColumn) + ";Attributes" + (selectedSignature.POUType.ToString() == FunctionBlock ? string.Empty : ";Return") + ";Code;");

                            string code = GetPOUCode(selectedSignature);

                            foreach (Signature signature in signatures)
                            {
                                finalContent.Add(folders + signature.Name + ";" + signature.Attributes + (selectedSignature.POUType.ToString() == FunctionBlock ? string.Empty : ";" + selectedSignature.Outputs[0].Type.ToString()) + ";" + code);
                            }

                            finalContent.Add("#" + (selectedSignature.POUType.ToString() == FunctionBlock ? FunctionBlockVariablesColumn : FunctionVariablesColumn) + ";Scope;Name;Address;Datatype;Initialization;Comment;Attributes;");

                            foreach (Variable variable in variables)
                            {
                                // Each variable is written once for every list (Outputs, Inputs,
                                // InOuts, Statics, Temps, Locals) that holds a member of the same
                                // name, so rows follow the order of All rather than the order of
                                // the lists. For a "Function" the Outputs list is not consulted,
                                // and a variable that matches no list is not written.
                                if (variable.SourcePositionGuid == Guid.Empty || variable.SourcePositionGuid == selectedSignature.ObjectGuid)
                                {
                                    if (selectedSignature.Outputs.Length != 0)
                                    {
                                        if (selectedSignature.POUType.ToString() != "Function")
                                        {
                                            for (int i = 0; i < selectedSignature.Outputs.Length; i++)
                                            {
                                                if (variable.Name == selectedSignature.Outputs[i].OrgName)
                                                {
                                                    finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                                                }
                                            }
                                        }
                                    }

                                    if (selectedSignature.Inputs.Length != 0)
                                    {
                                        for (int i = 0; i < selectedSignature.Inputs.Length; i++)
                                        {
                                            if (variable.Name.Equals(selectedSignature.Inputs[i].OrgName))
                                            {
                                                finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                                            }
                                        }
                                    }

                                    if (selectedSignature.InOuts.Length != 0)
                                    {
                                        for (int i = 0; i < selectedSignature.InOuts.Length; i++)
                                        {
                                            if (variable.Name.Equals(selectedSignature.InOuts[i].OrgName))
                                            {
                                                finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                                            }
                                        }
                                    }

                                    if (selectedSignature.Statics.Length != 0)
                                    {
                                        for (int i = 0; i < selectedSignature.Statics.Length; i++)
                                        {
                                            if (variable.Name.Equals(selectedSignature.Statics[i].OrgName))
                                            {
                                                finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                                            }
                                        }
                                    }

                                    if (selectedSignature.Temps.Length != 0)
                                    {
                                        for (int i = 0; i < selectedSignature.Temps.Length; i++)
                                        {
                                            if (variable.Name.Equals(selectedSignature.Temps[i].OrgName))
                                            {
                                                finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                                            }
                                        }
                                    }

                                    if (selectedSignature.Locals.Length != 0)
                                    {
                                        for (int i = 0; i < selectedSignature.Locals.Length; i++)
                                        {
                                            if (variable.Name == selectedSignature.Locals[i].OrgName)
                                            {
                                                finalContent.Add(variable.SignatureName + ";" + variable.Scope + ";" + variable.Name + ";" + variable.Address + ";" + variable.DataType + ";" + variable.Initialization + ";" + variable.Comment + ";" + variable.Attributes);
                                            }
                                        }
                                    }
                                }
                            }

                            return string.Join(CsvBreakLine, finalContent.ToArray());
                        }
                    }

                    // Reached only when the signature carried an error message, because every
                    // other path inside that block returns.
                    AP.Deps.Engine.MessageService.Error(string.Format(CultureInfo.InvariantCulture, Strings.ExportCommand_GvlCanceled, selectedSignature.Name));
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Verify if the CSV Type is the same of the current ELREVIA Object Type
        /// </summary>
        /// <param name="currentObjectCSVType">Current ObjectCSV Type</param>
        /// <param name="selectedObject">ELREVIA object selected</param>
        /// <param name="projectHandle">The project handle</param>
        /// <returns>Return True if is correct. Otherwise, False</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static bool VerifyCSVImportIsCorrectObj(string currentObjectCSVType, Guid selectedObject, int projectHandle)
        {
            // The check goes by the loaded object's type alone: "GVL" needs an IGVLObject, and any
            // other text needs an IPOUObject.
            bool isCorrect = true;
            if (currentObjectCSVType.Equals(GvlColumn))
            {
                IGVLObject gvl = AP.Deps.ObjectMgr.GetObjectToRead(
                    projectHandle, selectedObject).Object as IGVLObject;

                if (gvl == null)
                {
                    isCorrect = false;
                }
            }
            else
            {
                IPOUObject pou = AP.Deps.ObjectMgr.GetObjectToRead(
                    projectHandle, selectedObject).Object as IPOUObject;

                if (pou == null)
                {
                    isCorrect = false;
                }
            }

            return isCorrect;
        }

        /// <summary>
        /// Filter CSV content to the POU or GVL
        /// </summary>
        /// <param name="csvContent">CSV Content to be filtered</param>
        /// <param name="selectedObject">ELREVIA object selected</param>
        /// <param name="projectHandle">The project handle</param>
        /// <param name="csvFileName">csv file name</param>
        /// <returns>Return the content csv filtered</returns>
        private static string GetCSVContentForSelectObjct(string csvContent, Guid selectedObject, int projectHandle, string csvFileName)
        {
            // Rebuilds a smaller table holding only the selected object's rows. Each header is
            // recreated in canonical form rather than copied from the file.
            List<string> linhas = new List<string>(csvContent.Split(
                new[] { CsvBreakLine }, StringSplitOptions.RemoveEmptyEntries));
            string returnContent = string.Empty;
            IMetaObject meta = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, selectedObject);
            IObject obj = meta.Object;
            string currentTable = string.Empty;
            // variablesHeader is appended to "#" + currentTable, so after a FUNCTION_BLOCK object
            // row the variables header reads "#FUNCTION_BLOCK_Variables;Scope;...;Attributes;".
            string variablesHeader = "_Variables;Scope;Name;Address;Datatype;Initialization;Comment;Attributes;";
            string cPouHeader = string.Empty;
            const string pouHeader = ";Attributes;Code;";
            const string functionHeader = ";Attributes;Return;Code;";
            const string gvl_Header = ";Attributes;";
            foreach (string line in linhas)
            {
                string[] lines = ParseCsvRow(Delimiter[0], line);
                if (lines != null && lines[0].Length > 0)
                {
                    if (lines[0][0] == '#')
                    {
                        // A POU accepts the four POU tags and a GVL only the two GVL tags.
                        // Recognised header rows are consumed with continue and their text is not
                        // copied. An object that is neither a POU nor a GVL throws
                        // ImportCommand_GvlNotFound.
                        if (obj is IPOUObject)
                        {
                            string pouHeaderTemp = lines[0];

                            if (pouHeaderTemp == "#PROGRAM")
                            {
                                // cPouHeader holds the header to emit when a matching object row
                                // follows, for example "#PROGRAM;Attributes;Code;" or
                                // "#FUNCTION;Attributes;Return;Code;".
                                cPouHeader = pouHeaderTemp + pouHeader;
                                pouHeaderTemp = pouHeaderTemp.Replace("#", string.Empty);
                                currentTable = pouHeaderTemp;
                                continue;
                            }
                            else if (pouHeaderTemp == "#FUNCTION_BLOCK")
                            {
                                cPouHeader = pouHeaderTemp + pouHeader;
                                pouHeaderTemp = pouHeaderTemp.Replace("#", string.Empty);
                                currentTable = pouHeaderTemp;
                                continue;
                            }
                            else if (pouHeaderTemp == "#FUNCTION")
                            {
                                cPouHeader = pouHeaderTemp + functionHeader;
                                pouHeaderTemp = pouHeaderTemp.Replace("#", string.Empty);
                                currentTable = pouHeaderTemp;
                                continue;
                            }
                            else if (pouHeaderTemp == "#PROGRAM_Variables" || pouHeaderTemp == "#FUNCTION_BLOCK_Variables" || pouHeaderTemp == "#FUNCTION_Variables")
                            {
                                pouHeaderTemp = pouHeaderTemp.Replace("#", string.Empty);
                                currentTable = pouHeaderTemp;
                                continue;
                            }
                        }
                        else if (obj is IGVLObject)
                        {
                            string gvlHeaderTemp = lines[0];
                            if (gvlHeaderTemp == "#GVL")
                            {
                                cPouHeader = gvlHeaderTemp + gvl_Header;
                                gvlHeaderTemp = gvlHeaderTemp.Replace("#", string.Empty);
                                currentTable = gvlHeaderTemp;
                                continue;
                            }
                            else if (gvlHeaderTemp == "#GVL_Variables")
                            {
                                gvlHeaderTemp = gvlHeaderTemp.Replace("#", string.Empty);
                                currentTable = gvlHeaderTemp;
                                continue;
                            }
                        }
                        else
                        {
                            throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, string.Format(CultureInfo.CurrentCulture, Strings.ImportCommand_GvlNotFound, (currentTable.Substring(0, 3) == "FUN" || currentTable.Substring(0, 3) == "PRO") ? "POU" : currentTable), csvFileName));
                        }
                    }

                    // An object row matches when the last backslash segment of its first cell
                    // equals the object's name, ignoring case under the invariant culture.
                    // Example: object Motor and row "\Drives\Motor;..." produce
                    // "#FUNCTION_BLOCK;Attributes;Code;", the row itself and
                    // "#FUNCTION_BLOCK_Variables;Scope;...;", each followed by "\r\n".
                    if (currentTable == GvlColumn || currentTable == "PROGRAM" || currentTable == FunctionBlockColumn
                        || currentTable == FunctionColumn || currentTable == GvlColumn)
                    {
                        string name = ParseCsvRow(Delimiter[0], line)[0];
                        string[] arraydelimirer = ParseCsvRow('\\', name);
                        var nameSymboll = arraydelimirer[arraydelimirer.Length - 1];

                        if (meta.Name.ToUpper(CultureInfo.InvariantCulture) == nameSymboll.ToUpper(CultureInfo.InvariantCulture))
                        {
                            returnContent = returnContent + cPouHeader + CsvBreakLine;
                            returnContent = returnContent + line + CsvBreakLine;
                            returnContent = returnContent + ("#" + currentTable) + variablesHeader + CsvBreakLine;
                        }
                    }
                    else if (currentTable == GvlVariablesColumn || currentTable == PouVariablesColumn || currentTable == FunctionBlockVariablesColumn
                        || currentTable == FunctionVariablesColumn)
                    {
                        // Variable rows match the same way by their first cell, the SignatureName.
                        // Rows are kept in file order, so the result starts with the object header
                        // that Import's kind test reads at index 1.
                        string name = ParseCsvRow(Delimiter[0], line)[0];
                        string[] arraydelimirer = ParseCsvRow('\\', name);
                        var nameSymboll = arraydelimirer[arraydelimirer.Length - 1];

                        if (meta.Name.ToUpper(CultureInfo.InvariantCulture) == nameSymboll.ToUpper(CultureInfo.InvariantCulture))
                        {
                            returnContent = returnContent + line + CsvBreakLine;
                        }
                    }
                }
            }

            return returnContent;
        }

        /// <summary>
        /// Format the text to be shown in the export file
        /// </summary>
        /// <param name="text">text to be formatted</param>
        /// <param name="start">start of the text</param>
        /// <param name="end">end of the text</param>
        /// <returns>Returns the formatted text</returns>
        private static List<string> FormatText(string text, string start, string end)
        {
            // Splits on "\n" only, drops empty pieces and wraps each piece in start and end.
            // Example: "a\n\nb" with start "\t//" gives "\t//a" and "\t//b". An empty text gives
            // an empty list.
            return text.Split(new[] { BreakLine }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => start + s + end).ToList();
        }

        /// <summary>
        /// Gets the folder to each object/pou selected
        /// </summary>
        /// <param name="objGuid">Object guid</param>
        /// <param name="projectHandle">Handle of the project</param>
        /// <returns>Return the folder string to each object/pou selected</returns>
        private static string GetFolderNameToObject(Guid objGuid, int projectHandle)
        {
            // The folder path is built only when the object's direct parent node is a folder. The
            // appended backslash separates the path from the object name in the exported row.
            string folders = string.Empty;
            IMetaObject meta = AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objGuid);
            IProjectStructure projectTreeMgr = AP.Deps.ObjectMgr.GetProjectStructure(projectHandle);
            IPSNode parent = projectTreeMgr.FindNode(meta.ObjectGuid, true);

            if (parent.ParentNode.IsFolder)
            {
                folders = CommonRoutines.GetFolderOfPOUandGvl(parent, projectHandle, string.Empty) + "\\";
            }

            // Contains the folder path with a trailing backslash, such as "\F1\F2\", or an empty
            // string when the object's parent is not a folder. Import later splits names on the
            // backslash and keeps only the last segment.
            return folders;
        }

        /// <summary>
        /// Removes any empty positions from the CSV line read
        /// </summary>
        /// <param name="lines">Array of lines</param>
        /// <param name="currentTable">Current Table to be worked</param>
        /// <returns>An array with the lines after remove the empty positions</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static string[] RemoveEmptyPositions(string[] lines, string currentTable)
        {
            // Object and variable rows are cut to their column count by setting the extra cells to
            // null, and the final loop then copies every non-null cell. Example: the GVL row
            // "\F\G;attrs;" parses to three cells, the third empty; Clear nulls it, and two cells
            // remain.
            List<string> newArray = new List<string>();
            if (string.IsNullOrEmpty(currentTable))
            {
                foreach (string item in lines)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        newArray.Add(item);
                    }
                }
            }
            else if (currentTable.Equals(GvlColumn))
            {
                // The column counts are 2 for GVL, 3 for PROGRAM and FUNCTION_BLOCK, 4 for
                // FUNCTION and 8 for the variables tables in the last branch.
                if (lines.Length > 2)
                {
                    Array.Clear(lines, 2, lines.Length - 2);
                }
            }
            else if (currentTable.Equals("PROGRAM") || currentTable.Equals(FunctionBlockColumn))
            {
                if (lines.Length > 3)
                {
                    Array.Clear(lines, 3, lines.Length - 3);
                }
            }
            else if (currentTable.Equals(FunctionColumn))
            {
                if (lines.Length > 4)
                {
                    Array.Clear(lines, 4, lines.Length - 4);
                }
            }
            else
            {
                if (lines.Length > 8)
                {
                    Array.Clear(lines, 8, lines.Length - 8);
                }
            }

            // Array.Clear sets string cells to null, which lets this loop tell dropped cells from
            // empty cells inside the kept range; empty cells stay as empty strings.
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] != null)
                {
                    newArray.Add(lines[i]);
                }
            }

            return newArray.ToArray();
        }

        /// <summary>
        /// Format the POU/GVL Attributes
        /// </summary>
        /// <param name="variable">The variable to access the attributes</param>
        /// <param name="signature">The signature to access the attributes</param>
        /// <param name="isVariable">Flag to informa the attributes is from a Variable</param>
        /// <returns>Return the attributes formatted</returns>
        private static string FormatAttribute(IVariable variable, ISignature signature, bool isVariable)
        {
            // Builds one text of attribute lines joined by "\n" and wrapped in quotes. The
            // attributes come from the variable when isVariable is true, and otherwise from the
            // signature.
            string formatedAttributes = string.Empty;
            string[] selectedAttributes = null;

            if (isVariable && variable != null)
            {
                selectedAttributes = variable.Attributes;
            }
            else if (!isVariable && signature != null)
            {
                var attributes = new List<string>();
                for (var index = 0; index < signature.Attributes.Length; index++)
                {
                    // The signature attribute named "subsequent" is never exported.
                    if (signature.Attributes[index] != "subsequent")
                    {
                        attributes.Add(signature.Attributes[index]);
                    }
                }

                selectedAttributes = attributes.ToArray();
            }
            else
            {
                // Returns an empty string when the source that isVariable selects is null.
                return formatedAttributes;
            }

            if (selectedAttributes != null && selectedAttributes.Length != 0)
            {
                /* {attribute 'VAR_CONSTANT'}
                {attribute 'DISABLE_INTERFACE_ACCESS'}
                {attribute 'symbol' := 'readwrite'} */
                for (int i = 0; i < selectedAttributes.Length; i++)
                {
                    // Entries equal to NormalComment are skipped. An attribute with a value gives,
                    // for name symbol and value readwrite, "attribute 'symbol' := 'readwrite'".
                    // One without a value gives, for qualified_only, "attribute 'qualified_only'".
                    // On import, FormatText wraps each line in braces.
                    if (selectedAttributes[i] != NormalComment)
                    {
                        if (!string.IsNullOrEmpty(formatedAttributes))
                        {
                            formatedAttributes += BreakLine;
                        }

                        if (isVariable)
                        {
                            if (string.IsNullOrEmpty(variable.GetAttributeValue(selectedAttributes[i])))
                            {
                                // Removing " := '{1}'" from AttributeFormat leaves "attribute
                                // '{0}'".
                                formatedAttributes += string.Format(CultureInfo.InvariantCulture, AttributeFormat.Replace(" := '{1}'", string.Empty), selectedAttributes[i]);
                            }
                            else
                            {
                                formatedAttributes += string.Format(CultureInfo.InvariantCulture, AttributeFormat, selectedAttributes[i], variable.GetAttributeValue(selectedAttributes[i]));
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(signature.GetAttributeValue(selectedAttributes[i])))
                            {
                                formatedAttributes += string.Format(CultureInfo.InvariantCulture, AttributeFormat.Replace(" := '{1}'", string.Empty), selectedAttributes[i]);
                            }
                            else
                            {
                                formatedAttributes += string.Format(CultureInfo.InvariantCulture, AttributeFormat, selectedAttributes[i], signature.GetAttributeValue(selectedAttributes[i]));
                            }
                        }
                    }
                }
            }

            // Messages are added whenever a signature is passed, whatever isVariable is. Each
            // non-error message becomes its severity name and its quoted text, for example warning
            // 'text'. A "\n" is added before every message once text exists; the empty lines this
            // can leave are dropped by FormatText on import.
            if (signature != null && signature.Messages != null)
            {
                foreach (IMessage message in signature.Messages)
                {
                    if (!string.IsNullOrEmpty(formatedAttributes))
                    {
                        formatedAttributes += BreakLine;
                    }

                    if (message.Severity.ToString() != "Error")
                    {
                        formatedAttributes += string.Format(CultureInfo.InvariantCulture, "{0} '{1}'", GetSeverityTypeToSignatureMessages(message.Severity.ToString()), message.Text);
                    }
                }
            }

            if (!string.IsNullOrEmpty(formatedAttributes))
            {
                // The quotes make ParseCsvRow keep ";" and line breaks inside the cell.
                formatedAttributes = "\"" + formatedAttributes + "\"";
            }

            return formatedAttributes;
        }

        /// <summary>
        /// Severity Type to Signature Messages
        /// </summary>
        /// <param name="severity">Severity type</param>
        /// <returns>Return the text of Severity</returns>
        private static string GetSeverityTypeToSignatureMessages(string severity)
        {
            // Maps three severity names to lowercase words; any other name is returned unchanged.
            if (severity == "Information")
            {
                return "info";
            }

            if (severity == "Text")
            {
                return "text";
            }

            if (severity == "Warning")
            {
                return "warning";
            }

            return severity;
        }

        /// <summary>
        /// Parse the CSV content to each row
        /// </summary>
        /// <param name="delimiter">String to be delimiter(e.g.: ';')</param>
        /// <param name="input">Full content</param>
        /// <returns>Array with strings to each row</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private static string[] ParseCsvRow(char delimiter, string input)
        {
            // Reads the row one character at a time. A quote at the start of a cell opens a quoted
            // cell, in which delimiters are kept as text and "" stands for one quote. Example:
            // a;"b;c";"x""y" gives a, b;c and x"y. The last cell is added at the end of input, so
            // a trailing delimiter yields a final empty cell and the result always has at least
            // one cell.
            List<string> allData = new List<string>();
            string value = string.Empty;
            bool inColumn = false;
            var sb = new StringBuilder();
            int index = -1;
            while (true)
            {
                index++;
                if (index >= input.Length)
                {
                    // The final cell is added once the index passes the end of the input.
                    allData.Add(sb.ToString());
                    sb = null;
                    break;
                }

                value = input.Substring(index, 1);
                if (value == "\"")
                {
                    if (sb.Length == 0 && !inColumn)
                    {
                        inColumn = true;
                    }
                    else
                    {
                        // The character after a quote is consumed here. A second quote becomes a
                        // literal quote, the delimiter ends a quoted cell, and at the end of input
                        // nothing is read.
                        if (index + 1 < input.Length)
                        {
                            value = input.Substring(index += 1, 1);
                        }
                        else
                        {
                            value = string.Empty;
                        }

                        if (value == "\"")
                        {
                            sb.Append("\"");
                        }
                        else if (value.Equals(delimiter.ToString()) & inColumn)
                        {
                            allData.Add(sb.ToString());
                            sb.Clear();
                            inColumn = false;
                        }
                    }
                }
                else if (value.Equals(delimiter.ToString()) && !inColumn)
                {
                    // An unquoted delimiter ends the current cell. Inside a quoted cell the
                    // delimiter falls through to the append below.
                    allData.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(value);
                }
            }

            return allData.ToArray();
        }

        /// <summary>
        /// Returns the code without variable declarations of a POU
        /// </summary>
        /// <param name="selectedSignature">POU signature</param>
        /// <returns>Returns a string that contains the code of a POU</returns>
        private static string GetPOUCode(ISignature selectedSignature)
        {
            // Reads the POU from the primary project and takes its text when the implementation is
            // structured text. For any other implementation the result is just two quote
            // characters, an empty quoted cell.
            string codeContent = string.Empty;
            IPOUObject ipou = AP.Deps.ObjectMgr.GetObjectToRead(
                    AP.Deps.Engine.Projects.PrimaryProject.Handle,
                    selectedSignature.ObjectGuid).Object as IPOUObject;

            if (ipou.Implementation is ISTImplementationObject)
            {
                string text = (ipou.Implementation as ISTImplementationObject).TextDocument.Text;
                codeContent = text;
            }

            // As for comments, line breaks are reduced to "\n" and quotes are doubled, so that
            // the code can be wrapped in quotes and the import reads its quotes back.
            codeContent = codeContent.Replace(CsvBreakLine, BreakLine).Replace("\"", "\"\"");
            string var = "\"";
            codeContent = var + codeContent + var;

            return codeContent;
        }

        /// <summary>
        /// Returns the variable scope
        /// </summary>
        /// <param name="variable">variable to get the scope</param>
        /// <returns>Returns a string with the scope</returns>
        private static string GetScope(IVariable variable)
        {
            // The first irregular flag found set gives the base scope. Each access flag that is
            // set then adds a space and its upper-cased name. With no flag set the scope is empty,
            // and Import drops rows with an empty Scope cell.
            string scope = string.Empty;
            // Both maps are rebuilt on each call. The irregular map sends flags to
            // VarDeclarationScope names, or to the VAR_EXTERNAL, VAR_ACCESS and VAR_CONFIG texts.
            Dictionary<VarFlag, string> irregularScope = new Dictionary<VarFlag, string>()
            {
                { VarFlag.Input, VarDeclarationScope.VarInput.ToString() },
                { VarFlag.Retain, VarDeclarationScope.VarRetain.ToString() },
                { VarFlag.Output, VarDeclarationScope.VarOutput.ToString() },
                { VarFlag.InOut, VarDeclarationScope.VarInOut.ToString() },
                { VarFlag.Temp, VarDeclarationScope.VarTemp.ToString() },
                { VarFlag.Strategy, VarDeclarationScope.VarStrategy.ToString() },
                { VarFlag.GlobalInvisible, VarDeclarationScope.VarGlobalInvisible.ToString() },
                { VarFlag.External, ScopeVarExternal },
                { VarFlag.AccessVar, ScopeVarAccess },
                { VarFlag.EnvVar, ScopeVarConfig },
            };

            foreach (VarFlag type in irregularScope.Keys)
            {
                if (variable.GetFlag(type))
                {
                    // Only one base scope is kept, even when several irregular flags are set.
                    scope = irregularScope[type];
                    break;
                }
            }

            Dictionary<VarFlag, string> regularScope = new Dictionary<VarFlag, string>()
            {
                { VarFlag.Public, " " + VarDeclarationFlags.Public.ToString().ToUpperInvariant() },
                { VarFlag.Protected, " " + VarDeclarationFlags.Protected.ToString().ToUpperInvariant() },
                { VarFlag.Internal, " " + VarDeclarationFlags.Internal.ToString().ToUpperInvariant() },
            };

            // Example: a variable with only the Public flag gets " " plus the upper-cased Public
            // name, so its scope text starts with a space.
            foreach (VarFlag type in regularScope.Keys)
            {
                if (variable.GetFlag(type))
                {
                    scope += regularScope[type];
                }
            }

            return scope;
        }
    }
}
