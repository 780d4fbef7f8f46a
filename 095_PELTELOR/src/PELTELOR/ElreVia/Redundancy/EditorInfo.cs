using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Enthält Informationen zu eines DeviceEditors oder RedundancyEditors und seinen Editor Pages.
    /// </summary>
    internal class EditorInfo
    {
        /// <summary>
        /// New EditorInfo object; für einen Device Editor.
        /// </summary>
        /// <param name="editor">IBaseDeviceEditor</param>
        internal EditorInfo(IBaseDeviceEditor editor)
        {
            // Only the device editor is set here; BaseRedundancyEditor stays null until assigned
            // through its setter.
            m_baseDeviceEditor = editor;
        }

        /// <summary>
        /// New EditorInfo object; für Redundancy.
        /// </summary>
        /// <param name="editor">IBaseRedundancyEditor</param>
        internal EditorInfo(IBaseRedundancyEditor editor)
        {
            // Only the redundancy editor is set here; BaseDeviceEditor stays null unless assigned
            // later.
            m_baseRedundancyEditor = editor;
        }

        #region Properties

        /// <summary>
        /// Zeigt den BaseDeviceEditor. 
        /// </summary>
        /// <returns>IBaseDeviceEditor</returns>
        internal IBaseDeviceEditor BaseDeviceEditor
        {
            get { return m_baseDeviceEditor; }
            set { m_baseDeviceEditor = value; }

        }

        /// <summary>
        /// Both editor references have setters, so nothing here keeps an entry to just one kind of
        /// editor.
        /// </summary>
        internal IBaseRedundancyEditor BaseRedundancyEditor
        {
            get { return m_baseRedundancyEditor; }
            set { m_baseRedundancyEditor = value; }

        }

        /// <summary>
        /// Zeigt die Editor Pages. 
        /// </summary>
        /// <returns>IEditorPage[]</returns>
        internal IEditorPage[] Pages
        {
            get { return m_pages; }
            set { m_pages = value; }

        }

        /// <summary>
        /// Zeigt den Editor; 
        /// </summary>
        /// <returns>bool</returns>
        internal bool ShowEditor
        {
            get { return m_bShowEditor; }
            set { m_bShowEditor = value; }
        }
        #endregion

        #region Members

        private IBaseRedundancyEditor m_baseRedundancyEditor = null;

        private IBaseDeviceEditor m_baseDeviceEditor = null;

        /// <summary>
        /// Null until Pages is assigned, so readers must handle null as well as an empty array.
        /// </summary>
        private IEditorPage[] m_pages = null;

        /// <summary>
        /// A new entry always starts with ShowEditor set to false.
        /// </summary>
        private bool m_bShowEditor = false;

        #endregion
    }
}
