using System;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    /// <summary>
    /// Variable information from the precompile context of the active application: the
    /// signatures, variables and types that an expression's identifiers name.
    /// </summary>
    public class PreVariableInformationDialog : Form
    {
        /// <summary>
        /// There is one window per process; it is recreated only after it has been disposed.
        /// </summary>
        private static PreVariableInformationDialog _dialog;

        private readonly TextBox _txtExpression = new TextBox();
        private readonly TextBox _txtInfo = new TextBox();

        public static PreVariableInformationDialog ClearedInstance()
        {
            if (_dialog == null || _dialog.IsDisposed)
            {
                _dialog = new PreVariableInformationDialog();
                _dialog.TopMost = true;
            }
            _dialog._txtInfo.Text = string.Empty;
            return _dialog;
        }

        private PreVariableInformationDialog()
        {
            Text = "Variable information (precompile)";
            Width = 500;
            Height = 300;
            _txtExpression.Dock = DockStyle.Top;
            _txtExpression.KeyDown += OnExpressionKeyDown;
            _txtInfo.Multiline = true;
            _txtInfo.ReadOnly = true;
            _txtInfo.ScrollBars = ScrollBars.Both;
            _txtInfo.Dock = DockStyle.Fill;
            Controls.Add(_txtInfo);
            Controls.Add(_txtExpression);
        }

        private void OnExpressionKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                _txtInfo.Text = GetInformation(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, _txtExpression.Text);
        }

        /// <summary>
        /// One line for each identifier the precompile context of the application finds for the expression.
        /// </summary>
        internal static string GetInformation(Guid gdApplication, string stExpression)
        {
            IPreCompileContext precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
            if (precom == null)
                return "No precompile context for the application";
            StringBuilder sb = new StringBuilder();
            foreach (IIdentifierInfo info in precom.GetIdentifierInfo(gdApplication, stExpression.Trim()) ?? new IIdentifierInfo[0])
            {
                sb.AppendFormat("Signature: {0}, variable: {1}, type: {2}\r\n", info.Signature != null ? info.Signature.OrgName : string.Empty,
                    info.Variable != null ? info.Variable.OrgName : string.Empty, info.Type != null ? info.Type.ToString() : string.Empty);
            }
            return sb.Length == 0 ? "Unknown identifier: " + stExpression : sb.ToString();
        }
    }
}
