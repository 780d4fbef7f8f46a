using System.Drawing;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Class to store font parameters (font size and font name).
    /// </summary>
    abstract class Attrs
    {
        static Attrs()
        {
            // Runs once before first use of the class, so Font is set before any reader sees it;
            // no handler is attached yet, so this first event reaches nobody.
            Update();
        }
        /// <summary>
        /// Update font, if change soted parameters in class and calls 
        /// AttributsChanged event to update editor views
        /// </summary>
        internal static void Update()
        {
            Font font = new Font(OptionsHelper.Font, OptionsHelper.FontSize);
            // Fonts are compared by their ToString text, which carries name, size and style, so an
            // unchanged setting raises no event and keeps the existing instance.
            if (Font == null || (Font != null && font.ToString() != Font.ToString()))
            {
                Font = font;
                OnAttributsChanged(System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// Font stored in class
        /// </summary>
        internal static Font Font
        {
            get;
            set;
        }
        /// <summary>
        /// Event for update editor views
        /// </summary>
        internal static event AttributsChangedEventHanlder AttributsChanged;
        /// <summary>
        /// Call AttributsChanged event 
        /// </summary>
        /// <param name="e"></param>
        protected static void OnAttributsChanged(System.EventArgs e)
        {
            if (AttributsChanged != null)
            {
                // Handlers get a fresh object as sender, so they must not rely on it.
                AttributsChanged(new object(), e);
            }
        }
    }
}
