// Stands in for the host framework's UIHelper.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Utilities
{
	public static class UIHelper
	{
		/// <summary>
		/// The control that holds the keyboard focus, then each control that contains it, up to its form; only those of type T.
		/// </summary>
		public static IEnumerable<T> GetFocusedUiElements<T>() where T : class
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (!form.ContainsFocus)
					continue;
				for (Control ctl = FindFocused(form); ctl != null; ctl = ctl.Parent)
				{
					T element = ctl as T;
					if (element != null)
						yield return element;
				}
			}
		}

		/// <summary>
		/// The innermost focused element of type T, or null.
		/// </summary>
		public static T GetFirstFocusedUiElement<T>() where T : class
		{
			return GetFocusedUiElements<T>().FirstOrDefault();
		}

		private static Control FindFocused(Control container)
		{
			if (container.Focused)
				return container;
			foreach (Control child in container.Controls)
			{
				if (child.ContainsFocus)
					return FindFocused(child);
			}
			return container;
		}
	}
}
