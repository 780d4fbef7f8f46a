namespace CodeBase.Helper
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Helper to access Views.
    /// </summary>
    public static class ViewReflection
    {
        /// <summary>
        /// Finds a control by type.
        /// </summary>
        /// <typeparam name="T">The <see cref="Control"/> type.</typeparam>
        /// <param name="parentControl">The parent control.</param>
        /// <returns>The searched <see cref="Control"/> if found; <code>null</code> otherwise.</returns>
        public static T FindControlByType<T>(Control parentControl) where T : class
        {
            // The predicate checks for T, so the cast with as cannot fail on a found control.
            return FindControl(parentControl, (control) => (control is T)) as T;
        }

        /// <summary>
        /// Find control by predicate.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        /// <param name="match">The predicate.</param>
        /// <returns>The searched <see cref="Control"/> if found; <code>null</code> otherwise.</returns>
        public static Control FindControl(Control parentControl, Predicate<Control> match)
        {
            // The search is depth-first in Controls order: a child's whole subtree is searched
            // before its next sibling, and the first match wins.
            foreach (Control control in parentControl.Controls)
            {
                if (match(control))
                    return control;

                Control result = FindControl(control, match);
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
