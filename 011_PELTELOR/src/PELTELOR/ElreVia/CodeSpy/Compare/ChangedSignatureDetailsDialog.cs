/*
 * Shows the details of one changed signature in two tabs, a changed-variables view and a
 * side-by-side disassembly, and lets the user export both disassemblies to text files. The
 * constructor builds the controls, fills the variables view and then hands the signature to a
 * ChangedSignatureController that is given this dialog as its listener. The public methods are
 * where results come back to set the title, choose visible tabs, show the disassembly and run the
 * export. The export button sends the lines shown in both panes, with the signature's file names,
 * to the controller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CodeSpy.Common;
using System.IO;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;


namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    public partial class ChangedSignatureDetailsDialog : Form, IChangedSignatureModelListener
    {
        #region Init
        /// <summary>
        /// Receives user actions such as export; created in the constructor once the controls
        /// exist.
        /// </summary>
        private IChangedSignatureViewListener _controller;
        /// <summary>
        /// Kept so the export click can read the old and new file names and the full name.
        /// </summary>
        private ChangedSignature _changedSig;

        /// <summary>
        /// Initializes a new instance of <see cref="ChangedSignatureDetailsDialog"/>
        /// </summary>
        public ChangedSignatureDetailsDialog(ChangedSignature changedSig)
        {
            InitializeComponent();
            _changedSig = changedSig;
            _btnDisassemblyExport.Image = Utils.GetIcon(Utils.ICON_SAVE).ToBitmap();
            var toolTip = new System.Windows.Forms.ToolTip();
            toolTip.SetToolTip(this._btnDisassemblyExport, Strings.ChangedSignatureExport);
            _changedVariablesView.Init(changedSig);
            // Created and fed last so any callback made during ProcessChangedSignature finds every
            // control built and the variables view already initialised.
            _controller = new ChangedSignatureController(this);
            _controller.ProcessChangedSignature(changedSig);
        }

        /// <summary>
        /// Returns a path that does not exist yet, counting up from 1 on each collision: if "a.txt"
        /// and "a(1).txt" exist, the result is "a(2).txt".
        /// </summary>
        private string GetFullPath(string path, string fileName, string fileExtension)
        {
            int i = 1;
            string fullPath = Path.Combine(path, fileName + fileExtension);
            while (File.Exists(fullPath))
            {
                string name = string.Format("{0}({1}){2}", fileName, i++, fileExtension);
                fullPath = Path.Combine(path, name);
            }
            return fullPath;
        }

        /// <summary>
        /// Both pages are removed and re-added, so a visible Changed Variables page always comes
        /// before Disassembly; with both flags false the tab control has no pages.
        /// </summary>
        public void SetTabpages(bool changedVarsVisible, bool disassemblyVisible)
        {
            this._tabControl.TabPages.Remove(_tpChangedVariables);
            this._tabControl.TabPages.Remove(_tpDisassembly);

            if(changedVarsVisible)
            {
                this._tabControl.TabPages.Add(_tpChangedVariables);
            }
            if(disassemblyVisible)
            {
                this._tabControl.TabPages.Add(this._tpDisassembly);
            }
        }

        public void SetTitle(String text)
        {
            this.Text = text+" "+Strings.Details;
        }

        public void ShowDisassembly(string fileNameOld, string fileNameNew, List<STCodeLine> disassemblyOld, List<STCodeLine> disassemblyNew)
        {
            this._dualTextAreaDisassembly.SetText(disassemblyOld, disassemblyNew);
            this._dualTextAreaDisassembly.SetTitles( fileNameOld, fileNameNew);
        }

        /// <summary>
        /// Asks for a folder, writes the old and new text to separate .txt files with unique names,
        /// and shows a confirmation only when both writes finished.
        /// </summary>
        public void ShowExportDisassemblyDialog(string disassemblyOld, string disassemblyNew, string fileNameOld, string fileNameNew)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.ShowNewFolderButton = true;
            folderBrowserDialog.Description = Strings.ChangedSignatureExportDisassemblyDescription;
            bool successful = false;
            try
            {
                DialogResult res = folderBrowserDialog.ShowDialog();
                if (res == DialogResult.OK && !string.IsNullOrWhiteSpace(folderBrowserDialog.SelectedPath))
                {
                    // select valid path
                    string fileOld = GetFullPath(folderBrowserDialog.SelectedPath, fileNameOld, ".txt");
                    string fileNew = GetFullPath(folderBrowserDialog.SelectedPath, fileNameNew, ".txt");

                    // save file
                    using (System.IO.StreamWriter file = new System.IO.StreamWriter(fileOld))
                    {
                        file.Write(disassemblyOld);
                    }
                    using (System.IO.StreamWriter file = new System.IO.StreamWriter(fileNew))
                    {
                        file.Write(disassemblyNew);
                    }
                    successful = true;
                }
                else if (res != DialogResult.Cancel && res != DialogResult.Abort)
                {
                    MessageBox.Show(Strings.ChangedSignatureExportDisassemblyError + Environment.NewLine +
                            "Path is empty of invalid"
                            , Strings.ChangedSignatureError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception e)
            {
                successful = false;
                MessageBox.Show(Strings.ChangedSignatureExportDisassemblyError + Environment.NewLine +
                    e.Message
                    , Strings.ChangedSignatureError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // Also runs after the early returns, but successful is true only after both files
                // were written.
                if (successful)
                {
                    FilesSavedSuccessfulDialog saveDialog = new FilesSavedSuccessfulDialog(folderBrowserDialog.SelectedPath);
                    saveDialog.ShowDialog();
                }
            }
        }

        private void _btnDisassemblyExport_Click(object sender, EventArgs e)
        {
            // Exports whatever lines the two panes currently hold, not a fresh copy from the
            // signature.
            _controller.ExportDisassembly(_dualTextAreaDisassembly.TextAreaLeft.Codelines, _dualTextAreaDisassembly.TextAreaRight.Codelines, _changedSig.FileNameOld, _changedSig.FileNameNew, _changedSig.FullName);
        }

        #endregion
    }
}
