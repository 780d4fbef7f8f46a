using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using System.Drawing;

namespace PELTELOR.ElreVia.CodeSpy
{
	/// <summary>
	/// The view is registered under this guid. Changing it makes the environment treat the factory
	/// as a different view type.
	/// </summary>
	[TypeGuid("{B3BF8B1D-91B1-4479-8708-5DA13BC8FE03}")]
	public class CodeSpyFactory : IViewFactory
	{
		/// <summary>
		/// Reads the guid back from the attribute, so the guid is stated in one place only.
		/// Indexing [0] relies on the attribute on this class being present.
		/// </summary>
		internal static Guid TypeGuid
		{
			get { return ((TypeGuidAttribute)(typeof(CodeSpyFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid; }
		}

		#region IViewFactory Members
		/// <summary>
		/// Gets the large icon.
		/// </summary>
		/// <value>
		/// The large icon.
		/// </value>
		/// <exclude />
		public Icon LargeIcon
		{
			get
			{
				// The same icon serves both sizes, so any change to SmallIcon also changes the
				// large icon.
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the description.
		/// </summary>
		/// <value>
		/// The description.
		/// </value>
		/// <exclude />
		public string Description
		{
			get
			{
				return Strings.CodeSpyFactory_Description;
			}
		}

		/// <summary>
		/// Creates this instance.
		/// </summary>
		/// <returns></returns>
		/// <exclude />
		public IView Create()
		{
			// Each call returns a new view, so several open views do not share state through the
			// factory.
			return new CodeSpyView();
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		/// <exclude />
		public string Name
		{
			get
			{
				return Strings.CodeSpyFactory_Name;
			}
		}

		/// <summary>
		/// Gets the small icon.
		/// </summary>
		/// <value>
		/// The small icon.
		/// </value>
		/// <exclude />
		public Icon SmallIcon
		{
			get
			{
				return Common.Utils.GetIcon(Common.Utils.ICON_LANGUAGEMODEL);
			}
		}
		#endregion
	}
}
