using System.Drawing;
using System.Globalization;
using System.Resources;

namespace DataloggerWizard.Properties
{
	/// <summary>
	/// Access to the texts, code templates and icon of Resources.resx.
	/// </summary>
	internal static class Resources
	{
		static ResourceManager s_resourceManager;

		internal static ResourceManager ResourceManager
		{
			get { return s_resourceManager ?? (s_resourceManager = new ResourceManager("DataloggerWizard.Properties.Resources", typeof(Resources).Assembly)); }
		}

		internal static CultureInfo Culture { get; set; }

		internal static string DataloggerObjectFactory_Name { get { return ResourceManager.GetString("DataloggerObjectFactory_Name", Culture); } }

		internal static string DataloggerObjectFactory_Description { get { return ResourceManager.GetString("DataloggerObjectFactory_Description", Culture); } }

		internal static string DataloggerCodeGenerator_LocalVariables { get { return ResourceManager.GetString("DataloggerCodeGenerator_LocalVariables", Culture); } }

		/// <summary>
		/// The template of the unit's declaration: one Variable a line of the VAR block, those
		/// without a Type written as comments.
		/// </summary>
		internal static string declaration { get { return ResourceManager.GetString("declaration", Culture); } }

		/// <summary>
		/// The template of the unit's implementation: one element a line of the datalogger call.
		/// </summary>
		internal static string implementation { get { return ResourceManager.GetString("implementation", Culture); } }

		internal static Icon DataloggerIcon { get { return (Icon)ResourceManager.GetObject("DataloggerIcon", Culture); } }
	}
}
