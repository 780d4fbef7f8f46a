namespace Evsatro.DiagramEditor.Services.Mastertool.Versions
{
    /// <summary>
    /// Reads the program version stage a project file was saved with.
    /// </summary>
    public interface IGetMastertoolStageFromFile
    {
    }
}
