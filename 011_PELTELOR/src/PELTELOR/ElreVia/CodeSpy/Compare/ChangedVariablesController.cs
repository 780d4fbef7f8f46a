/*
 * Builds a table model holding one node per changed variable of a signature and passes it to the
 * view. Later Sort and Export calls act on the most recently built model. They do nothing until a
 * model has been built.
 */
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// The View retrieves a new ChangedSignature Model and calls DetermineTableModel
    /// </summary>
    internal class ChangedVariablesController : AbstractCodeSpyController, IChangedVariablesViewListener
    {
        #region Fields

        private IChangedVariablesModelListener _view;        
        private CompareCompileInfoModelChangedVariables _model;

        #endregion

        #region Constructor

        internal ChangedVariablesController(IChangedVariablesModelListener view)
        {            
            _view = view;
        }
        #endregion
      
        #region IChangedVariablesViewListener Members     

        /// <summary>
        /// IChangedVariablesViewListener interface method
        /// This method builds the table model and passes it to the view via DisplayModel
        /// </summary>
        public void DetermineTableModel(ChangedSignature changedSignature)
        {            
            // With no changed variables, nothing is shown and any earlier model stays in place for
            // Sort and Export.
            if (changedSignature.ChangedVariablesExist)
            {
                _model = new CompareCompileInfoModelChangedVariables();
                foreach (ChangedVar var in changedSignature.ChangedVariables)
                {                        
                    _model.AddNode(var, _model);
                }
                _view.DisplayModel(_model);
            }
        }

        public void Sort(int whichTable)
        {            
            // _model is null until DetermineTableModel has built one, so sorting before that is
            // ignored.
            if (_model != null)
            {
                _model.SortByColumn(whichTable);             
            }
        }

        public void Export(string filePath)
        {
            // A blank or whitespace-only path skips the export.
            if (_model != null && !string.IsNullOrWhiteSpace(filePath))
                Export(_model, filePath);
        }
        #endregion

    }

}
