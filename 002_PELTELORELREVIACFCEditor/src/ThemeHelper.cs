namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Helper Class to handle theming for cfc editor
    /// </summary>
    class ThemeHelper
    {
        /// <summary>
        /// Gets or sets a value indicating whether themes are enabled in cfc editor.
        /// </summary>
        /// <value>
        /// True if themes are enabled.
        /// </value>
        internal bool ThemesEnabled { get; set; }

        /// <summary>
        /// Retruns the CFCEditor theme colors to use representated by the <see cref="IThemeCFCGeneralColors"/> interface
        /// or null if the editor do not has themes enabled
        /// </summary>
        /// <param name="requester">The requesting editor</param>
        /// <returns>The theme colors or null</returns>
        internal static IThemeCFCGeneralColors GetEditorTheme(CFCEditor requester)
        {
            // Null comes back either when no editor is given or when that editor has themes
            // switched off, so callers must treat null as "draw with the built-in colours".
            if (requester != null && requester.EnableThemes)
            {
                // Reading CFCTheme refreshes the colour table from the theme service first, so
                // every call here pulls in the host's current colours.
                return requester.EditorThemeHelper.CFCTheme;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// CFC Editor theme
        /// </summary>
        private CFCTheme _currentTheme = new CFCTheme();

        /// <summary>
        /// Gets the CFC Editor theme representated by the <see cref="IThemeCFCGeneralColors"/> interface
        /// </summary>
        /// <value>
        /// The CFC theme
        /// </value>
        internal IThemeCFCGeneralColors CFCTheme
        {
            get
            {
                // Refreshes on every read, so a theme change in the host shows up the next time
                // any caller asks for the theme; the same instance is returned each time.
                ReinitThemeDict(this._currentTheme);
                return this._currentTheme;
            }
        }

        /// <summary>
        /// Reinits the theme dictionary.
        /// </summary>
        /// <param name="theme">The theme.</param>
        private static void ReinitThemeDict(CFCTheme theme)
        {
            // The general graphical section is loaded first so that a key that also appears in the
            // CFC section below is overwritten by the CFC value.
            foreach (var themeSection in APEnvironment.ThemeService.GetSectionColors("graphical_editor_colors"))
            {
                // Keys that are already present are overwritten rather than added, because
                // Dictionary.Add would throw on a key left over from an earlier refresh.
                if (theme.CurrentThemeColors.ContainsKey(themeSection.Key))
                {
                    theme.CurrentThemeColors[themeSection.Key] = themeSection.Value;
                }
                else
                {
                    theme.CurrentThemeColors.Add(themeSection.Key, themeSection.Value);
                }
            }

            // CFC-specific colours are applied last and take precedence; for example, a key in
            // both sections ends up holding the cfc_colors value.
            foreach (var themeSection in APEnvironment.ThemeService.GetSectionColors("cfc_colors"))
            {
                if (theme.CurrentThemeColors.ContainsKey(themeSection.Key))
                {
                    theme.CurrentThemeColors[themeSection.Key] = themeSection.Value;
                }
                else
                {
                    theme.CurrentThemeColors.Add(themeSection.Key, themeSection.Value);
                }
            }
        }
    }
}
