using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Dialog to display the language model of a <see cref="ICFCImplementationObject"/>
	/// </summary>
	[SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help available")]
	public partial class LanguageModelDialog : Form
	{
		/// <summary>
		/// Set by Initialize and read by UpdateContents. It stays null if Initialize is not called
		/// before the form loads.
		/// </summary>
		private ICFCImplementationObject _implObj;

		#region [public] (methods)
		/// <summary>
		/// Creates the dialog.
		/// </summary>
		public LanguageModelDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the dialog with the object to view. If an ordered implementation object is specified, the dialog is initialized with the ordered instance.
		/// </summary>
		/// <param name="implObj">Object to view</param>
		/// <seealso cref="ICFCOrderedImplementationObject.OrderedImplementationObject"/>
		public void Initialize(ICFCImplementationObject implObj)
		{
			if (implObj == null)
				throw new ArgumentNullException("implObj");
			// An ordered object that has an OrderedImplementationObject is replaced by that
			// instance. Otherwise the object is shown as it is.
			var ordered = implObj as ICFCOrderedImplementationObject;
			if (ordered != null && ordered.OrderedImplementationObject != null)
				_implObj = ordered.OrderedImplementationObject;
			else
				_implObj = implObj;
		}

		#endregion

		#region [protected] (methods)

		/// <summary>
		/// On load
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The contents are filled here, not in Initialize, so Initialize must run before the
			// dialog is shown.
			UpdateContents();
		}

		#region [private] (methods) Form Event Handlers

		private void _structuredLanguageModelCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateContents();
		}

		private void UpdateContents()
		{
			if (_structuredLanguageModelCheckBox.Checked)
			{
				var structured = _implObj as IStructuredLanguageModelSnippetProvider;
				if (structured != null)
				{
					var builder = APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder();
					Operator typeOfCase;
					string selector;
					// The declaration and implementation snippets share one builder.
					var declarations = structured.GetStructuredDeclarationSnippet(builder, out typeOfCase, out selector);
					_declarationsTextBox.Text = (declarations != null)
						? declarations.ToString()
						: string.Empty;

					var implementation = structured.GetStructuredImplementationSnippet(builder);
					_implementationTextBox.Text = (implementation != null)
						? implementation.ToString()
						: string.Empty;
				}
				else
				{
					// The check box starts checked, so an object without structured support shows
					// this text when the dialog first opens.
					_declarationsTextBox.Text = "Structured language model provision not supported.";
					_implementationTextBox.Text = string.Empty;
				}
			}
			else
			{
				_declarationsTextBox.Text = _implObj.GetDeclarationSnippet();
				_implementationTextBox.Text = _implObj.GetImplementationSnippet();
			}
		}

		#endregion

		#endregion
	}
}
