namespace MqttWizard.Properties
{
	using System.Drawing;
	using System.Globalization;
	using System.Resources;

	/// <summary>
	/// A strongly-typed resource class for the texts, the code templates and the icon in
	/// Resources.resx.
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
					resourceMan = new ResourceManager("MqttWizard.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture { get; set; }

		internal static string MqttObjectFactory_Name => ResourceManager.GetString("MqttObjectFactory_Name", Culture);

		internal static string MqttObjectFactory_Description => ResourceManager.GetString("MqttObjectFactory_Description", Culture);

		internal static string MqttCodeGenerator_LocalVariables => ResourceManager.GetString("MqttCodeGenerator_LocalVariables", Culture);

		internal static string MqttWizardConfiguration_ConnectionTest => ResourceManager.GetString("MqttWizardConfiguration_ConnectionTest", Culture);

		internal static string MqttWizardConfiguration_HostFound => ResourceManager.GetString("MqttWizardConfiguration_HostFound", Culture);

		internal static string MqttWizardConfiguration_HostOrPortInvalid => ResourceManager.GetString("MqttWizardConfiguration_HostOrPortInvalid", Culture);

		internal static string MqttWizardConfiguration_NotPossibleConnectToHost => ResourceManager.GetString("MqttWizardConfiguration_NotPossibleConnectToHost", Culture);

		/// <summary>
		/// The QoS a publisher, subscriber or last will gets when none is chosen.
		/// </summary>
		internal static string Shared_DefaultQoSName => ResourceManager.GetString("Shared_DefaultQoSName", Culture);

		/// <summary>
		/// The template of the program's declaration: Constant nodes make the VAR CONSTANT block,
		/// Variable nodes the VAR block; nodes without a Type are written as comments.
		/// </summary>
		internal static string declarations => ResourceManager.GetString("declarations", Culture);

		/// <summary>
		/// The template of the program's body, one statement group a node, in the order written.
		/// </summary>
		internal static string implementation => ResourceManager.GetString("implementation", Culture);

		internal static Icon MqttIcon => (Icon)ResourceManager.GetObject("MqttIcon", Culture);
	}
}
