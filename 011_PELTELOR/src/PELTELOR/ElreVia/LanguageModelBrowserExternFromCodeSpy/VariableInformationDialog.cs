/*
 * A singleton WinForms dialog that evaluates whatever is typed into the declaration box against a
 * compile context and fills read-only fields with the expression's type, variable, signature, data
 * location, literal value and cross references. Callers get it through ClearedInstance, which
 * reuses the live form and blanks its result fields. On each text change, the previous online
 * watch is detached and the fields are cleared. The text is then parsed and typified, and the
 * handler branches on whether it resolves to a variable or to a signature. When the target
 * application is logged in, a watch keeps the value field updated. The CODE_ANALYSIS define keeps
 * the SuppressMessage attribute on the class, because that attribute is conditional on this
 * symbol.
 */
#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CodeSpy;

using PELTELOR.ElreVia.Controls.Controls; // for the tableColumnHeader



using System.CodeDom.Compiler;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
    public class VariableInformationDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// The shared instance, replaced only when it is null or disposed.
        /// </summary>
        private static VariableInformationDialog _dialog;
        /// <summary>
        /// Static and assigned only in the constructor, so a reused dialog keeps the browser given
        /// when it was created, not the one passed to later ClearedInstance calls.
        /// </summary>
        private static LMMBrowser _browserDialog;
        /// <summary>
        /// The current watch; it is unsubscribed and dropped at the start of every text change so
        /// that no stale watch writes into the value box.
        /// </summary>
        private IOnlineVarRef _onlVarRef;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _txtDeclaration;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _txtType;
        private System.Windows.Forms.TextBox _txtArea;
        private System.Windows.Forms.Label label3;
        private TableColumnHeader tableColumnHeader1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _txtAreaOffset;
        private System.Windows.Forms.TextBox _textSignature;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _textVariable;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox _txtValue;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox _txtInfo;

        /// <summary>
        /// Static method to get the cleared singleton instance.
        /// </summary>
        /// <returns>The singleton instance.</returns>
        public static VariableInformationDialog ClearedInstance (LMMBrowser browserDialog)
        {
            // A closed modeless form is disposed and cannot be shown again, so a fresh one is
            // built in that case.
            if (_dialog == null || _dialog.IsDisposed)
            {
                _dialog = new VariableInformationDialog(browserDialog);
                _dialog.TopMost = true;
            }
            // Runs for both new and reused instances; the typed expression itself is kept because
            // Clear leaves the declaration box alone.
            _dialog.Clear();
            return _dialog;
        }

        private VariableInformationDialog (LMMBrowser browserDialog)
        {
            _browserDialog = browserDialog;
            InitializeComponent();
        }

        /// <summary>
        /// Blanks every result field except the input box; the info text is cleared here too,
        /// because later steps only append to it.
        /// </summary>
        private void Clear()
        {
            _txtArea.Text   = "";
            _txtAreaOffset.Text = "";
            _txtType.Text   = "";
            _txtInfo.Text   = "";
            _textSignature.Text = "";
            _textVariable.Text = "";
            _txtValue.Text = "";
        }

        /// <summary>
        /// Returns null when the utilities component is unavailable or when any message has Error
        /// or Fatal severity. Every message is appended to the info box, so with warnings only, the
        /// expression is returned and the warnings stay visible.
        /// </summary>
        private IExpression5 ParseAndTypifyExpression (Guid gdApp, string stInput)
        {
            ILanguageModelUtilities2 utils = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelUtilities2>();
            if (utils == null)
                return null;
            IEnumerable<IMessage> messages = null;
            IExpression5 exp = utils.CompileUtils.ParseAndTypifyExpression(gdApp, stInput, -1, out messages) as IExpression5;
            bool hasErrors = false;
            if (messages != null)
            {
                foreach (IMessage im in messages)
                {
                    this._txtInfo.Text += im.Text + "\r\n";
                    // Example: a warning followed by an error lists both texts and makes the
                    // method return null.
                    hasErrors = hasErrors || im.Severity == Severity.Error || im.Severity == Severity.Fatal;
                }
            }
            if (hasErrors)
                return null;
            return exp;
        }

        /// <summary>
        /// Without a data location, the area and offset boxes stay empty from Clear.
        /// </summary>
        private void ShowDataLocation (IVariable var)
        {
            if (var.DataLocation != null)
            {
                this._txtArea.Text = var.DataLocation.Area.ToString();
                this._txtAreaOffset.Text = var.DataLocation.Offset.ToString();
            }
        }

        /// <summary>
        /// Called only when both a variable and its signature resolved. For each cross reference,
        /// it looks up the referencing code's signature in scope and asks the compile context where
        /// that code touches the variable inside sign, then writes one line per position as "access
        /// in caller at Position: text".
        /// </summary>
        private void ShowCrossReferences (IProject project, IScope scope, ICompileContext12 cc, IVariable var, ISignature sign)
        {
            this._txtInfo.Text += "Cross References:\r\n";
            foreach (ICrossReference cr in var.CrossReferences)
            {
                ISignature signCaller = (ISignature)scope[cr.CodeId];
                ICodePosition[] codePositions = cc.GetReferencePositionsOfPOUEx(cr.CodeId, sign.Id, var.Id);
                foreach (ICodePosition cp in codePositions)
                {
                    string stPositionName = "unknown";
                    // Readable position text needs the editor object behind the caller, so callers
                    // without an object guid keep "unknown".
                    if (signCaller.ObjectGuid != Guid.Empty)
                    {
                        // Any failure while reading the object also leaves "unknown", so one bad
                        // position does not stop the listing.
                        try
                        {
                            IObject editorObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, signCaller.ObjectGuid).Object;
                            stPositionName = editorObject.GetPositionText(cp.EditorPosition);
                        }
                        catch
                        {
                        }
                    }

                    string stPositon = string.Format("{0} in {1} at Position: {2}\r\n", cp.Access.ToString(), signCaller.OrgName, stPositionName);                    
                    this._txtInfo.Text += stPositon;
                }
            }
        }


        /// <summary>
        /// Builds "Parent.Name@LibraryPath": for example, parent "FB", name "M" and library "Lib"
        /// give "FB.M@Lib". A parent id of -1, or a parent not found in scope, drops the prefix,
        /// and an empty library path drops the suffix.
        /// </summary>
        private string GetSignatureDisplayName (ISignature sign, IScope scope)
        {
            string st_parentname = string.Empty;
            if (sign.ParentSignatureId != -1)
            {
                ISignature parentsign = scope[sign.ParentSignatureId];
                if (parentsign != null)
                {
                    st_parentname = parentsign.OrgName + ".";
                }
            }
            string st_display = st_parentname + sign.OrgName;
            if (!string.IsNullOrEmpty(sign.LibraryPath))
            {
                st_display += "@" + sign.LibraryPath;
            }
            return st_display;
        }

        /// <summary>
        /// Used when the expression names a signature but no variable; it appends three headed
        /// sections with one display name per line.
        /// </summary>
        private void ShowSignatureCrossReferences (IProject project, IScope scope, ISignature sign)
        {
            this._txtInfo.Text += "Declaring Objects:\r\n";
            foreach (int declarerId in sign.DeclarerIds)
            {
                ISignature signSource = (ISignature)scope[declarerId];
                this._txtInfo.Text += GetSignatureDisplayName(signSource, scope);
                this._txtInfo.AppendText("\r\n");
            }

            this._txtInfo.Text += "Calling Objects:\r\n";
            foreach (int callerId in sign.CallerIds)
            {
                ISignature signSource = (ISignature)scope[callerId];
                this._txtInfo.Text += GetSignatureDisplayName(signSource, scope);
                this._txtInfo.AppendText("\r\n");
            }

            this._txtInfo.Text += "Called Objects:\r\n";
            foreach (int calleeId in sign.CalleeIds)
            {
                ISignature signSource = (ISignature)scope[calleeId];
                this._txtInfo.Text += GetSignatureDisplayName(signSource, scope);
                this._txtInfo.AppendText("\r\n");
            }
        }

        /// <summary>
        /// Only boolean, real, signed, unsigned and string literals are shown; other kinds and
        /// non-constant expressions leave the value box empty unless monitoring fills it later.
        /// </summary>
        private void ShowLiteralValue (IExpression5 exp, IScope scope)
        {
            ILiteralValue lit = ((IExpression)exp).Literal(scope);
            if (lit != null)
            {
                switch (lit.KindOf)
                {
                    case KindOfLiteral.Boolean:
                        this._txtValue.Text = lit.Bool.ToString();
                        break;
                    case KindOfLiteral.Real:
                        this._txtValue.Text = lit.Float.ToString();
                        break;
                    case KindOfLiteral.SignedInt:
                        this._txtValue.Text = lit.SignedLong.ToString();
                        break;
                    case KindOfLiteral.UnsignedInt:
                        this._txtValue.Text = lit.UnsignedLong.ToString();
                        break;
                    case KindOfLiteral.String:
                        this._txtValue.Text = lit.String;
                        break;
                }
            }
        }

        private IVarRef _varRef;
        /// <summary>
        /// Resolves the typed text as an instance path in the application, creates an online watch
        /// on it and subscribes to its changes.
        /// </summary>
        private void DoMonitoring (string stInstancePath, Guid guidApplication)
        {
            _varRef = APEnvironment.LanguageModelMgr.GetVarReference(guidApplication, stInstancePath);
            _onlVarRef = APEnvironment.OnlineMgr.CreateWatch(_varRef);
            if (_onlVarRef != null)
            {
                _onlVarRef.Changed += new OnlineVarRefEventHandler(_onlVarRef_Changed);
            }
        }

        void _onlVarRef_Changed(IOnlineVarRef varRef)
        {
            // Only readings in the Ok state update the box; other states leave the last shown
            // value in place.
            if (varRef.State == VarRefState.Ok)
            {
                this._txtValue.Text = varRef.Value.ToString();
            }
        }


        private void _txtDeclaration_TextChanged(object sender, EventArgs e)
        {
            // Any exception ends processing silently, which can leave the fields partly filled for
            // this input.
            try
            {
                Clear();
                if (_onlVarRef != null)
                {
                    // Removing a freshly created delegate works because delegates compare equal by
                    // target and method.
                    _onlVarRef.Changed -= new OnlineVarRefEventHandler(_onlVarRef_Changed);
                    _onlVarRef = null;
                }
                IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
                if (prj == null || prj.ActiveApplication == Guid.Empty)
                    return;
                ICompileContext12 cc = null;
                Guid gdApp = prj.ActiveApplication;
                // A compile context loaded in the browser takes precedence, and its application
                // guid replaces the active one, so parsing and monitoring both target it.
                if (_browserDialog._sLoadedCompileContext != null)
                {
                    cc = _browserDialog._sLoadedCompileContext as ICompileContext12;
                    gdApp = cc.ApplicationGuid;
                }
                else
                {
                    cc = APEnvironment.LanguageModelMgr.GetCompileContext(gdApp) as ICompileContext12;
                }

                // Also null when the context does not implement ICompileContext12.
                if (cc == null)
                    return;

                IExpression5 exp = ParseAndTypifyExpression(cc.ApplicationGuid, this._txtDeclaration.Text);
                if (exp == null)
                    return;


                if (exp.Type != null)
                {
                    this._txtType.Text = exp.Type.ToString();
                }

                // One global scope is created here and shared by all later lookups for this input.
                IScope scope = cc.CreateGlobalIScope();

                IVariable var = ((IExpression3)exp).GetVariable(scope);
                ISignature sign = exp.GetSignatureEx(scope);
                if (var != null)
                {
                    this._textVariable.Text = var.OrgName;
                }
                if (sign != null)
                {
                    this._textSignature.Text = GetSignatureDisplayName(sign, scope);
                }

                // A resolved variable wins; the signature-only sections are shown only when no
                // variable was found.
                if (var != null)
                {
                    this.ShowDataLocation(var);
                    if (sign != null)
                    {
                        ShowCrossReferences(prj, scope, cc, var, sign);
                    }
                }
                else if (sign != null)
                {
                    ShowSignatureCrossReferences( prj, scope, sign );

                }

                // Runs for every successfully parsed expression, so constants show a value even
                // when offline.
                ShowLiteralValue(exp, scope);

                // monitor
                IOnlineApplication onl_app = APEnvironment.OnlineMgr.GetApplication(gdApp);
                // Monitoring needs a login to the same application used for parsing.
                if ((onl_app != null) && onl_app.IsLoggedIn)
                {
                    this.DoMonitoring(this._txtDeclaration.Text, gdApp);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container and the components registered with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, texts and sizes come from the form's resources. The only event wired here is
        /// TextChanged on the declaration box, which drives the whole dialog. All result boxes are
        /// read-only, while the info box is left editable.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableInformationDialog));
            this.tableColumnHeader1 = new TableColumnHeader(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this._txtDeclaration = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._txtType = new System.Windows.Forms.TextBox();
            this._txtArea = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._txtAreaOffset = new System.Windows.Forms.TextBox();
            this._textSignature = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._textVariable = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._txtValue = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this._txtInfo = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tableColumnHeader1
            // 
            this.tableColumnHeader1.Editor = null;
            this.tableColumnHeader1.Renderer = null;
            this.tableColumnHeader1.Sorter = null;
            this.tableColumnHeader1.Text = "Caller";
            this.tableColumnHeader1.Value = null;
            this.tableColumnHeader1.Width = 360;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _txtDeclaration
            // 
            resources.ApplyResources(this._txtDeclaration, "_txtDeclaration");
            this._txtDeclaration.Name = "_txtDeclaration";
            this._txtDeclaration.TextChanged += new System.EventHandler(this._txtDeclaration_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _txtType
            // 
            resources.ApplyResources(this._txtType, "_txtType");
            this._txtType.Name = "_txtType";
            this._txtType.ReadOnly = true;
            // 
            // _txtArea
            // 
            resources.ApplyResources(this._txtArea, "_txtArea");
            this._txtArea.Name = "_txtArea";
            this._txtArea.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _txtAreaOffset
            // 
            resources.ApplyResources(this._txtAreaOffset, "_txtAreaOffset");
            this._txtAreaOffset.Name = "_txtAreaOffset";
            this._txtAreaOffset.ReadOnly = true;
            // 
            // _textSignature
            // 
            resources.ApplyResources(this._textSignature, "_textSignature");
            this._textSignature.Name = "_textSignature";
            this._textSignature.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _textVariable
            // 
            resources.ApplyResources(this._textVariable, "_textVariable");
            this._textVariable.Name = "_textVariable";
            this._textVariable.ReadOnly = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _txtValue
            // 
            resources.ApplyResources(this._txtValue, "_txtValue");
            this._txtValue.Name = "_txtValue";
            this._txtValue.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _txtInfo
            // 
            resources.ApplyResources(this._txtInfo, "_txtInfo");
            this._txtInfo.Name = "_txtInfo";
            // 
            // VariableInformationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._txtInfo);
            this.Controls.Add(this._txtValue);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this._textVariable);
            this.Controls.Add(this.label6);
            this.Controls.Add(this._textSignature);
            this.Controls.Add(this.label5);
            this.Controls.Add(this._txtAreaOffset);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._txtArea);
            this.Controls.Add(this._txtType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._txtDeclaration);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VariableInformationDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
