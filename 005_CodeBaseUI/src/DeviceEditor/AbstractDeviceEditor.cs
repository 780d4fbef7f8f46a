using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
	/// <summary>
	/// Base of the device editors made of code base pages. The host sets the frame after creating
	/// the editor, so the pages are created on first use, through CreatePages.
	/// </summary>
	public abstract class AbstractDeviceEditor : IDeviceEditor
	{
		private List<ICodeBaseEditorPage> _pages;

		public IDeviceEditorFrame DeviceEditorFrame { get; set; }

		/// <summary>
		/// The pages take the place of the generic parameter editor.
		/// </summary>
		public virtual bool HideGenericEditor => true;

		public IEditorPage[] Pages => this.EditorPages.Cast<IEditorPage>().ToArray();

		private List<ICodeBaseEditorPage> EditorPages
		{
			get
			{
				if (_pages == null)
				{
					_pages = new List<ICodeBaseEditorPage>();
					this.CreatePages();
				}
				return _pages;
			}
		}

		public HideParameterDelegate GetParameterFilter()
		{
			return null;
		}

		public void Reload()
		{
			foreach (ICodeBaseEditorPage page in this.EditorPages)
			{
				page.Reload();
			}
		}

		public void Save(bool bCommit)
		{
			foreach (ICodeBaseEditorPage page in this.EditorPages)
			{
				page.Save();
			}
		}

		/// <summary>
		/// Adds the pages of the editor, in the order they are shown, with AddEditorPages.
		/// </summary>
		protected abstract void CreatePages();

		protected void AddEditorPages(params ICodeBaseEditorPage[] pages)
		{
			_pages.AddRange(pages);
		}
	}
}
