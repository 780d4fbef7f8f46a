using System.IO;

using PELTELOR.ElreVia.CodeSpy.Common;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	/// <summary>
	/// Implementiert eine <c>CompareCompileInfoController</c>
	/// </summary>
    internal sealed class CompareCompileInfoController : AbstractCodeSpyController,ICompareCompileInfoViewListener
	{
        readonly ICompareCompileInfoModelListener _compareCompileInfoModelListener;
        CompareCompileInfoModelSummary _tableModelSummary;
        CompareCompileInfoModelAggregated _tableModelAggregated;
        CompareCompileInfoModelMissing _tableModelMissing1;
        CompareCompileInfoModelMissing _tableModelMissing2;
        CompareCompileInfoModelChanged _tableModelChanged;
        NodesChangedComparison _compconcomp; 

        #region Constructors (1) 

        /// <summary>
        /// Table models stay null until one of the ReadFiles overloads runs; Sort and Export on a
        /// null model would then fail.
        /// </summary>
        internal CompareCompileInfoController(ICompareCompileInfoModelListener compareCompileInfoModelListener) {
            _compareCompileInfoModelListener = compareCompileInfoModelListener;
        }

        #endregion Constructors 
		/// <summary>
		/// Erzeugt ein neues TableModel der geaenderten Bausteine aus der vorhandenen
		/// NodesChangedComparison und weist es dem Listener zu.
		/// </summary>
        private void UpdateChangedTable() {
            // Does nothing before the first comparison, so toggling the checkbox early leaves the
            // table unchanged.
            if (null == _compconcomp){ return;}
            _tableModelChanged = new CompareCompileInfoModelChanged(this);
            // The checkbox state is read at every rebuild, so re-running this method reflects a
            // changed checkbox.
            bool dumpImplicits = this._compareCompileInfoModelListener.GetChangedTabImplicitCheckboxState();
            _compconcomp.GetChangedCPOUsTableModel(_tableModelChanged,dumpImplicits);
            this._compareCompileInfoModelListener.SetTableModel(_tableModelChanged,EEditorPosition.Changed);
        }


        #region ICompareCompileInfoController Member (4) 
        /// <summary>
        /// Liest die übergebene Files, deserialisiert die jeweiligen 
        /// <c>CompileContexts</c> und ruft 
        /// <see cref="Compare"/> auf.
        /// </summary>
        /// <param name="staFileArray"></param>
        public void ReadFiles(string[] staFileArray) {
            // These models are replaced again inside Compare, so they matter only if loading below
            // throws.
            _tableModelSummary = new CompareCompileInfoModelSummary(this);
            _tableModelAggregated = new CompareCompileInfoModelAggregated(this);
            _tableModelMissing1 = new CompareCompileInfoModelMissing(this);
            _tableModelMissing2 = new CompareCompileInfoModelMissing(this);
            _tableModelChanged = new CompareCompileInfoModelChanged(this);
            
            // Expects at least two paths; index 0 is the current build, index 1 the older one.
            ILMCompiledApplicationSet cc1 = 
                APEnvironment.LMServiceProvider.LMPouSetPersistenceService.LoadFromFile(staFileArray[0]);
            ILMCompiledApplicationSet cc2 = 
                APEnvironment.LMServiceProvider.LMPouSetPersistenceService.LoadFromFile(staFileArray[1]);

            string nameCurrent    = Path.GetFileNameWithoutExtension(staFileArray[0]);
            string fileCompileContextOld = Path.GetFileNameWithoutExtension(staFileArray[1]);
            // Here the first loaded file goes first, while the other overload passes the old file
            // first, so the side of each column depends on the entry point.
            this.Compare(cc1, cc2, nameCurrent, fileCompileContextOld);
        }
        /// <summary>
        /// Liest die übergebene Files, deserialisiert die jeweiligen 
        /// <c>CompileContexts</c> und ruft 
        /// <see cref="Compare"/> auf.
        /// </summary>
        /// <param name="lmpouCurrent">current pousset</param>
        /// <param name="nameCurrent">name des aktuellen compilecontext dateiname</param>
        /// <param name="fileCompileContextOld">name des zu vergleichenden alten compilecontext dateiname</param>
        public void ReadFiles(ILMCompiledApplicationSet lmpouCurrent, string nameCurrent, string fileCompileContextOld) {
            _tableModelSummary = new CompareCompileInfoModelSummary(this);
            _tableModelAggregated = new CompareCompileInfoModelAggregated(this);
            _tableModelMissing1 = new CompareCompileInfoModelMissing(this);
            _tableModelMissing2 = new CompareCompileInfoModelMissing(this);
            _tableModelChanged = new CompareCompileInfoModelChanged(this);

            // Only the old build is loaded from disk; the current one is passed in already loaded.
            ILMCompiledApplicationSet cc1 = 
                APEnvironment.LMServiceProvider.LMPouSetPersistenceService.LoadFromFile(fileCompileContextOld);
            string nameOld = Path.GetFileNameWithoutExtension(fileCompileContextOld);
            this.Compare(cc1, lmpouCurrent, nameOld, nameCurrent);
        }

        /// <summary>
        /// Vergleicht die übergebenen <c>CompileContext</c>-Paare, 
        /// erzeugt die TableModels gemäß der Inhalte und ruft
        /// <see cref="ICompareCompileInfoModelListener.SetTableModel"/> 
        /// auf.
        /// </summary>
        /// <param name="cc1">Das referenzierende <c>CompileContext</c></param>
        /// <param name="cc2">Das referenzierte <c>CompileContext</c></param>
        /// <param name="fileName1">Diese Datei wurde evt als Quelle für cc1 benutzt </param>
        /// <param name="fileName2">Diese Datei wurde evt als Quelle für cc2 benutzt</param>
        private void Compare(ILMCompiledApplicationSet cc1, ILMCompiledApplicationSet cc2, string fileName1, string fileName2) {
            // Each comparison starts with empty models so no rows from a previous run remain.
            _tableModelSummary = new CompareCompileInfoModelSummary(this);
            _tableModelAggregated = new CompareCompileInfoModelAggregated(this);
            _tableModelMissing1 = new CompareCompileInfoModelMissing(this);
            _tableModelMissing2 = new CompareCompileInfoModelMissing(this);
            _tableModelChanged = new CompareCompileInfoModelChanged(this);

            CompileContextComparison cc = new CompileContextComparison(cc1,fileName1,cc2,fileName2);
            // Must run before the Dump calls below, which read the dictionaries and lists it
            // fills.
            cc.Compare();
            _compconcomp = new NodesChangedComparison(cc1,cc2,fileName1,fileName2);
            _compconcomp.Compare();
            // The changed table is published first; the other tables follow in the order of the
            // calls below.
            UpdateChangedTable();


            cc.DumpGlobalComparisons(_tableModelSummary);
            this._compareCompileInfoModelListener.SetTableModel(_tableModelSummary,EEditorPosition.Summary);
            
            cc.DumpNotFoundCompiledPous(1,_tableModelMissing1);
            this._compareCompileInfoModelListener.SetTableModel(_tableModelMissing1,EEditorPosition.Missing1);
            
            cc.DumpNotFoundCompiledPous(2,_tableModelMissing2);
            this._compareCompileInfoModelListener.SetTableModel(_tableModelMissing2,EEditorPosition.Missing2);

            cc.DumpAggregatedCodeSizeSums(_tableModelAggregated);
            this._compareCompileInfoModelListener.SetTableModel(_tableModelAggregated,EEditorPosition.Aggregated);
        }
        /// <summary>
        /// Veranlasst die Sortierung der im Parameter hMajorId angegebenen Collection
        /// anhand der Spalte iWhichColumn. In Abhängigkeit der Konstante iWhichTable wird
        /// nur ein bestimmtes <c>TableModel</c> sortiert 
        /// </summary>
        /// <param name="iWhichColumn">Die vom Benutzer angeforderte Spalte. Die Sortierung erfolgt 
        /// aufsteigend, bei jedem Aufruf dieser Methode wird die Sortierreihenfolge umgekehrt</param>
        /// <param name="eWhichTable">Die Konstante <c>EEditorPosition</c> bestimmt, welches TableModel
        /// sortiert wird</param>
        public void Sort(int iWhichColumn, EEditorPosition eWhichTable) {
            // Summary is not sortable here; other positions are ignored.
            switch (eWhichTable){
                case EEditorPosition.Aggregated:
                    _tableModelAggregated.SortByColumn(iWhichColumn);
                    break;
                case EEditorPosition.Missing1:
                    _tableModelMissing1.SortByColumn(iWhichColumn);
                    break;
                case EEditorPosition.Missing2:
                    _tableModelMissing2.SortByColumn(iWhichColumn);
                    break;
                case EEditorPosition.Changed:
                    _tableModelChanged.SortByColumn(iWhichColumn);
                    break;
            }
    }
        /// <summary>
        /// Veranlasst den Export des TableModels in die angegebene Datei im CSV-Format
        /// Der Inhalt des angegebenen TableModel wird in Abhängigkeit von 
        /// der Konstante <paramref name="eWhichTableModel"/> festgelegt.
        /// </summary>
        /// <param name="stFilePath">Der Dateipfad der Datei, in die das TableModel</param>
        /// <param name="eWhichTableModel">Gibt an, welches TableModel in die Datei 
        /// geschrieben wird</param>
        public void Export(string stFilePath, EEditorPosition eWhichTableModel) {
            AbstractSortableExportableTableModel exportedModel = null;
            switch (eWhichTableModel){
                case EEditorPosition.Aggregated:
                    exportedModel = _tableModelAggregated;
                    break;
                case EEditorPosition.Missing1:
                    exportedModel = _tableModelMissing1;
                    break;
                case EEditorPosition.Missing2:
                    exportedModel = _tableModelMissing2;
                    break;
                case EEditorPosition.Summary:
                    exportedModel = _tableModelSummary;
                    break;
                case EEditorPosition.Changed:
                    exportedModel = _tableModelChanged;
                    break;
            }
            // An unknown position exports nothing and writes no file.
            if (null != exportedModel) {
                Export(exportedModel, stFilePath);
            }
        }

        /// <summary>
        /// Aktualisiert den angegebenen Table
        /// </summary>
        /// <param name="eWhichTable"></param>
        public void UpdateTableModel(EEditorPosition eWhichTable) {
            // Only the changed table can be rebuilt; it depends on the implicit checkbox state.
            switch (eWhichTable) {
                case EEditorPosition.Changed:
                    this.UpdateChangedTable();
                    break;
            }
        }
        #endregion ICompareCompileInfoController Member 
    }
}
