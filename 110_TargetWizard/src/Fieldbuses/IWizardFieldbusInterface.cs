namespace TargetWizard.Fieldbuses
{
	/// <summary>
	/// The controller interface that an entry port's fieldbus masters and slaves hang under.
	/// </summary>
	public interface IWizardFieldbusInterface : IWizardFieldbusDevice
	{
	}
}
