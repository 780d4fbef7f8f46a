/*
 * Displays one compiled signature or POU in a WinForms control with tabs for ST code, language
 * model text, a misc table, the virtual function table with its location, breakpoints and a flow
 * graph image. The constructor creates a SignatureDetailsController as the
 * ISignatureDetailsViewListener and gives it this view. User actions go to that listener: checkbox
 * changes, column clicks, cross-reference requests, export and saving the graph. Content arrives
 * through the public Show and Set methods. Tabs are added or removed at runtime through
 * SetVisible. On dispose the listener is released before the base control.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	/// <summary>
	/// SignatureDetailsView shows details about one signature.
	/// Details about the ST code, the language model, the disassembled code as well as a 
	/// control flow graph are shown in separate tabs.
	/// Subviews are shown in each tab.
	/// </summary>
	[DebuggerDisplay("SignatureDetailsView {_stDescription}")]
    public class SignatureDetailsView : ContextMenuSupportingCodeSpyView, IView, ISignatureDetailsView, IDetailsView, ISignatureDetailsModelListener
	{
		TabControl					_tabControl;
		TabPage						_tpSTCode;
		TabPage						_tpLanguageModel;
		TabPage						_tpMisc;
        TabPage                     _tpVftable;
		/// <summary>
		/// Set only by SetCaptionAndDescription and read back through Caption and Description. The
		/// DebuggerDisplay attribute also shows the description.
		/// </summary>
		String						_stCaption;
		String						_stDescription;
		TreeTableView				_ttvMisc;
		GroupBox					_gbLocation;
		Label						_lblArea;
		TextBox						_tbArea;
		TextBox						_tbOffset;
		Label						_lblOffset;
        TreeTableView               _ttvVftable;
        TabPage                     _tpBreakpoints;
        TreeTableView		        _ttvBreakpoints;
        /// <summary>
        /// Each ST checkbox feeds exactly one ESTDisplayOptions flag in RebuildSTCode.
        /// </summary>
        CheckBox                    _cbSTCRC;
        CheckBox                    _cbSTLocation;
        CheckBox                    _cbSTID;
        CheckBox                    _cbSTSize;
        STTextArea                  _tbSTTextArea;
        CheckBox                    _cbSTLibrary;
        private CheckBox            _cbSTDisassembly;
        STTextArea                  _xmlTextArea;    
        private TabPage             _tpControlFlow;
        private PictureBox          _pbControlFlowImage;
        private FlowLayoutPanel     _flowLayoutPanel1;
        private ZoomControl         _zoomControl;
        private TextBox             _tbFlowGraphNotAvailable;
        private Button              _btnSaveControlFlowGraph;
        /// <summary>
        /// The controller that does the view's work; every data request and user action in this
        /// class is forwarded to it.
        /// </summary>
        private ISignatureDetailsViewListener   _signatureDetailsViewListener;

        /// <summary>
        /// Ctor
        /// </summary>
        public SignatureDetailsView()
		{
			// The controls must exist before the next two calls attach menus and handlers to them,
			// and before the controller receives this view.
			InitializeComponent();
            createTextBoxContextMenu();
            // Puts the base class's export item into the breakpoints table's context menu.
            CreateContextMenu(GetExportContextMenuItem(), _ttvBreakpoints);
            _signatureDetailsViewListener = new SignatureDetailsController(this);
        }

        /// <summary>
        /// Gives the ST text box a menu with a single cross-references item. It also hooks
        /// MouseDown so that a right click without a selection moves the selection start to the
        /// clicked character before the menu opens.
        /// </summary>
        private void createTextBoxContextMenu()
        {
            // Context menu for _tbSTTextArea
            ContextMenu contextMenu = new ContextMenu();
            MenuItem showCrossReferences = new MenuItem(Strings.MenuItemShowCrossReferences);
            showCrossReferences.Click += new EventHandler(OnShowCrossReferences);
            contextMenu.MenuItems.Add(showCrossReferences);
            _tbSTTextArea.UnderlyingTextBox.ContextMenu = contextMenu;
            _tbSTTextArea.UnderlyingTextBox.MouseDown += new MouseEventHandler(OnRightClickSetSelectionStart);
        }

        /// <summary>
        /// See base class
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
		{
            // The listener is released while the child controls still exist; the base Dispose runs
            // afterwards.
            _signatureDetailsViewListener.Dispose(this);
            base.Dispose(disposing);
		}

		#region Component Designer generated code
		
		/// <summary>
		/// Builds the six tab pages in the order ST Code, LanguageModel, Misc, Virtual Function
		/// Table, Breakpoints and Flow Graph. Every ST checkbox starts checked except Show
		/// Disassembly. Each checkbox's CheckStateChanged event goes to STCheckboxOnClick, and
		/// column clicks on the breakpoints table go to ttvBreakpoints_OnColumnClick.
		/// </summary>
		private void InitializeComponent()
		{
            this._ttvMisc = new TreeTableView();
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tpSTCode = new System.Windows.Forms.TabPage();
            this._cbSTDisassembly = new System.Windows.Forms.CheckBox();
            this._tbSTTextArea = new PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STTextArea();
            this._cbSTLibrary = new System.Windows.Forms.CheckBox();
            this._cbSTCRC = new System.Windows.Forms.CheckBox();
            this._cbSTLocation = new System.Windows.Forms.CheckBox();
            this._cbSTID = new System.Windows.Forms.CheckBox();
            this._cbSTSize = new System.Windows.Forms.CheckBox();
            this._tpLanguageModel = new System.Windows.Forms.TabPage();
            this._xmlTextArea = new PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STTextArea();
            this._tpMisc = new System.Windows.Forms.TabPage();
            this._tpVftable = new System.Windows.Forms.TabPage();
            this._ttvVftable = new TreeTableView();
            this._gbLocation = new System.Windows.Forms.GroupBox();
            this._tbOffset = new System.Windows.Forms.TextBox();
            this._lblOffset = new System.Windows.Forms.Label();
            this._tbArea = new System.Windows.Forms.TextBox();
            this._lblArea = new System.Windows.Forms.Label();
            this._tpBreakpoints = new System.Windows.Forms.TabPage();
            this._ttvBreakpoints = new TreeTableView();
            this._tpControlFlow = new System.Windows.Forms.TabPage();
            this._btnSaveControlFlowGraph = new System.Windows.Forms.Button();
            this._zoomControl = new ZoomControl();
            this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._tbFlowGraphNotAvailable = new System.Windows.Forms.TextBox();
            this._pbControlFlowImage = new System.Windows.Forms.PictureBox();
            this._tabControl.SuspendLayout();
            this._tpSTCode.SuspendLayout();
            this._tpLanguageModel.SuspendLayout();
            this._tpMisc.SuspendLayout();
            this._tpVftable.SuspendLayout();
            this._gbLocation.SuspendLayout();
            this._tpBreakpoints.SuspendLayout();
            this._tpControlFlow.SuspendLayout();
            this._flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pbControlFlowImage)).BeginInit();
            this.SuspendLayout();
            // 
            // _ttvMisc
            // 
            this._ttvMisc.AllowColumnReorder = false;
            this._ttvMisc.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._ttvMisc.AutoRestoreSelection = false;
            this._ttvMisc.BackColor = System.Drawing.SystemColors.Window;
            this._ttvMisc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvMisc.DoNotShrinkColumnsAutomatically = false;
            this._ttvMisc.ForceFocusOnClick = true;
            this._ttvMisc.GridLines = true;
            this._ttvMisc.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvMisc.ImmediateEdit = true;
            this._ttvMisc.Indent = 30;
            this._ttvMisc.KeepColumnWidthsAdjusted = true;
            this._ttvMisc.Location = new System.Drawing.Point(0, 4);
            this._ttvMisc.Margin = new System.Windows.Forms.Padding(4);
            this._ttvMisc.Model = null;
            this._ttvMisc.MultiSelect = false;
            this._ttvMisc.Name = "_ttvMisc";
            this._ttvMisc.NoSearchStrings = false;
            this._ttvMisc.OnlyWhenFocused = false;
            this._ttvMisc.OpenEditOnDblClk = true;
            this._ttvMisc.ReadOnly = false;
            this._ttvMisc.Scrollable = true;
            this._ttvMisc.ShowLines = true;
            this._ttvMisc.ShowPlusMinus = true;
            this._ttvMisc.ShowRootLines = true;
            this._ttvMisc.Size = new System.Drawing.Size(907, 406);
            this._ttvMisc.SmallImageList = null;
            this._ttvMisc.TabIndex = 7;
            this._ttvMisc.ToggleOnDblClk = false;
            // 
            // _tabControl
            // 
            this._tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._tabControl.Controls.Add(this._tpSTCode);
            this._tabControl.Controls.Add(this._tpLanguageModel);
            this._tabControl.Controls.Add(this._tpMisc);
            this._tabControl.Controls.Add(this._tpVftable);
            this._tabControl.Controls.Add(this._tpBreakpoints);
            this._tabControl.Controls.Add(this._tpControlFlow);
            this._tabControl.Location = new System.Drawing.Point(4, 4);
            this._tabControl.Margin = new System.Windows.Forms.Padding(4);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(917, 458);
            this._tabControl.TabIndex = 1;
            // 
            // _tpSTCode
            // 
            this._tpSTCode.Controls.Add(this._cbSTDisassembly);
            this._tpSTCode.Controls.Add(this._tbSTTextArea);
            this._tpSTCode.Controls.Add(this._cbSTLibrary);
            this._tpSTCode.Controls.Add(this._cbSTCRC);
            this._tpSTCode.Controls.Add(this._cbSTLocation);
            this._tpSTCode.Controls.Add(this._cbSTID);
            this._tpSTCode.Controls.Add(this._cbSTSize);
            this._tpSTCode.Location = new System.Drawing.Point(4, 25);
            this._tpSTCode.Margin = new System.Windows.Forms.Padding(4);
            this._tpSTCode.Name = "_tpSTCode";
            this._tpSTCode.Padding = new System.Windows.Forms.Padding(4);
            this._tpSTCode.Size = new System.Drawing.Size(909, 429);
            this._tpSTCode.TabIndex = 0;
            this._tpSTCode.Text = "ST Code";
            this._tpSTCode.UseVisualStyleBackColor = true;
            // 
            // _cbSTDisassembly
            // 
            this._cbSTDisassembly.AutoSize = true;
            this._cbSTDisassembly.Location = new System.Drawing.Point(665, 5);
            this._cbSTDisassembly.Margin = new System.Windows.Forms.Padding(4);
            this._cbSTDisassembly.Name = "_cbSTDisassembly";
            this._cbSTDisassembly.Size = new System.Drawing.Size(147, 21);
            this._cbSTDisassembly.TabIndex = 8;
            this._cbSTDisassembly.Text = "Show Disassembly";
            this._cbSTDisassembly.UseVisualStyleBackColor = true;
            this._cbSTDisassembly.CheckStateChanged += new System.EventHandler(this.STCheckboxOnClick);
            // 
            // _tbSTTextArea
            // 
            this._tbSTTextArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tbSTTextArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tbSTTextArea.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbSTTextArea.Location = new System.Drawing.Point(0, 33);
            this._tbSTTextArea.Margin = new System.Windows.Forms.Padding(4);
            this._tbSTTextArea.Name = "_tbSTTextArea";
            this._tbSTTextArea.Size = new System.Drawing.Size(906, 392);
            this._tbSTTextArea.TabIndex = 7;
            // 
            // _cbSTLibrary
            // 
            this._cbSTLibrary.AutoSize = true;
            this._cbSTLibrary.Checked = true;
            this._cbSTLibrary.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbSTLibrary.Location = new System.Drawing.Point(541, 5);
            this._cbSTLibrary.Margin = new System.Windows.Forms.Padding(4);
            this._cbSTLibrary.Name = "_cbSTLibrary";
            this._cbSTLibrary.Size = new System.Drawing.Size(112, 21);
            this._cbSTLibrary.TabIndex = 6;
            this._cbSTLibrary.Text = "Show Library";
            this._cbSTLibrary.UseVisualStyleBackColor = true;
            this._cbSTLibrary.CheckStateChanged += new System.EventHandler(this.STCheckboxOnClick);
            // 
            // _cbSTCRC
            // 
            this._cbSTCRC.AutoSize = true;
            this._cbSTCRC.Checked = true;
            this._cbSTCRC.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbSTCRC.Location = new System.Drawing.Point(429, 5);
            this._cbSTCRC.Margin = new System.Windows.Forms.Padding(4);
            this._cbSTCRC.Name = "_cbSTCRC";
            this._cbSTCRC.Size = new System.Drawing.Size(96, 21);
            this._cbSTCRC.TabIndex = 5;
            this._cbSTCRC.Text = "Show CRC";
            this._cbSTCRC.UseVisualStyleBackColor = true;
            this._cbSTCRC.CheckStateChanged += new System.EventHandler(this.STCheckboxOnClick);
            // 
            // _cbSTLocation
            // 
            this._cbSTLocation.AutoSize = true;
            this._cbSTLocation.Checked = true;
            this._cbSTLocation.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbSTLocation.Location = new System.Drawing.Point(292, 5);
            this._cbSTLocation.Margin = new System.Windows.Forms.Padding(4);
            this._cbSTLocation.Name = "_cbSTLocation";
            this._cbSTLocation.Size = new System.Drawing.Size(122, 21);
            this._cbSTLocation.TabIndex = 4;
            this._cbSTLocation.Text = "Show Location";
            this._cbSTLocation.UseVisualStyleBackColor = true;
            this._cbSTLocation.CheckStateChanged += new System.EventHandler(this.STCheckboxOnClick);
            // 
            // _cbSTID
            // 
            this._cbSTID.AutoSize = true;
            this._cbSTID.Checked = true;
            this._cbSTID.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbSTID.Location = new System.Drawing.Point(188, 5);
            this._cbSTID.Margin = new System.Windows.Forms.Padding(4);
            this._cbSTID.Name = "_cbSTID";
            this._cbSTID.Size = new System.Drawing.Size(88, 21);
            this._cbSTID.TabIndex = 3;
            this._cbSTID.Text = "Show IDs";
            this._cbSTID.UseVisualStyleBackColor = true;
            this._cbSTID.CheckStateChanged += new System.EventHandler(this.STCheckboxOnClick);
            // 
            // _cbSTSize
            // 
            this._cbSTSize.AutoSize = true;
            this._cbSTSize.Checked = true;
            this._cbSTSize.CheckState = System.Windows.Forms.CheckState.Checked;
            this._cbSTSize.Location = new System.Drawing.Point(5, 5);
            this._cbSTSize.Margin = new System.Windows.Forms.Padding(4);
            this._cbSTSize.Name = "_cbSTSize";
            this._cbSTSize.Size = new System.Drawing.Size(168, 21);
            this._cbSTSize.TabIndex = 2;
            this._cbSTSize.Text = "Show calculated sizes";
            this._cbSTSize.UseVisualStyleBackColor = true;
            this._cbSTSize.CheckStateChanged += new System.EventHandler(this.STCheckboxOnClick);
            // 
            // _tpLanguageModel
            // 
            this._tpLanguageModel.Controls.Add(this._xmlTextArea);
            this._tpLanguageModel.Location = new System.Drawing.Point(4, 25);
            this._tpLanguageModel.Margin = new System.Windows.Forms.Padding(4);
            this._tpLanguageModel.Name = "_tpLanguageModel";
            this._tpLanguageModel.Padding = new System.Windows.Forms.Padding(4);
            this._tpLanguageModel.Size = new System.Drawing.Size(909, 429);
            this._tpLanguageModel.TabIndex = 1;
            this._tpLanguageModel.Text = "LanguageModel";
            this._tpLanguageModel.UseVisualStyleBackColor = true;
            // 
            // _xmlTextArea
            // 
            this._xmlTextArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._xmlTextArea.Font = new System.Drawing.Font("Consolas", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._xmlTextArea.Location = new System.Drawing.Point(0, 0);
            this._xmlTextArea.Margin = new System.Windows.Forms.Padding(4);
            this._xmlTextArea.Name = "_xmlTextArea";
            this._xmlTextArea.Size = new System.Drawing.Size(907, 426);
            this._xmlTextArea.TabIndex = 4;
            // 
            // _tpMisc
            // 
            this._tpMisc.Controls.Add(this._ttvMisc);
            this._tpMisc.Location = new System.Drawing.Point(4, 25);
            this._tpMisc.Margin = new System.Windows.Forms.Padding(4);
            this._tpMisc.Name = "_tpMisc";
            this._tpMisc.Size = new System.Drawing.Size(909, 429);
            this._tpMisc.TabIndex = 2;
            this._tpMisc.Text = "Misc";
            this._tpMisc.UseVisualStyleBackColor = true;
            // 
            // _tpVftable
            // 
            this._tpVftable.Controls.Add(this._ttvVftable);
            this._tpVftable.Controls.Add(this._gbLocation);
            this._tpVftable.Location = new System.Drawing.Point(4, 25);
            this._tpVftable.Margin = new System.Windows.Forms.Padding(4);
            this._tpVftable.Name = "_tpVftable";
            this._tpVftable.Size = new System.Drawing.Size(909, 429);
            this._tpVftable.TabIndex = 3;
            this._tpVftable.Text = "Virtual Function Table";
            this._tpVftable.UseVisualStyleBackColor = true;
            // 
            // _ttvVftable
            // 
            this._ttvVftable.AllowColumnReorder = false;
            this._ttvVftable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._ttvVftable.AutoRestoreSelection = false;
            this._ttvVftable.BackColor = System.Drawing.SystemColors.Window;
            this._ttvVftable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvVftable.DoNotShrinkColumnsAutomatically = false;
            this._ttvVftable.ForceFocusOnClick = true;
            this._ttvVftable.GridLines = true;
            this._ttvVftable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvVftable.ImmediateEdit = true;
            this._ttvVftable.Indent = 30;
            this._ttvVftable.KeepColumnWidthsAdjusted = true;
            this._ttvVftable.Location = new System.Drawing.Point(0, 71);
            this._ttvVftable.Margin = new System.Windows.Forms.Padding(4);
            this._ttvVftable.Model = null;
            this._ttvVftable.MultiSelect = false;
            this._ttvVftable.Name = "_ttvVftable";
            this._ttvVftable.NoSearchStrings = false;
            this._ttvVftable.OnlyWhenFocused = false;
            this._ttvVftable.OpenEditOnDblClk = true;
            this._ttvVftable.ReadOnly = false;
            this._ttvVftable.Scrollable = true;
            this._ttvVftable.ShowLines = true;
            this._ttvVftable.ShowPlusMinus = true;
            this._ttvVftable.ShowRootLines = false;
            this._ttvVftable.Size = new System.Drawing.Size(907, 351);
            this._ttvVftable.SmallImageList = null;
            this._ttvVftable.TabIndex = 8;
            this._ttvVftable.ToggleOnDblClk = false;
            // 
            // _gbLocation
            // 
            this._gbLocation.Controls.Add(this._tbOffset);
            this._gbLocation.Controls.Add(this._lblOffset);
            this._gbLocation.Controls.Add(this._tbArea);
            this._gbLocation.Controls.Add(this._lblArea);
            this._gbLocation.Location = new System.Drawing.Point(4, 4);
            this._gbLocation.Margin = new System.Windows.Forms.Padding(4);
            this._gbLocation.Name = "_gbLocation";
            this._gbLocation.Padding = new System.Windows.Forms.Padding(4);
            this._gbLocation.Size = new System.Drawing.Size(459, 60);
            this._gbLocation.TabIndex = 2;
            this._gbLocation.TabStop = false;
            this._gbLocation.Text = "Location";
            // 
            // _tbOffset
            // 
            this._tbOffset.Location = new System.Drawing.Point(280, 21);
            this._tbOffset.Margin = new System.Windows.Forms.Padding(4);
            this._tbOffset.Name = "_tbOffset";
            this._tbOffset.ReadOnly = true;
            this._tbOffset.Size = new System.Drawing.Size(128, 22);
            this._tbOffset.TabIndex = 3;
            // 
            // _lblOffset
            // 
            this._lblOffset.AutoSize = true;
            this._lblOffset.Location = new System.Drawing.Point(221, 25);
            this._lblOffset.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lblOffset.Name = "_lblOffset";
            this._lblOffset.Size = new System.Drawing.Size(50, 17);
            this._lblOffset.TabIndex = 2;
            this._lblOffset.Text = "Offset:";
            // 
            // _tbArea
            // 
            this._tbArea.Location = new System.Drawing.Point(60, 21);
            this._tbArea.Margin = new System.Windows.Forms.Padding(4);
            this._tbArea.Name = "_tbArea";
            this._tbArea.ReadOnly = true;
            this._tbArea.Size = new System.Drawing.Size(128, 22);
            this._tbArea.TabIndex = 1;
            // 
            // _lblArea
            // 
            this._lblArea.AutoSize = true;
            this._lblArea.Location = new System.Drawing.Point(9, 25);
            this._lblArea.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._lblArea.Name = "_lblArea";
            this._lblArea.Size = new System.Drawing.Size(42, 17);
            this._lblArea.TabIndex = 0;
            this._lblArea.Text = "Area:";
            // 
            // _tpBreakpoints
            // 
            this._tpBreakpoints.Controls.Add(this._ttvBreakpoints);
            this._tpBreakpoints.Location = new System.Drawing.Point(4, 25);
            this._tpBreakpoints.Margin = new System.Windows.Forms.Padding(4);
            this._tpBreakpoints.Name = "_tpBreakpoints";
            this._tpBreakpoints.Size = new System.Drawing.Size(909, 429);
            this._tpBreakpoints.TabIndex = 4;
            this._tpBreakpoints.Text = "Breakpoints";
            this._tpBreakpoints.UseVisualStyleBackColor = true;
            // 
            // _ttvBreakpoints
            // 
            this._ttvBreakpoints.AllowColumnReorder = false;
            this._ttvBreakpoints.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._ttvBreakpoints.AutoRestoreSelection = false;
            this._ttvBreakpoints.BackColor = System.Drawing.SystemColors.Window;
            this._ttvBreakpoints.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvBreakpoints.DoNotShrinkColumnsAutomatically = false;
            this._ttvBreakpoints.ForceFocusOnClick = true;
            this._ttvBreakpoints.GridLines = true;
            this._ttvBreakpoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvBreakpoints.ImmediateEdit = true;
            this._ttvBreakpoints.Indent = 30;
            this._ttvBreakpoints.KeepColumnWidthsAdjusted = true;
            this._ttvBreakpoints.Location = new System.Drawing.Point(0, 4);
            this._ttvBreakpoints.Margin = new System.Windows.Forms.Padding(4);
            this._ttvBreakpoints.Model = null;
            this._ttvBreakpoints.MultiSelect = false;
            this._ttvBreakpoints.Name = "_ttvBreakpoints";
            this._ttvBreakpoints.NoSearchStrings = false;
            this._ttvBreakpoints.OnlyWhenFocused = false;
            this._ttvBreakpoints.OpenEditOnDblClk = true;
            this._ttvBreakpoints.ReadOnly = false;
            this._ttvBreakpoints.Scrollable = true;
            this._ttvBreakpoints.ShowLines = true;
            this._ttvBreakpoints.ShowPlusMinus = true;
            this._ttvBreakpoints.ShowRootLines = false;
            this._ttvBreakpoints.Size = new System.Drawing.Size(907, 418);
            this._ttvBreakpoints.SmallImageList = null;
            this._ttvBreakpoints.TabIndex = 9;
            this._ttvBreakpoints.ToggleOnDblClk = false;
            this._ttvBreakpoints.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ttvBreakpoints_OnColumnClick);
            // 
            // _tpControlFlow
            // 
            this._tpControlFlow.AutoScroll = true;
            this._tpControlFlow.Controls.Add(this._btnSaveControlFlowGraph);
            this._tpControlFlow.Controls.Add(this._zoomControl);
            this._tpControlFlow.Controls.Add(this._flowLayoutPanel1);
            this._tpControlFlow.Location = new System.Drawing.Point(4, 25);
            this._tpControlFlow.Margin = new System.Windows.Forms.Padding(4);
            this._tpControlFlow.Name = "_tpControlFlow";
            this._tpControlFlow.Padding = new System.Windows.Forms.Padding(4);
            this._tpControlFlow.Size = new System.Drawing.Size(909, 429);
            this._tpControlFlow.TabIndex = 5;
            this._tpControlFlow.Text = "Flow Graph";
            this._tpControlFlow.UseVisualStyleBackColor = true;
            // 
            // _btnSaveControlFlowGraph
            // 
            this._btnSaveControlFlowGraph.Location = new System.Drawing.Point(132, 0);
            this._btnSaveControlFlowGraph.Margin = new System.Windows.Forms.Padding(4);
            this._btnSaveControlFlowGraph.Name = "_btnSaveControlFlowGraph";
            this._btnSaveControlFlowGraph.Size = new System.Drawing.Size(36, 33);
            this._btnSaveControlFlowGraph.TabIndex = 3;
            this._btnSaveControlFlowGraph.UseVisualStyleBackColor = true;
            this._btnSaveControlFlowGraph.Click += new System.EventHandler(this._btnSaveControlFlowGraph_Click);
            // 
            // _zoomControl
            // 
            this._zoomControl.BackColor = System.Drawing.Color.Silver;
            this._zoomControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._zoomControl.Location = new System.Drawing.Point(0, 0);
            this._zoomControl.Margin = new System.Windows.Forms.Padding(5);
            this._zoomControl.MaximumSize = new System.Drawing.Size(125, 30);
            this._zoomControl.MinimumSize = new System.Drawing.Size(125, 30);
            this._zoomControl.Name = "_zoomControl";
            this._zoomControl.Size = new System.Drawing.Size(125, 30);
            this._zoomControl.TabIndex = 2;
            // 
            // _flowLayoutPanel1
            // 
            this._flowLayoutPanel1.AutoScroll = true;
            this._flowLayoutPanel1.Controls.Add(this._tbFlowGraphNotAvailable);
            this._flowLayoutPanel1.Controls.Add(this._pbControlFlowImage);
            this._flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowLayoutPanel1.Location = new System.Drawing.Point(4, 4);
            this._flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
            this._flowLayoutPanel1.Size = new System.Drawing.Size(901, 421);
            this._flowLayoutPanel1.TabIndex = 1;
            // 
            // _tbFlowGraphNotAvailable
            // 
            this._tbFlowGraphNotAvailable.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._tbFlowGraphNotAvailable.Location = new System.Drawing.Point(4, 4);
            this._tbFlowGraphNotAvailable.Margin = new System.Windows.Forms.Padding(4);
            this._tbFlowGraphNotAvailable.Multiline = true;
            this._tbFlowGraphNotAvailable.Name = "_tbFlowGraphNotAvailable";
            this._tbFlowGraphNotAvailable.ReadOnly = true;
            this._tbFlowGraphNotAvailable.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._tbFlowGraphNotAvailable.Size = new System.Drawing.Size(665, 410);
            this._tbFlowGraphNotAvailable.TabIndex = 1;
            this._tbFlowGraphNotAvailable.Text = "There is no Flow Graph available for the selected POU. This could be because the g" +
    "enerated code is not vMInside compliant.";
            // 
            // _pbControlFlowImage
            // 
            this._pbControlFlowImage.Location = new System.Drawing.Point(677, 4);
            this._pbControlFlowImage.Margin = new System.Windows.Forms.Padding(4);
            this._pbControlFlowImage.Name = "_pbControlFlowImage";
            this._pbControlFlowImage.Size = new System.Drawing.Size(162, 81);
            this._pbControlFlowImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._pbControlFlowImage.TabIndex = 0;
            this._pbControlFlowImage.TabStop = false;
            // 
            // SignatureDetailsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tabControl);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SignatureDetailsView";
            this.Size = new System.Drawing.Size(925, 465);
            this._tabControl.ResumeLayout(false);
            this._tpSTCode.ResumeLayout(false);
            this._tpSTCode.PerformLayout();
            this._tpLanguageModel.ResumeLayout(false);
            this._tpMisc.ResumeLayout(false);
            this._tpVftable.ResumeLayout(false);
            this._gbLocation.ResumeLayout(false);
            this._gbLocation.PerformLayout();
            this._tpBreakpoints.ResumeLayout(false);
            this._tpControlFlow.ResumeLayout(false);
            this._flowLayoutPanel1.ResumeLayout(false);
            this._flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pbControlFlowImage)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
		
		#region IExportableView Members

        /// <summary>
        /// See base class
        /// </summary>
        /// <param name="stFilePath"></param>
       protected override void Export(string stFilePath)
       {
            // Export is handled entirely by the listener with the chosen path.
            _signatureDetailsViewListener.Export(stFilePath);
        }
		#endregion

        #region private methods

        /// <summary>
        /// Adds the given TabPage to _tabControl.
        /// </summary>
        /// <param name="tab">TabPage to add</param>
        void AddTabPage(TabPage tab)
		{
			// The Contains check prevents duplicate pages. A re-added page goes to the end, so
			// after hiding and showing tabs their order follows the call order, not the designer
			// order.
			if (!_tabControl.TabPages.Contains(tab))
			{
				_tabControl.TabPages.Add(tab);
			}
		}

        /// <summary>
        /// Removes the given TabPage from _tabControl.
        /// </summary>
        /// <param name="tab">TabPage to remove</param>
        void RemoveTabPage(TabPage tab)
		{
			// The page object stays in its field after removal, so AddTabPage can put it back
			// later.
			if (_tabControl.TabPages.Contains(tab))
			{
				_tabControl.TabPages.Remove(tab);
			}
		}
        #endregion

        #region internal methods

        /// <summary>
        /// Check or unchecks a ST code CheckBox.
        /// </summary>
        /// <param name="eOptions">ST code option.</param>
        /// <param name="bChecked">Whether it should be checked or unchecked.</param>
        internal void ChangeCheckboxState(ESTDisplayOptions eOptions, bool bChecked)
        {
            // Only the Disassembly flag is honoured, and other flags in eOptions are ignored. A
            // disabled checkbox is left alone. A real change fires CheckStateChanged, which leads
            // to RebuildSTCode.
            if (eOptions.HasFlag(ESTDisplayOptions.Disassembly) && _cbSTDisassembly.Enabled)
            {
                _cbSTDisassembly.Checked = bChecked;
            }
        }

        /// <summary>
        /// Rebuilds the Source Code.
        /// </summary>
        internal void RebuildSTCode()
        {
            // Starts from None and ORs in one flag per checked box. For example, with only CRC and
            // IDs checked the result is CRC | IDs.
            ESTDisplayOptions showExtraInformation = ESTDisplayOptions.None;
            if (_cbSTCRC.Checked)
            {
                showExtraInformation |= ESTDisplayOptions.CRC;
            }
            if (_cbSTID.Checked)
            {
                showExtraInformation |= ESTDisplayOptions.IDs;
            }
            if (_cbSTLocation.Checked)
            {
                showExtraInformation |= ESTDisplayOptions.Location;
            }
            if (_cbSTSize.Checked)
            {
                showExtraInformation |= ESTDisplayOptions.Calculated_Sizes;
            }
            if (_cbSTLibrary.Checked)
            {
                showExtraInformation |= ESTDisplayOptions.Library;
            }
            if (_cbSTDisassembly.Checked)
            {
                showExtraInformation |= ESTDisplayOptions.Disassembly;
            }
            // Once any option is set, the bits of None are cleared so they are not passed along
            // with real options.
            if (showExtraInformation != ESTDisplayOptions.None)
            {
                showExtraInformation &= ~ESTDisplayOptions.None;
            }
            // This view refills the ST text area only in ShowSTCode; the listener receives the
            // combined flags.
            _signatureDetailsViewListener.STDisplayOptionsSelected(showExtraInformation);
        }

        /// <summary>
        /// Jumps to the position of a StatementList.
        /// </summary>
        /// <param name="iOffsetInPOU">Offset of the StatementList in the compiled POU.</param>
        internal void ScrollToOffset(int iOffsetInPOU)
        {
            int line = _signatureDetailsViewListener.GetStatementLine(iOffsetInPOU);
            if (line > 0)
            {
                _tbSTTextArea.ScrollToLine(line);
            }
            else
            {
                _tbSTTextArea.ScrollToLine(1);
            }
        }
        #endregion

        #region ISignatureDetailsView Members

        /// <summary>
        /// Uses the same icon as SmallIcon.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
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

        public System.Drawing.Icon SmallIcon
        {
            // The icon is fetched again on every read.
            get { return Utils.GetIcon(Utils.ICON_LANGUAGEMODEL); }
        }
        #endregion

        #region ContextMenu help methods

        /// <summary>
        /// Finds the identifier to search for and passes it upper-cased to the listener. With no
        /// selection, the word around the caret is used. For "a := foo_bar;" with the caret at
        /// index 7, the left walk stops at the space at 4, giving from = 5. The right walk stops at
        /// ';' at 12, giving to = 12, so the result is "FOO_BAR".
        /// </summary>
        private void OnShowCrossReferences(object sender, EventArgs e)
        {
            string searchString = string.Empty;

            //search also works if there is no text selected. the selection is then automatically extended to the selection
            if (string.IsNullOrEmpty(_tbSTTextArea.UnderlyingTextBox.SelectedText) && !string.IsNullOrEmpty(_tbSTTextArea.UnderlyingTextBox.Text))
            {
                //get index of the current caret position
                int caretIndex = _tbSTTextArea.UnderlyingTextBox.CaretPosition;
                int from = caretIndex;
                int to = caretIndex;
                string text = _tbSTTextArea.UnderlyingTextBox.Text;

                // Walk left from the caret to the first character that is not a letter, digit or
                // underscore; the word starts one past it. If none is found, from stays at the
                // caret. A caret at the end of the text starts the walk at the last character.
                for (int ind = Math.Min(caretIndex, text.Length - 1); ind >= 0; ind--)
                {
                    // if its a special character, stop. notice that the special characters are based on the language model sting.
                    if (Char.IsWhiteSpace(text[ind]) || (!Char.IsLetterOrDigit(text[ind]) && !text[ind].Equals('_')))
                    {
                        from = ind + 1;
                        break;
                    }
                }

                // Walks right from the caret and stops at the first character that is not a
                // letter, digit or underscore; that index becomes the exclusive end.
                for (int ind = caretIndex; ind < text.Length; ind++)
                {
                    // if its a special character, stop.
                    if (Char.IsWhiteSpace(text[ind]) || (!Char.IsLetterOrDigit(text[ind]) && !text[ind].Equals('_')))
                    {
                        to = ind;
                        break;
                    }
                }

                // from can pass to when the caret sits on a separator. With the caret on ';' at
                // 12, from = 13 and to = 12; the swap yields the one-character string ";".
                if (from > to)
                {
                    int tmp = to;
                    to = from;
                    from = tmp;
                }
                // Upper-casing gives the listener one case for every search. No trim is needed
                // here because the walks stop at whitespace.
                searchString = text.Substring(from, to - from).ToUpper();
            }
            else
            {
                // A selection is used as it is, only upper-cased and trimmed of surrounding
                // whitespace.
                searchString = _tbSTTextArea.UnderlyingTextBox.SelectedText.ToUpper();
                searchString = searchString.Trim();
            }
            // The string can be empty, for example when the text box is empty.
            _signatureDetailsViewListener.ShowCrossReferences(searchString);
        }

        /// <summary>
        /// Acts only on a right click with nothing selected, so an existing selection survives for
        /// the menu action.
        /// </summary>
        private void OnRightClickSetSelectionStart(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Right == e.Button)
            {
                TextBox tbSender = sender as TextBox;
                if (tbSender != null && string.IsNullOrEmpty(tbSender.SelectedText))
                {
                    int indexOfClick = tbSender.GetCharIndexFromPosition(e.Location);
                    tbSender.SelectionStart = indexOfClick;
                }
            }
        }
        #endregion

        #region delegates

        delegate void ScrollToLineInPrimaryDelegate(int iLine);
        #endregion

        #region events

        private void ttvBreakpoints_OnColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            // The wait cursor stays up while the listener sorts the breakpoints by the clicked
            // column index.
            this.Cursor = Cursors.WaitCursor;
            _signatureDetailsViewListener.Sort(e.Column);
            this.Cursor = Cursors.Default;
        }

        private void STCheckboxOnClick(object sender, EventArgs e)
        {
            // Every checkbox change rebuilds the full flag set from all checkboxes rather than
            // toggling one flag.
            RebuildSTCode();
        }

        private void _btnSaveControlFlowGraph_Click(object sender, EventArgs e)
        {
            // The original image has to be saved and not the image in the picture box which can include a changed
            // zoom level!
            Image controlFlowImage = _signatureDetailsViewListener.GetOriginalControlFlowImage();
            // When the listener has no image, no dialog is shown.
            if (controlFlowImage != null)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.RestoreDirectory = true; 
                saveFileDialog.Title = Strings.FlowSaveAs;
                saveFileDialog.DefaultExt = "png";
                saveFileDialog.Filter = "Image files (*.png)|*.png";
                saveFileDialog.CheckPathExists = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The file is always written as PNG, whatever extension the user typed.
                    controlFlowImage.Save(saveFileDialog.FileName, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
        }
        #endregion

        #region ISignatureDetailsModelListener implementation

        /// <summary>
        /// Both ShowDetails overloads hand their arguments straight to the listener, which fills
        /// the view through its Show and Set methods.
        /// </summary>
        public void ShowDetails(ISignature signature, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet, ICodeSpyViewListener codeSpyViewListener)
        {
            _signatureDetailsViewListener.ShowDetails(signature, signatureNode, lmCompiledApplicationSet, codeSpyViewListener);
        }

        public void ShowDetails(ICompiledPOU cpou)
        {
            _signatureDetailsViewListener.ShowDetails(cpou);
        }

        /// <summary>
        /// Each Represents overload returns the listener's answer, and its out values come straight
        /// from the listener.
        /// </summary>
        public bool Represents(System.Collections.Generic.Dictionary<uint, ISignature> hsChangedSignatures, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode, out ISignature newSignature)
        {
            return _signatureDetailsViewListener.Represents(hsChangedSignatures, eWhichPouSet, out signatureNode, out newSignature);
        }

        public bool Represents(ISignature signature, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode)
        {
            return _signatureDetailsViewListener.Represents(signature, eWhichPouSet, out signatureNode);
        }

        public bool Represents(System.Collections.Generic.List<ISignature> changedSignatures, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode, out ISignature newSignature)
        {
            return _signatureDetailsViewListener.Represents(changedSignatures, eWhichPouSet, out signatureNode, out newSignature);
        }

        public bool Represents(System.Collections.Generic.Dictionary<uint, ICompiledPOU> htChangedSignatures, ELMPouSetsType eWhichPouSet, out ICompiledPOU newPou)
        {
            return _signatureDetailsViewListener.Represents(htChangedSignatures, eWhichPouSet, out newPou);
        }

        public bool Represents(Guid gdApplication, out SignatureNode signatureNode)
        {
            return _signatureDetailsViewListener.Represents(gdApplication, out signatureNode);
        }

        public bool Represents(Guid gdApplication, ELMPouSetsType eWhichPouSet, out SignatureNode signatureNode)
        {
            return _signatureDetailsViewListener.Represents(gdApplication, eWhichPouSet, out signatureNode);
        }
        #endregion

        #region ISignatureDetailsView Members

        /// <summary>
        /// Both fields are set before the frame is told to update, so it reads the new Caption and
        /// Description.
        /// </summary>
        public void SetCaptionAndDescription(string stCaption, string stDescription)
        {
            _stCaption = stCaption;
            _stDescription = stDescription;
            APEnvironment.Engine.Frame.UpdateCaption(this);
        }

        public void UpdateControlFlow()
        {
            // Redrawing the graph is left to the listener, which can call back into SetFlowImage
            // or SetImageSize.
            _signatureDetailsViewListener.UpdateControlFlowGraph();
        }

        public void ShowSTCode(List<STCodeLine> codeLines)
        {
            // The second argument is the inverse of the Show Disassembly checkbox.
            _tbSTTextArea.SetText(codeLines, (!_cbSTDisassembly.Checked));
        }

        public void ShowSTCheckboxes(EEditorPosition eFoundAdditionalInfo)
        {
            // Lays out the visible checkboxes left to right in the fixed order Size, ID, Location,
            // CRC, Library, Disassembly. Each visible box is placed at the running X and adds its
            // own width. Hidden boxes take no space. With only the ID and CRC flags, ID goes to X
            // = 5, the size box's slot, and CRC goes to 5 + 88 = 93 with the designer widths.
            Point newXPosition = _cbSTSize.Location;

            // With no extra info the checkbox row is reclaimed by the text area. This grows the
            // height each time it is called, so repeated calls with Undefined keep enlarging it. The
            // else branch only moves the area back down and does not shrink it.
            if (eFoundAdditionalInfo == EEditorPosition.Undefined)
            {
                // Found nothing - no CheckBoxes shown
                _tbSTTextArea.Height += _cbSTSize.Height;
                _tbSTTextArea.Location = new Point(_tbSTTextArea.Location.X, _cbSTSize.Location.Y);
            }
            else
            {
                // The text area moves to just below the checkbox row, for example Y = 5 + 21 = 26
                // with the designer values.
                _tbSTTextArea.Location = new Point(_tbSTTextArea.Location.X, _cbSTSize.Location.Y + _cbSTSize.Height);
            }

            // Show Size CheckBox?
            if (eFoundAdditionalInfo.HasFlag(EEditorPosition.STDetailSize))
            {
                // The size checkbox itself is never moved; only the X for the next box advances
                // past it.
                _cbSTSize.Visible = true;
                newXPosition = _cbSTSize.Location;
                newXPosition.X += _cbSTSize.Width;
            }
            else
            {
                _cbSTSize.Visible = false;
            }

            // Show ID CheckBox?
            if (eFoundAdditionalInfo.HasFlag(EEditorPosition.STDetailID))
            {
                _cbSTID.Visible = true;
                _cbSTID.Location = newXPosition;
                newXPosition.X += _cbSTID.Width;
            }
            else
            {
                _cbSTID.Visible = false;
            }

            // Show Location CheckBox?
            if (eFoundAdditionalInfo.HasFlag(EEditorPosition.STDetailLocation))
            {
                _cbSTLocation.Visible = true;
                _cbSTLocation.Location = newXPosition;
                newXPosition.X += _cbSTLocation.Width;
            }
            else
            {
                _cbSTLocation.Visible = false;
            }

            // Show CRC CheckBox?
            if (eFoundAdditionalInfo.HasFlag(EEditorPosition.STDetailCRC))
            {
                _cbSTCRC.Visible = true;
                _cbSTCRC.Location = newXPosition;
                newXPosition.X += _cbSTCRC.Width;
            }
            else
            {
                _cbSTCRC.Visible = false;
            }

            // Show Library CheckBox?
            if (eFoundAdditionalInfo.HasFlag(EEditorPosition.STDetailLibrary))
            {
                _cbSTLibrary.Visible = true;
                _cbSTLibrary.Location = newXPosition;
                newXPosition.X += _cbSTLibrary.Width;
            }
            else
            {
                _cbSTLibrary.Visible = false;
            }

            // Show Disassembly CheckBox?
            if (eFoundAdditionalInfo.HasFlag(EEditorPosition.STDetailDisassembly))
            {
                _cbSTDisassembly.Visible = true;
                _cbSTDisassembly.Location = newXPosition;
                newXPosition.X += _cbSTDisassembly.Width;
            }
            else
            {
                _cbSTDisassembly.Visible = false;
            }
        }

        public void ShowLanguageModelText(List<STCodeLine> codeLines)
        {
            // The language model text is always passed true for the second argument.
            _xmlTextArea.SetText(codeLines, true);
        }

        public void ShowArea(int iArea)
        {
            // Shown as a plain decimal number in a read-only box.
            _tbArea.Text = iArea.ToString();
        }

        public void ShowOffset(int iOffset)
        {
            _tbOffset.Text = iOffset.ToString();
        }

        /// <summary>
        /// The three SetTableModel overloads are chosen by argument type; each binds one table:
        /// Misc, Vftable or Breakpoints.
        /// </summary>
        public void SetTableModel(MiscTableModel tableModel)
        {
            _ttvMisc.Model = tableModel;
        }

        public void SetTableModel(VftTableModel tableModel)
        {
            _ttvVftable.Model = tableModel;
        }

        public void SetTableModel(BreakpointsTableModel tableModel)
        {
            _ttvBreakpoints.Model = tableModel;
        }

        /// <summary>
        /// The zoom control and save button appear even when img is null; in that case the previous
        /// image stays. A null zoomListener leaves the zoom control uninitialized.
        /// </summary>
        public void SetFlowImage(Image img, IZoomControlListener zoomListener)
        {
            _zoomControl.Visible = true;
            _btnSaveControlFlowGraph.Visible = true;
            _tbFlowGraphNotAvailable.Visible = false;
            if (zoomListener != null)
            {
                _zoomControl.Initialize(zoomListener);
            }
            if (img != null)
            {
                _pbControlFlowImage.Image = img;
                _tbFlowGraphNotAvailable.Visible = false;
            }
        }

        /// <summary>
        /// Scales from the original image on each call, so the shown bitmap is always a single
        /// resample of it; for example, {400, 300} gives a 400 by 300 copy. Null input, input of
        /// the wrong length or input with a non-positive size changes nothing.
        /// </summary>
        public void SetImageSize(int[] newSize, Image originalImage)
        {
            if (newSize != null && newSize.Length == 2 && newSize[0] > 0 && newSize[1] > 0)
            {
                Bitmap originalImageResized = new Bitmap(originalImage, newSize[0], newSize[1]);
                _pbControlFlowImage.Image = originalImageResized;
            }
        }

        /// <summary>
        /// SetVisible uses this to decide whether the graph or the message is shown.
        /// </summary>
        public bool FlowImageExists()
        {
            if (_pbControlFlowImage.Image == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the message with the base text and then appends a header and one "Error: "
        /// entry per message, each preceded by a blank line. A null or empty list leaves only the
        /// base text.
        /// </summary>
        public void SetFlowImageErrorMessages(List<string> errorMessages)
        {
            _tbFlowGraphNotAvailable.Text = Strings.FlowErrorText;
            if (errorMessages != null && errorMessages.Count > 0)
            {
                _tbFlowGraphNotAvailable.Text += Environment.NewLine + Environment.NewLine;
                _tbFlowGraphNotAvailable.Text += "---- Errors ----";

                foreach (string message in errorMessages)
                {
                    _tbFlowGraphNotAvailable.Text += (Environment.NewLine + Environment.NewLine);
                    _tbFlowGraphNotAvailable.Text += "Error: " + message;
                }
            }
        }

        #endregion

        #region ISignatureDetailsView interface methods
        
        /// <summary>
        /// Values not listed in the switch are ignored.
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.LanguageModel:
                    if (bVisible)
                    {
                        AddTabPage(_tpLanguageModel);
                    }
                    else
                    {
                        RemoveTabPage(_tpLanguageModel);
                    }
                    break;

                case EEditorPosition.VirtualFunctionTable:
                    if (bVisible)
                    {
                        AddTabPage(_tpVftable);
                    }
                    else
                    {
                        RemoveTabPage(_tpVftable);
                    }
                    break;

                case EEditorPosition.VirtualFunctionTableLocation:
                    // Only hiding is handled; true does nothing. Each false call moves the table
                    // again and makes it taller by the group box's height once more.
                    if (bVisible == false)
                    {
                        _gbLocation.Visible = false;
                        // Enlarge _ttvVftable
                        _ttvVftable.Location = _gbLocation.Location;
                        // With the designer values, the table moves to (4, 4) and grows by the
                        // group box's height of 60.
                        _ttvVftable.Height += _gbLocation.Height;
                    }
                    break;

                case EEditorPosition.Breakpoints:
                    if (bVisible == true)
                    {
                        AddTabPage(_tpBreakpoints);
                    }
                    else
                    {
                        RemoveTabPage(_tpBreakpoints);
                    }
                    break;

                case EEditorPosition.ControlFlowGraph:

                    // Add Control Flow Tab?
                    if (bVisible)
                    {
                        AddTabPage(_tpControlFlow);

                        // New tooltips and a new save icon are created every time this tab is made
                        // visible.
                        var toolTip1 = new ToolTip();
                        toolTip1.SetToolTip(this._zoomControl, "Zoom");

                        var toolTip2 = new ToolTip();
                        toolTip2.SetToolTip(this._btnSaveControlFlowGraph, Strings.FlowSaveAs);
                        _btnSaveControlFlowGraph.Image = Utils.GetIcon(Utils.ICON_SAVE).ToBitmap();

                        // Per default not visible
                        _zoomControl.Visible = false;
                        _btnSaveControlFlowGraph.Visible = false;
                        _tbFlowGraphNotAvailable.Visible = true;

                        if (FlowImageExists())
                        {
                            _zoomControl.Visible = true;
                            _btnSaveControlFlowGraph.Visible = true;
                            _tbFlowGraphNotAvailable.Visible = false;
                        }
                    }
                    else
                    {
                        RemoveTabPage(_tpControlFlow);
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// The explicit interface member reports the control's own disposed state.
        /// </summary>
        bool ISignatureDetailsView.IsDisposed
        {
            get { return this.IsDisposed; }
        }
    }
}
