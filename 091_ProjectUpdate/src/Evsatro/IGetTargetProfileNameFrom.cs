namespace Evsatro.DiagramEditor.Wizard.TargetProfile.Services
{
    /// <summary>
    /// Finds the profile name that belongs to a target.
    /// </summary>
    public interface IGetTargetProfileNameFrom
    {
    }
}
