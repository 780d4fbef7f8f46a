using System;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Inline editor for the value column: a single-line IEC text editor with completion plus a
	/// "..." button that opens the input helper.
	/// </summary>
	internal class ParameterValueEditor : PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor
	{
		#region Private members

		/// <summary>
		/// One instance serves every edit, so the categories, object guid and project handle below
		/// belong to the most recent BeginEdit.
		/// </summary>
		private static readonly ParameterValueEditor s_singleton = new ParameterValueEditor();
		private IInputAssistantCategory[] _categories = null;
        // Variables to hold project handle and guid obtained from Model in
        // 'BeginEdit' to pass to IntelliSenseItemsCallback.
        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// -1 until BeginEdit reads a handle from a ParameterModel.
        /// </summary>
        private int _nProjectHandle = -1;

		#endregion

		#region Public members


		/// <summary>
		/// Begins editing in the cell described by the node and column index.
		/// </summary>
		/// <param name="node">The node containing the cell to edit.</param>
		/// <param name="nColumnIndex">The column index of the cell to edit.</param>
		/// <param name="cImmediate">0 for normal editing. 
		/// Nonzero if this method is called in response to a key press. Typically, the client application passes the character as cImmediate.</param>
		/// <param name="bEditComplete">true if the edit process should be regarded as complete.
		/// false if the edit process should be regarded as incomplete, and the method will be called on the next iteration of the Application.Idle event.</param>
		/// <returns>The control used to edit the cell, returns null if the editor does not want to create an 
		/// external editing control</returns>
		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			TreeTableView view = node.View;
			if (view == null)
				throw new ArgumentException("The node is not associated with a view.");

			// Can be null when the row is not a parameter; no categories are offered for such a row.
			ParameterNode modelNode = node.View.GetModelNode(node) as ParameterNode;

			Panel panel = new Panel();
			panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.EditControl);
			panel.GotFocus += OnPanelGotFocus;

			Button button = new Button();
			button.FlatStyle = FlatStyle.Standard;
			button.Text = "...";
			// The button fills the panel height and sits at its right edge; the editor gets the
			// remaining width.
			button.Size = new Size(24, panel.Bounds.Height);
			button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
			button.Font = view.Font;
			button.Click += OnButtonClick;

			ISingleLineIECTextEditor8 editor = APEnvironment.CreateSingleLineIECTextEditor() as ISingleLineIECTextEditor8;
			Debug.Assert(editor != null);
			_categories = (modelNode != null) ? modelNode.Parameter.InputAssistantCategories : new IInputAssistantCategory[0];
			Debug.Assert(_categories != null);

            // Only a ParameterModel supplies an object guid and project handle; otherwise the
            // values from the previous edit stay in place.
            if (node.View.Model is ParameterModel)
            {
                // Assign project/object guid for later intellisense call:
                _objectGuid = (node.View.Model as ParameterModel).ObjectGuid;
                editor.InputAssistantGuid = _objectGuid;
                _nProjectHandle = (node.View.Model as ParameterModel).ProjectHandle;
            }

			editor.ConsiderIntelliSenseOptions = true;
			editor.InputAssistantCategories = _categories;
			editor.BackColor = view.BackColor;
			editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
			editor.Font = view.Font;
			editor.ForeColor = view.ForeColor;
			// A key press that started editing replaces the text with that character; otherwise
			// the current value is loaded.
			editor.Text = (cImmediate == '\0') ? 
				(modelNode != null) ? modelNode.GetValue(ParameterNode.COLUMNINDEX_VALUE).ToString() : string.Empty
				: cImmediate.ToString();

            // Set callback and select proper part of text in editor
            editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
			// Selecting all lets typing overwrite the old value; after a typed character the caret
			// goes behind it so typing continues.
			if (cImmediate == '\0')
                editor.SelectAll();
            else // Place insert position behind character entered (one character = 1 byte presently)
                editor.Select(1, 0);

			// Both the panel and the button carry the editor in Tag, which is how AcceptEdit and
			// the event handlers find it.
			panel.Tag = editor;
			button.Tag = editor;

			panel.Controls.Add(editor.Control);
			panel.Controls.Add(button);

			return panel;
		}

		/// <summary>
		/// Accepts editing of the cell described by the node and the specific control, and returns
		/// the value to set into the cell.
		/// </summary>
		/// <param name="node">The node containing the cell to edit.</param>
		/// <param name="control">The control used to edit the cell.</param>
		/// <returns>The value the cell should be set to.</returns>
		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			// The control here is the panel from BeginEdit, whose Tag holds the editor.
			ISingleLineIECTextEditor editor = control.Tag as ISingleLineIECTextEditor;

			string stRetVal = editor.Text;

			// The text is read before disposing the editor, since it cannot be read afterwards.
			IDisposable disposable = editor as IDisposable;
			if (disposable != null)
				disposable.Dispose();

			if (string.IsNullOrEmpty(stRetVal))
				return string.Empty;
			return stRetVal;
		}

		/// <summary>
		/// Gets a value indicating whether the editor should start for a particular column on a 
		/// single click. This should only be used for editors that need no completion.
		/// </summary>
		/// <param name="node">The node containing the cell to edit.</param>
		/// <param name="nColumnIndex">The column index of the cell to edit.</param>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// Every cell opens the editor on a single click; the node's IsEditable still decides
			// which columns can be edited.
			return true;
		}

		/// <summary>
		/// Gets a singleton of the editor.
		/// </summary>
		public static ITreeTableViewEditor Singleton
		{
			get
			{
				return s_singleton;
			}
		}

		#endregion

		#region Event handlers

		void OnButtonClick(object sender, EventArgs e)
		{
			Control control = sender as Control;
			ISingleLineIECTextEditor editor = control.Tag as ISingleLineIECTextEditor;
			if (editor == null)
				return;
			// The input helper needs the primary project's handle, so nothing happens without one.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
				return;

			IInputAssistantService pService = APEnvironment.CreateInputAssistantService();
			Debug.Assert(pService != null);

			// cf. ActionEditor.ActionSingleLineEditing.OnButtonClick()
            IInputAssistantCategory[] catsInclude = editor.InputAssistantCategories;

            String result = pService.Invoke(catsInclude, null, null, null, null, null, APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, control);

			// Null means the helper was closed without a choice, and the current text is kept.
			if (result != null)
				editor.Text = result;

            // Focus goes back to the editor so typing can continue after the helper closes.
            editor.Control.Focus();
		}

		void OnPanelGotFocus(object sender, EventArgs e)
		{
			// When the panel receives focus it passes it on to the editor inside.
			ISingleLineIECTextEditor editor = (sender as Panel).Tag as ISingleLineIECTextEditor;
			if (editor != null)
				editor.Control.Focus();
		}

		/// <summary>
		/// Creates ouput lists from the different kinds of information sources for the
		/// textual category to be displayed in the Intellisense popup window.
		/// </summary>
		private void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts,
			out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			icons = null;
			texts = null;
			descriptions = null;
			// If we are including some categories other than Textual, someone should decide if
			// including keywords is appropriate, but it doesn't seem very likely, and that we
			// include textual should (so far) mean we include its keywords.
			bIncludeKeywordsIfAppropriate = false;

            // An empty or "." access path lists top-level items from the assigned categories;
            // anything else lists the members of that path.
            if (stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == ".")
            {
				IIntelliSenseBuilder pBuilder = APEnvironment.CreateIntelliSenseBuilder();
                pBuilder.Categories = _categories;
                LList<IInputAssistantItem> list = new LList<IInputAssistantItem>(pBuilder.GetItems("", _nProjectHandle, _objectGuid));
                // see ActionEditor.cs EditorIntelliSenseItemsCallback()
                // The interface IInputAssistantItem has several derived interfaces, e.g. IInputAssistantItem2
				int nCount = list.Count;
				icons = new Icon[nCount];
                texts = new string[nCount];
                descriptions = new string[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    // Assumes every item also implements IInputAssistantItem2.
                    IInputAssistantItem2 item = list[i] as IInputAssistantItem2;
                    icons[i] = item.Icon;
                    texts[i] = item.Name;
                    if (item.Comment != null)
                        descriptions[i] = item.Comment;
                    else
                        descriptions[i] = string.Empty;
                }
            }
            else
            {
                // see ActionEditor.ActionSingleLineEditing.cs EditorIntelliSenseItemsCallback()
                // find objects in current prec. context.
                bool _ = false;
                // When the lookup returns null, all three arrays stay null.
                IIdentifierInfo[] PreObjects = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty).FindSubelements(
                    Guid.Empty, stAccessPath, FindSubelementsFlags.e_LastEntryOnly, out _ /*bLastEntryIsComplete*/);

                if (PreObjects != null)
                {
                    icons = new Icon[PreObjects.Length];
                    texts = new string[PreObjects.Length];
                    descriptions = new string[PreObjects.Length];
                    for (int i = 0; i < PreObjects.Length; i++)
                    {
                        icons[i] = Common.GetIcon(PreObjects[i]);
                        texts[i] = PreObjects[i].Name;
                        if (PreObjects[i].Comment != null)
                            descriptions[i] = PreObjects[i].Comment;
                        else
                            descriptions[i] = string.Empty;
                    }
                }
            }
		}
		#endregion
	}

}
