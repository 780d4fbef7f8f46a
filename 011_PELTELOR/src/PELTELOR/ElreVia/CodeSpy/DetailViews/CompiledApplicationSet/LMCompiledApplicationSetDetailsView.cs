/*
 * A tabbed user control shows the details of a compiled application set. The constructor builds a
 * controller and passes it this view. The view hands KindOf, ShowDetails and Represents to that
 * controller. The controller then pushes results back through the Show* methods, which fill the
 * tab text boxes, and through SetTableModel, which fills the memory settings tab. SetGapNodes
 * reads the context that SetTableModel stores, so it must run after it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    public partial class LMCompiledApplicationSetDetailsView : ContextMenuSupportingCodeSpyView, IView,
        ILMPouSetDetailsView, ILMCompiledApplicationSetDetailsModelListener, ISegmentsControlListener
    {
        /// <summary>
        /// These stay empty until SetCaptionAndDescription runs, so Caption and Description return
        /// empty strings before then.
        /// </summary>
        String _stCaption = ""; //the caption that the view has in the views window
        String _stDescription = ""; //the description that the view has

        private ILMCompiledApplicationSetDetailsViewListener _lmCompiledApplicationSetDetailsViewListener;

        public LMCompiledApplicationSetDetailsView()
        {
            InitializeComponent();
            // The controls are built first, so they exist before the controller gets a reference
            // to this view that it can call back through.
            _lmCompiledApplicationSetDetailsViewListener = new LMCompiledApplicationSetDetailsController(this);
        }

        public Icon LargeIcon
        {
            // The large icon is the same icon as the small one.
            get { return SmallIcon; }
        }

        public string Caption
        {
            get { return _stCaption; }
        }

        public string Description
        {
            get { return _stDescription; }
        }

        public Icon SmallIcon
        {
            get { return PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon(Utils.ICON_LANGUAGEMODEL); }
        }


        public void SetCaptionAndDescription(string stCaption, string stDescription)
        {
            _stCaption = stCaption;
            _stDescription = stDescription;
            // Both fields are set before the frame is told to update, so it reads the new caption
            // and description.
            APEnvironment.Engine.Frame.UpdateCaption(this);
        }

        #region ILMPouSetDetailsView-Members

        /// <summary>
        /// The property is write-only and only passes the value to the controller.
        /// </summary>
        public ELMPouSetsType KindOf
        {
            set 
            {
                this._lmCompiledApplicationSetDetailsViewListener.KindOf = value;
            }
        }


        public void ShowDetails(ILMPouSet lmPouSet)
        {
            _lmCompiledApplicationSetDetailsViewListener.ShowDetails(lmPouSet);
        }

        public bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet)
        {
            return _lmCompiledApplicationSetDetailsViewListener.Represents(gdApplication, eWhichPouSet);
        }
        
        #endregion

        #region ILMCompiledApplicationSetDetailsModelListener-Members

        public void ShowStatistics(String stDetails)
        {
            _tbStatistics.Text = stDetails;
        }

        public void ShowMisc(String stDetails)
        {
            _tbMisc.Text = stDetails;
        }

        public void ShowTaskReferences(String stDetails)
        {
            _tbReferences.Text = stDetails;
        }

        public void ShowFbMulitpleInstance(String stDetails)
        {
            _tbFbMulitpleInstance.Text = stDetails;
        }

        public void ShowPOUCalledMost(String stDetails)
        {
            _tbPOUsCalledMore.Text = stDetails;
        }

        public void ShowSignOnlineChange(String stDetails)
        {
            _tbSignOnlineChange.Text = stDetails;
        }

        public void ShowDownloadedPOUs(String stDetails)
        {
            _tbDownloadedPOUs.Text = stDetails;
        }

        /// <summary>
        /// This is null until SetTableModel runs, and SetGapNodes depends on it being set.
        /// </summary>
        MemorySettingsContext _memSettingsContext = null;

        public void SetTableModel(MemorySettingsContext context)
        {
            _memSettingsContext = context;

            // With zero or fewer segments, the split container with both tables is hidden. The
            // segment size and retain flag below are still filled in.
            if (context.SegmentsCount <= 0)
            {
                _memSettignsSplitContainer.Visible = false;
            }
            else
            {
                _memSettignsSplitContainer.Visible = true;
                
                _memSettingsSegments.SetTableModel(context.SegmentsTableModel);
                
                // The view registers itself as the listener of the segments table.
                _memSettingsSegments.SetListener(this);

                // The gaps table stays hidden until SetGapNodes gets gap nodes for a segment.
                _memSettingsGaps.SetVisible(false);
            }

            _tbSegmentSize.Text = context.DataSegmentSize.ToString();
            // The designer sets AutoCheck to false on this check box, so user clicks do not change
            // it; its state comes only from the context.
            _cbRetainInOwn.Checked = context.RetainInOwnSegment;
        }

        public void SetGapNodes(int iIndex)
        {
            List<GapsNode> gapNodeList = _memSettingsContext.GetGapsNodes(iIndex);

            // A null list hides the gaps table. Otherwise each call builds a new table model, so
            // an index with three gap nodes gives a fresh model with those three nodes.
            if (gapNodeList == null)
            {
                _memSettingsGaps.SetVisible(false);
            }
            else
            {
                MemSettingsGapsTableModel gapsTableModel = new MemSettingsGapsTableModel();
                foreach (GapsNode node in gapNodeList)
                {
                    gapsTableModel.AddNode(node);
                }
                _memSettingsGaps.SetVisible(true);
                _memSettingsGaps.SetTableModel(gapsTableModel);
            }
        }

        #endregion
    }
}
