namespace Veltebex.Hadron.Wizard.Actions
{
	/// <summary>
	/// Interface to be implemented by all Next-o-Hx wizard actions.
	/// </summary>
	public interface INextoHxTargetWizardAction
	{
		/// <summary>
		/// Method that is called when the wizard target
		/// is created
		/// </summary>
		void Execute();
	}
}
