/*
 * Controller behind the precompile set details view. ShowDetails counts the set's signatures by
 * POU type into a fresh statistics table. It then sends that table, the source-library flag, the
 * namespace and the application guid to the model listener. It also remembers the application guid
 * and the kind given through KindOf, which Represents compares, and keeps the table model for Sort
 * and Export.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Nodes;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.TableModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet
{
    /// <summary>
    /// Controller of the precompile set details view: counts the set's signatures by their kind
    /// and passes the set's namespace, source-library flag and application to the view.
    /// </summary>
    internal class LMPreCompileSetDetailsController : ILMPreCompileSetDetailsViewListener
    {
        /// <summary>
        /// The view that owns this controller; it receives the table and the detail lines.
        /// </summary>
        private readonly ILMPreCompileSetDetailsModelListener _modelListener;
        private StatisticsTableModel _statisticsTableModel;
        private Guid _gdApplication;
        private ELMPouSetsType _eLMPouSetsType;

        internal LMPreCompileSetDetailsController(ILMPreCompileSetDetailsModelListener modelListener)
        {
            _modelListener = modelListener;
        }

        public ELMPouSetsType KindOf
        {
            set { _eLMPouSetsType = value; }
        }

        public void ShowDetails(ILMPouSet lmPouSet)
        {
            // A null set leaves the stored state and the view unchanged.
            if (lmPouSet == null)
                return;
            _gdApplication = lmPouSet.ApplicationGuid;
            _statisticsTableModel = new StatisticsTableModel();
            // A null signature list counts as empty. For example, four signatures of two POU
            // types, three of one and one of the other, give two rows with counts 3 and 1, ordered
            // by type name.
            foreach (var group in (lmPouSet.AllSignatures ?? new ISignature[0]).GroupBy(s => s.POUType.ToString()).OrderBy(g => g.Key))
                _statisticsTableModel.AddNode(new StatisticsNode(group.Key, group.Count(), Utils.ICON_LANGUAGEMODEL));
            _modelListener.SetTableModel(_statisticsTableModel, EEditorPosition.Statistics);
            _modelListener.SetVisible(EEditorPosition.Statistics, true);

            // Only an ILMPreCompileSet has a namespace; any other pou set shows an empty one.
            ILMPreCompileSet lmPreCompileSet = lmPouSet as ILMPreCompileSet;
            // The view appends one line per call, so this order sets the text order: source
            // library, namespace, application.
            _modelListener.ShowSourceLibrary(Utils.IsSourceLibrary(lmPreCompileSet));
            _modelListener.ShowNamespace(lmPreCompileSet != null ? lmPreCompileSet.Namespace : string.Empty);
            _modelListener.ShowApplicationGuid(_gdApplication.ToString());
            _modelListener.SetVisible(EEditorPosition.Misc, true);
        }

        public bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet)
        {
            // Both values must match. Before any ShowDetails, the stored guid is Guid.Empty.
            return _gdApplication == gdApplication && _eLMPouSetsType == eWhichPouSet;
        }

        public void Sort(int iWhichColumn, EEditorPosition eWhichTable)
        {
            // The call is ignored for other tables or before a model exists.
            if (eWhichTable == EEditorPosition.Statistics && _statisticsTableModel != null)
                _statisticsTableModel.SortByColumn(iWhichColumn);
        }

        public void Export(string stFilePath, EEditorPosition eWhichTableModel)
        {
            if (eWhichTableModel != EEditorPosition.Statistics || _statisticsTableModel == null)
                return;
            // Writes the columns and then the nodes, separated by semicolons. This StreamWriter
            // constructor overwrites an existing file.
            using (StreamWriter sw = new StreamWriter(stFilePath))
            {
                _statisticsTableModel.ExportColumns(sw, ";");
                _statisticsTableModel.ExportNodes(sw, ";");
            }
        }
    }
}
