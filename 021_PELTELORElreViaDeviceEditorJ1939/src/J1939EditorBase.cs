/*
 * Base class for the J1939 connector editors. Subclasses supply Pages, Reload and Save, while this
 * class holds the connector id and frame, hides the generic parameter editor, applies no parameter
 * filter and routes selection requests to the pages.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.NavItems;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.Help;
using PELTELOR.ElreVia.ProjectInformation.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
	internal abstract class J1939EditorBase : IConnectorEditor
	{
		public abstract IEditorPage[] Pages
		{ get; }

		public abstract void Reload();

		public abstract void Save(bool bCommit);

		public HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

		public int ConnectorId { get; set; }

		public virtual IConnectorEditorFrame ConnectorEditorFrame { get; set; }

		public bool HideGenericEditor { get { return  true; } }

		public IEditorPage Select( long lPosition, int nOffset, int nLength )
		{
			// An offset of -1 skips the search and yields null; otherwise the offset is narrowed
			// to short and the first EditorPageBase page that accepts the selection is returned.
			if( nOffset != -1 )
			{
				foreach( IEditorPage page in this.Pages )
				{
					if( page is EditorPageBase && ( page as EditorPageBase ).TrySelection( lPosition, (short)nOffset, nLength ) )
					{
						return page;
					}
				}
			}
			return null;
		}

		public int ComparePositions( long nPosition1, int nOffset1, long nPosition2, int nOffset2 )
		{
			return 0;
		}
	}
}
