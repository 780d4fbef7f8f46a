namespace HartWizard.Properties
{
	using System.Drawing;
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// A strongly-typed resource class for the ST templates and the icon in Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("HartWizard.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// The program's declaration, with {ProgramName}, {Command3Type}, {ParametersStructName},
		/// {DeviceDeclarations}, {MaxIndex} and {PointerDeclaration} to fill.
		/// </summary>
		internal static string DeclarationTemplate => ResourceManager.GetString("DeclarationTemplate", Culture);

		/// <summary>
		/// The program's body when the devices are on the local bus.
		/// </summary>
		internal static string LocalImplementationTemplate => ResourceManager.GetString("LocalImplementationTemplate", Culture);

		/// <summary>
		/// The program's body when the devices are behind a PROFIBUS remote.
		/// </summary>
		internal static string ProfibusImplementationTemplate => ResourceManager.GetString("ProfibusImplementationTemplate", Culture);

		/// <summary>
		/// One local bus device's variable, with {index}, {hartDevice}, {slot} and {channel} to fill.
		/// </summary>
		internal static string LocalVariablesDeclarationTemplate => ResourceManager.GetString("LocalVariablesDeclarationTemplate", Culture);

		/// <summary>
		/// One PROFIBUS device's variable, with {index}, {hartDevice}, {masterSlot},
		/// {profibusAddress}, {slot} and {channel} to fill.
		/// </summary>
		internal static string ProfibusVariablesDeclarationVariables => ResourceManager.GetString("ProfibusVariablesDeclarationVariables", Culture);

		internal static Icon HartIcon => (Icon)ResourceManager.GetObject("HartIcon", Culture);
	}
}
