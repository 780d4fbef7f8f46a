/*
 * Undoable command that flips the HideNamespaces setting stored with the modifiable implementation
 * object, then repositions the text cells through the adapter. Undo and Redo both toggle, because
 * flipping twice restores the earlier state.
 */
using System;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.CFCEditor
{
	class HideNamespacesAction : AbstractAction
	{
		private GfxEdAdapter _adapter;
		public HideNamespacesAction(IHost host, GfxEdAdapter adapter)
			: base(host)
		{
			if (adapter == null) { throw new ArgumentNullException("adapter"); }
			_adapter = adapter;

			// Creates the configuration with the default value when it is missing, so the toggle
			// can dereference it without a null check.
			ICFCEditorConfigurationProvider provider = GetModifiableImplementationObject() as ICFCEditorConfigurationProvider;

			if (provider != null && provider.EditorConfiguration == null)
			{
				provider.EditorConfiguration = new EditorConfiguration()
				{
					HideNamespaces = EditorConfiguration.DefaultHideNamespaces,
				};
			}

		}
		public override string Description { get { return Strings.Command_HideNamespaces_Descr; } }

		public override object Undo()
		{
			return Redo();
		}

		public override object Redo()
		{
			ToggleHideNamespaces();

			return null;
		}

		private void ToggleHideNamespaces()
		{
			ICFCImplementationObject impl = GetModifiableImplementationObject();
			ICFCEditorConfigurationProvider provider = impl as ICFCEditorConfigurationProvider;

			// If the implementation object does not provide a configuration, the action does
			// nothing.
			if (provider != null)
			{
				provider.EditorConfiguration.HideNamespaces = !provider.EditorConfiguration.HideNamespaces;
				impl.Accept(new RepositionTextCellsVisitor( _adapter));
			}
		}
	}
}
