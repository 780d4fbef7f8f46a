/*
 * A dialog that turns raw call-stack addresses into method names and offsets for one chosen
 * application. The user picks an application, enters the start address of the memory area and adds
 * addresses by hand or from the clipboard. Every change runs UpdateContent, which rebuilds the
 * result table. It subtracts the area start from each address and looks up the method and the
 * offset inside it in a SortedSignatureList built for that application. The result table can be
 * copied back out as text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy;
using System.ComponentModel;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy {
    [SuppressMessageAttribute("AP.Patterns", "Pat002")]
	public class CallstackDialog : System.Windows.Forms.Form {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbAreaStart;
		private System.Windows.Forms.ListBox _lbCallStack;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _tbAddress;
		private System.Windows.Forms.Button _btnAddAddress;
		private PELTELOR.ElreVia.Controls.Controls.TableView _tvResult;
		private System.Windows.Forms.Label label3;
		private PELTELOR.ElreVia.Controls.Controls.TableColumnHeader _tchMethod;
		private PELTELOR.ElreVia.Controls.Controls.TableColumnHeader _tchOffsetInMethod;
		private Button _btnRemoveAddress;
		private ErrorProvider _errorProvider;
        private Label label4;
        private ComboBox _cbApplication;
		private System.ComponentModel.IContainer components;
        private Button _btnClipBoard;
        private Button _btnFromClipBoard;

        /// <summary>
        /// Stays null until an application is committed in the combo box, so lookups before that
        /// fail inside UpdateContent's catch.
        /// </summary>
        private SortedSignatureList _ssl;

        public CallstackDialog() {
			InitializeComponent();
            // Only names are stored in the combo box; the SortedSignatureList is later built from
            // the selected name, not from the compile context.
            foreach (ICompileContext compileContext in APEnvironment.LanguageModelMgr.CompileContexts) {
                 _cbApplication.Items.Add(APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(compileContext.ApplicationGuid));
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallstackDialog));
            this.label1 = new System.Windows.Forms.Label();
            this._tbAreaStart = new System.Windows.Forms.TextBox();
            this._lbCallStack = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._btnAddAddress = new System.Windows.Forms.Button();
            this._tbAddress = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._btnRemoveAddress = new System.Windows.Forms.Button();
            this._btnFromClipBoard = new System.Windows.Forms.Button();
            this._tvResult = new PELTELOR.ElreVia.Controls.Controls.TableView();
            this._tchMethod = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
            this._tchOffsetInMethod = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
            this.label3 = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._cbApplication = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._btnClipBoard = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbAreaStart
            // 
            resources.ApplyResources(this._tbAreaStart, "_tbAreaStart");
            this._tbAreaStart.Name = "_tbAreaStart";
            this._tbAreaStart.Leave += new System.EventHandler(this._tbTaskEntry_Leave);
            // 
            // _lbCallStack
            // 
            resources.ApplyResources(this._lbCallStack, "_lbCallStack");
            this._lbCallStack.Name = "_lbCallStack";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this._btnAddAddress);
            this.groupBox1.Controls.Add(this._tbAddress);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this._lbCallStack);
            this.groupBox1.Controls.Add(this._btnRemoveAddress);
            this.groupBox1.Controls.Add(this._btnFromClipBoard);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _btnAddAddress
            // 
            resources.ApplyResources(this._btnAddAddress, "_btnAddAddress");
            this._btnAddAddress.Name = "_btnAddAddress";
            this._btnAddAddress.Click += new System.EventHandler(this._btnAddAddress_Click);
            // 
            // _tbAddress
            // 
            resources.ApplyResources(this._tbAddress, "_tbAddress");
            this._tbAddress.Name = "_tbAddress";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _btnRemoveAddress
            // 
            resources.ApplyResources(this._btnRemoveAddress, "_btnRemoveAddress");
            this._btnRemoveAddress.Name = "_btnRemoveAddress";
            this._btnRemoveAddress.Click += new System.EventHandler(this._btnRemoveAddress_Click);
            // 
            // _btnFromClipBoard
            // 
            resources.ApplyResources(this._btnFromClipBoard, "_btnFromClipBoard");
            this._btnFromClipBoard.Name = "_btnFromClipBoard";
            this._btnFromClipBoard.Click += new System.EventHandler(this._btnFromClipBoard_Click);
            // 
            // _tvResult
            // 
            resources.ApplyResources(this._tvResult, "_tvResult");
            this._tvResult.BackColor = System.Drawing.SystemColors.Window;
            this._tvResult.Columns.Add(this._tchMethod);
            this._tvResult.Columns.Add(this._tchOffsetInMethod);
            this._tvResult.Name = "_tvResult";
            this._tvResult.SelectedRows = new int[0];
            // 
            // _tchMethod
            // 
            this._tchMethod.Editor = null;
            this._tchMethod.Renderer = null;
            this._tchMethod.Sorter = null;
            this._tchMethod.Text = "POU";
            this._tchMethod.Value = null;
            this._tchMethod.Width = 141;
            // 
            // _tchOffsetInMethod
            // 
            this._tchOffsetInMethod.Editor = null;
            this._tchOffsetInMethod.Renderer = null;
            this._tchOffsetInMethod.Sorter = null;
            this._tchOffsetInMethod.Text = "Offset in POU";
            this._tchOffsetInMethod.Value = null;
            this._tchOffsetInMethod.Width = 116;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _cbApplication
            // 
            resources.ApplyResources(this._cbApplication, "_cbApplication");
            this._cbApplication.Name = "_cbApplication";
            this._cbApplication.Sorted = true;
            this._cbApplication.SelectionChangeCommitted += new System.EventHandler(this._cbApplication_SelectionChangeCommitted);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _btnClipBoard
            // 
            resources.ApplyResources(this._btnClipBoard, "_btnClipBoard");
            this._btnClipBoard.Name = "_btnClipBoard";
            this._btnClipBoard.Click += new System.EventHandler(this._btnClipBoard_Click);
            // 
            // CallstackDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._btnClipBoard);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._cbApplication);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tvResult);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._tbAreaStart);
            this.Controls.Add(this.label1);
            this.Name = "CallstackDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        
        #region Event Handling

        private void _btnAddAddress_Click(object sender, EventArgs e) {
            try {
                _errorProvider.SetError(_tbAddress, "");
                //check number
                Int32Converter cvt = new Int32Converter();
                // Int32Converter accepts decimal text or hex with a 0x prefix; the parsed value is
                // not kept, and the list stores the text exactly as typed.
                int iAddress = (int)cvt.ConvertFromString(_tbAddress.Text);
                //add
                _lbCallStack.Items.Insert(0, _tbAddress.Text);
                UpdateContent();
            } catch {
                _errorProvider.SetError(_tbAddress, "Invalid Input");
            }
        }

        private void _btnRemoveAddress_Click(object sender, EventArgs e) {
            if (_lbCallStack.SelectedIndex > -1) {
                _lbCallStack.Items.RemoveAt(_lbCallStack.SelectedIndex);
                UpdateContent();
            }
        }
        #endregion

        #region Content
        private void UpdateContent() {
            _errorProvider.SetError(_lbCallStack, "");
            // The table is always rebuilt from scratch, so rows never carry over from an earlier
            // area start, application or address list.
            ClearResult();
            try {
                if (_ssl == null) {
                    _errorProvider.SetError(_cbApplication, "No Application Set");
                } else {
                    _errorProvider.SetError(_cbApplication, "");
                }
                //convert _lbCallstack
                Int32Converter cvt = new Int32Converter();
                int iAreaStart = (int)cvt.ConvertFromString(_tbAreaStart.Text);
                foreach (string stAddress in _lbCallStack.Items) {
                    int iOffsetInTask = (int)cvt.ConvertFromString(stAddress);
                    // Addresses are absolute and the signature list works on area-relative
                    // offsets, for example area start 0x1000 and address 0x1234 give offset 0x234.
                    int iOffset = iOffsetInTask - iAreaStart;
                    //lookup
                    string stMethod = _ssl.GetNameByOffset(iOffset);
                    int iRelativeOffset = _ssl.GetCodeOffsetByOffset(iOffset);
                    //fill
                    if ((stMethod == string.Empty) || (iRelativeOffset == -1)) {
                        _errorProvider.SetError(_lbCallStack, "Wrong Address");
                    }
                    int iRowNo = _tvResult.Cells.AddRow();
                    this.SetRow(iRowNo, stMethod, iRelativeOffset);
                }
            } catch (NotSupportedException) {
                // This branch flags the area start field; any other exception is reported on the
                // call-stack list with its message.
                _errorProvider.SetError(_tbAreaStart, "Invalid Input");
            } catch (Exception e) {
                _errorProvider.SetError(_lbCallStack, "Exception occured: \n" + e.Message);
            }
        }

        private void ClearResult() {
            while (_tvResult.Cells.RowCount > 0) {
                _tvResult.Cells.RemoveRow(0);
            }
        }
        private void ClearContent() {
            _lbCallStack.Items.Clear();
        }

        /// <summary>
        /// Fills every column cell of the row first, because the indexer can return null for cells
        /// not yet created. The method name goes in column 0 and the offset in column 1. Tag keeps
        /// the raw value and Value the text shown.
        /// </summary>
        private void SetRow(int iRowInd, string stMethod, int iOffset) {
            TableCellMatrix cells = _tvResult.Cells;
            //for all relevant columns
            for (int i = 0; i < _tvResult.Columns.Count; i++) {
                //make sure they exist
                if (cells[iRowInd, i] == null) {
                    cells[iRowInd, i] = new TableCell();
                }
            }
            TableCell tcMethod = cells[iRowInd, 0];
            TableCell tcOffset = cells[iRowInd, 1];
            tcMethod.Tag = stMethod;
            tcMethod.Value = stMethod;
            tcOffset.Tag = iOffset;
            // The offset is shown in hex without a prefix, so 564 appears as "234".
            tcOffset.Value = Convert.ToString(iOffset, 16);
        }

        private void _cbApplication_SelectionChangeCommitted(object sender, EventArgs e) {
            // Addresses entered for the previous application are dropped, because their offsets
            // would resolve against the wrong signatures.
            ClearContent();
            _ssl = new SortedSignatureList(_cbApplication.SelectedItem.ToString());
            UpdateContent();
        }

        #endregion Content
        private void _tbTaskEntry_Leave(object sender, EventArgs e) {
            _errorProvider.SetError(_tbAreaStart, "");
            UpdateContent();
        }

        private void _btnClipBoard_Click(object sender, System.EventArgs e) {
            // The true argument keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(CreateCallstack(";"),true); 
        }

        private string CreateCallstack(string stSep) {
            TableCellMatrix cells = _tvResult.Cells;
            string callstack = string.Empty;
            for (int i = 0; i < cells.RowCount;i++ ) {
                for(int j = 0;j < _tvResult.Columns.Count;j++) {
                    // Uses each cell's displayed Value, so offsets are written in hex as shown in
                    // the table.
                    callstack += cells[i,j].Value.ToString();
                    if (j < _tvResult.Columns.Count-1) {
                        callstack += stSep;
                    }
                }
                callstack += Environment.NewLine;
            }
            return callstack;
        }

        private void _btnFromClipBoard_Click(object sender, EventArgs e) {
            IDataObject data = Clipboard.GetDataObject();
            try{

                if (data.GetDataPresent(typeof(string))) {
                    string [] rows = ((string)data.GetData(typeof(string))).Split('\n');
                    Stack<int> offsets = new Stack<int>();
                    foreach (String row in rows) {
                        string filteredRow = row;

                        // Removes every character that is not a hex digit; the index steps back
                        // after each removal so the shifted next character is still checked.
                        for (int i = 0;filteredRow.Length > 0 && i < filteredRow.Length; i++) {
                            char c = filteredRow[i];
                            if (!char.IsDigit(c) && c != 'a' && c != 'A' && c != 'b' && c != 'B' && c != 'c' && c != 'C' && c != 'd' && c != 'D' && c != 'e' && c != 'E' && c != 'f' && c != 'F') {
                                filteredRow = filteredRow.Remove(i, 1);
                                i--;
                            }
                        }
                        //try out the parsing on the remaining string
                        if (filteredRow.Length > 0) {
                            // "0x1A" filters to "01A" and parses as 26; text that overflows Int32
                            // throws before anything is added, so a bad paste changes nothing.
                            offsets.Push(Convert.ToInt32(filteredRow, 16));
                        }
                    }
                    //fill the listbox with the remaing offsets
                    while (offsets.Count != 0) {
                        string stboxVal = "0x" + Convert.ToString(offsets.Pop(), 16);
                        _lbCallStack.Items.Insert(0, stboxVal);
                    }
                    UpdateContent();
                }
            }catch{
            }
        }


        /// <summary>
        /// Returns the application the current signature list was built for, or an empty string
        /// before any application is chosen.
        /// </summary>
        public string Application {
            get {
                if (_ssl != null) {
                    return APEnvironment.LanguageModelMgr.GetApplicationNameByGuid(_ssl.ApplicationGuid);
                } 
                return "";
            }
        }

        public string CallStack {
            // Same text as the clipboard copy but with two tabs between columns.
            get { return CreateCallstack("\t\t"); }
        }
	}
}
